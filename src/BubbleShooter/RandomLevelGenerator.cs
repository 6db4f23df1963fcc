/*
 * Builds a random bubble-shooter level in the level builder's grid and steps through a numbered
 * table of level settings. CreateRandomLevelC clears every cell, paints colour triples into outer
 * indexes 0 to 5 of LevelBuilderGrid.instance.AllCellsDic, places chicks, elements and boosts,
 * mirrors that half with ReflectBoard, then repairs spinners, belts and locks and refills plain
 * colours from snapshots. InitElementsList sorts each used element id into one placement style:
 * whole colour group, single cell or straight line. CreateRandomLevel retries until the builder's
 * validity check passes; LoadNext and SaveAndNext walk the levels, generating from GetLevelsData
 * when no saved file exists.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;




namespace BubbleShooter
{
    /// <summary>
    /// A Unity component, so its public fields show in the Inspector; LoadNext also overwrites them
    /// from the level table before generating. Start must have run before any generation method,
    /// because they read the lists that InitLists fills.
    /// </summary>
    public class RandomLevelGenerator : MonoBehaviour
    {
        /// <summary>
        /// Layer lookup for element ids. Wherever an element is written, an id found in backids
        /// goes to the cell's BackType, one in mainids to MainType and one in frontids to
        /// FrontType. An id in none of these lists changes nothing.
        /// </summary>
        private List<int> backids;
        private List<int> frontids;
        private List<int> mainids;
        /// <summary>
        /// Element ids written into cell layers, used as they stand. Besides naming ids, lockk and
        /// earth also serve as the bounds of a random draw in CreateRandomLevelC.
        /// </summary>
        private const int chicken = 50;
        private const int questionMark = 14;
        private const int wood = 12;
        private const int spike = 15;
        private const int icefull = 13;
        private const int lockk = 17; //calling it lock cause lock is alreay buipt in in c#
        private const int chain = 18;
        private const int cloud = 19;
        private const int toggle = 20;
        private const int earth = 21;
        private const int death = 22;
        /// <summary>
        /// Base id for the coloured balloon variants: a cell of colour c becomes balloon - 2 + c,
        /// so colour 2 gives 231 and colour 6 gives 235.
        /// </summary>
        private const int balloon = 231;
        private const int foam = 25;
        private const int spiketoggle = 26;
        private const int glass = 27;
        private const int ghost = 35;
        private const int fanwind = 30;
        private const int spaceship = 43;
        private const int bat = 44;
        private const int icemonster = 45;
        private const int icefront = 46;
        private const int earthbomb = 47;
        private const int jelly = 49;
        private const int woodbricks = 28;
        private const int spinnerbigcenter = 37;
        private const int spinnerbigsides = 38;
        /// <summary>
        /// Small spinners are placed in pairs on the back layer using this id or 61 or 62, so that
        /// neighbouring pairs can carry different ids; HandleSpinnerSmall treats all three as
        /// spinners.
        /// </summary>
        private const int spinnersmall = 60;
        /// <summary>
        /// Conveyor belts use this id or 41 or 42 on the back layer, chosen so that neighbouring
        /// belts differ; HandleConveyorBelt treats all three as belts.
        /// </summary>
        private const int conveyorbelt = 40;
        /// <summary>
        /// missle and bomb are the two ids CreateBoosts places; ReflectBoard also gives missle
        /// special handling when mirroring.
        /// </summary>
        private const int missle = 11;
        private const int bomb = 9;




        /// <summary>
        /// Up to three elements per level, each an id with a percent. An id of 0 appears in none of
        /// the category lists, so that slot places nothing. The placement checks skip a candidate
        /// when Random.Range(0, 100) is above the percent, so the chance per candidate is (percent
        /// + 1) / 100: 10 gives 11%, 5 gives 6%, and -1 disables the element.
        /// </summary>
        public int elementAId;
        public int elementAPrecent;
        public int elementBId;
        public int elementBPrecent;
        public int elementCId;
        public int elementCPrecent;
        /// <summary>
        /// When createBoosts is false CreateBoosts returns at once; otherwise boostsPrecent is read
        /// by the same (percent + 1) / 100 rule as the element slots.
        /// </summary>
        public bool createBoosts;
        public int boostsPrecent;


        /// <summary>
        /// Each entry holds two of the six neighbour getters; GetRandomThreeCells picks one entry
        /// to shape a three-cell colour group. It is filled only in InitLists and is never cleared.
        /// </summary>
        private List<List<System.Func<LevelBuilderGridCell, LevelBuilderGridCell>>> GetThreeCells = new List<List<System.Func<LevelBuilderGridCell, LevelBuilderGridCell>>>();
       

        /// <summary>
        /// Unity calls Start once before the first frame update, which is what sets up the lookup
        /// lists before the builder's UI can call the public methods.
        /// </summary>
        void Start()
        {
            InitLists();
        }

        private void InitLists()
        {
            backids = new List<int>() {spinnersmall, conveyorbelt };
            mainids = new List<int>() { wood, spike, icefull, cloud, death, foam, balloon, spiketoggle, glass, fanwind, spaceship, icemonster, earthbomb, woodbricks, spinnerbigcenter,missle, bomb};
            frontids = new List<int>() { chicken,  questionMark, lockk, chain, toggle, earth,ghost,bat,icefront,jelly,spinnerbigsides};

            // The six neighbour getters of LevelBuilderGridCell; each takes a cell and returns the
            // neighbour in one direction, or null at the grid edge.
            List<System.Func<LevelBuilderGridCell, LevelBuilderGridCell>> Every_Function_List = new List<System.Func<LevelBuilderGridCell, LevelBuilderGridCell>>() { LevelBuilderGridCell.GetDownLeftN, LevelBuilderGridCell.GetDownRightN, LevelBuilderGridCell.GetUpLeftN, LevelBuilderGridCell.GetUpRightN, LevelBuilderGridCell.GetLeftN , LevelBuilderGridCell.GetRightN};


            // With k starting at i + 1 each unordered pair of directions is added exactly once: 6
            // getters give 6 * 5 / 2 = 15 pairs. Start runs once per component, so the list is not
            // doubled.
            for (int i = 0; i < Every_Function_List.Count; i++)
            {
                for (int k = i + 1; k < Every_Function_List.Count; k++)
                {
                    GetThreeCells.Add(new List<System.Func<LevelBuilderGridCell, LevelBuilderGridCell>>() { Every_Function_List[i], Every_Function_List[k]  });
                }
            }


        }

        /// <summary>
        /// Placement styles for elements: the whole same-colour group, one cell, or a straight line
        /// of 3 or 4 cells. InitElementsList refills them per level, and ElementsUsed holds the
        /// three slot ids.
        /// </summary>
        private List<int> ElementsFullColorList = new List<int>();
        private List<int> ElementsLinesList = new List<int>();
        private List<int> ElementsSingleList = new List<int>();
        List<int> ElementsUsed = new List<int>();
        /// <summary>
        /// Rebuilds the three category lists for the current slot ids. It first lists which styles
        /// each id supports, then drops ids the level does not use, then leaves each used id in
        /// just one of the lists it supports, chosen at random. Ids missing from all three lists,
        /// such as chicken, missle or bomb, are never placed by the element passes.
        /// </summary>
        private void InitElementsList()
        {
            ElementsFullColorList.Clear();
            ElementsLinesList.Clear();
            ElementsSingleList.Clear();


            // questionMark supports all three styles; the blocks below each add one id to the
            // styles it supports.
            int aa = questionMark;
            ElementsSingleList.Add(aa);
            ElementsFullColorList.Add(aa);
            ElementsLinesList.Add(aa);

            aa = wood;
            ElementsFullColorList.Add(aa);
            ElementsLinesList.Add(aa);

            aa = spike;
            ElementsSingleList.Add(aa);
            ElementsFullColorList.Add(aa);

            aa = icefull;
            ElementsSingleList.Add(aa);
            ElementsFullColorList.Add(aa);
            ElementsLinesList.Add(aa);

            aa = lockk;
            ElementsLinesList.Add(aa);

            aa = cloud;
            ElementsSingleList.Add(aa);

            aa = toggle;
            ElementsSingleList.Add(aa);
            ElementsFullColorList.Add(aa);
            ElementsLinesList.Add(aa);

            aa = earth;
            ElementsSingleList.Add(aa);
            ElementsFullColorList.Add(aa);
            ElementsLinesList.Add(aa);

            aa = death;
            ElementsSingleList.Add(aa);
            ElementsFullColorList.Add(aa);

            aa = balloon;
            ElementsSingleList.Add(aa);
            ElementsFullColorList.Add(aa);

            aa = foam;
            ElementsSingleList.Add(aa);
            ElementsFullColorList.Add(aa);

            aa = spiketoggle;
            ElementsSingleList.Add(aa);
            ElementsFullColorList.Add(aa);

            aa = glass;
            ElementsSingleList.Add(aa);
            ElementsFullColorList.Add(aa);
            ElementsLinesList.Add(aa);

            aa = ghost;
            ElementsSingleList.Add(aa);
            ElementsFullColorList.Add(aa);
            ElementsLinesList.Add(aa);

            aa = spaceship;
            ElementsSingleList.Add(aa);
            ElementsFullColorList.Add(aa);

            aa = bat;
            ElementsSingleList.Add(aa);
            ElementsFullColorList.Add(aa);

            aa = icemonster;
            ElementsSingleList.Add(aa);

            aa = icefront;
            ElementsSingleList.Add(aa);
            ElementsFullColorList.Add(aa);
            ElementsLinesList.Add(aa);

            aa = earthbomb;
            ElementsSingleList.Add(aa);

            aa = jelly;
            ElementsSingleList.Add(aa);

            aa = woodbricks;
            ElementsLinesList.Add(aa);

            aa = spinnerbigcenter;
            ElementsSingleList.Add(aa);

            aa = spinnersmall;
            ElementsSingleList.Add(aa);

            aa = conveyorbelt;
            ElementsSingleList.Add(aa);

            List<List<int>> ListOfEmentLists = new List<List<int>>();
            ListOfEmentLists.Add(ElementsFullColorList);
            ListOfEmentLists.Add(ElementsLinesList);
            ListOfEmentLists.Add(ElementsSingleList);


        


            // Slots left at id 0 match nothing in the lists, so they neither keep nor remove
            // anything.
            ElementsUsed = new List<int>() { elementAId, elementBId, elementCId };

            for (int i = 0; i < ListOfEmentLists.Count; i++)
            {
                // Walking backwards keeps the remaining indexes valid while RemoveAt shrinks the
                // list.
                for (int k = ListOfEmentLists[i].Count - 1; k >= 0; k--)
                {
                    if (!ElementsUsed.Contains(ListOfEmentLists[i][k]))
                    {
                        ListOfEmentLists[i].RemoveAt(k);
                    }
                }
            }

            // For each used id, collect the lists that still hold it and keep it in one chosen at
            // random. For example, if icefull is used, it survived in all three lists, so each
            // style has a one-in-three chance. A second slot with the same id finds only one list
            // left, so nothing more is removed.
            for (int i = 0; i < ElementsUsed.Count; i++)
            {
                List<List<int>> AvailableLists = new List<List<int>>();
                for (int k = 0; k < ListOfEmentLists.Count; k++)
                {
                    if (ListOfEmentLists[k].Contains(ElementsUsed[i]))
                    {
                        AvailableLists.Add(ListOfEmentLists[k]);
                    }
                }

                if (AvailableLists.Count > 0)
                {
                    // Random.Range with int arguments excludes the upper bound, so ChoosenOne is a
                    // valid index into AvailableLists.
                    int ChoosenOne = UnityEngine.Random.Range(0, AvailableLists.Count);
                    for (int k = 0; k < AvailableLists.Count; k++)
                    {
                        if(k != ChoosenOne)
                        {
                            AvailableLists[k].Remove(ElementsUsed[i]);
                        }
                    }
                }
            }


        }

        /// <summary>
        /// Returns the centre followed by its neighbours in the two directions of a randomly picked
        /// pair, or null as soon as either neighbour is missing, so callers get exactly three cells
        /// or nothing.
        /// </summary>
        private List<LevelBuilderGridCell> GetRandomThreeCells(LevelBuilderGridCell center)
        {
            List<System.Func<LevelBuilderGridCell, LevelBuilderGridCell>> funcs = GetThreeCells[UnityEngine.Random.Range(0, GetThreeCells.Count)];

            List<LevelBuilderGridCell> cells = new List<LevelBuilderGridCell>() { center };

            for (int i = 0; i < funcs.Count; i++)
            {
                cells.Add(funcs[i](center));
                if (cells[cells.Count - 1] == null)
                {
                    return null;
                }
            }

            return cells;
        }

        /// <summary>
        /// Same as GetRandomThreeCells, but also returns null unless all three cells still have
        /// MainType 0, so a new triple never paints over one placed earlier.
        /// </summary>
        private List<LevelBuilderGridCell> GetRandomEmptyThreeCells(LevelBuilderGridCell center)
        {
            List<LevelBuilderGridCell> cells = GetRandomThreeCells(center);

            if(cells == null)
            {
                return null;
            }

            for (int i = 0; i < cells.Count; i++)
            {
                if (cells[i] == null || cells[i].MainType != 0)
                {
                    return null;
                }
            }

            return cells;
        }

        /// <summary>
        /// Re-sorts the element ids, generates a level, writes 4 colours and 35 moves into the
        /// builder's input fields, then asks isObjectsValid(false). When it fails the whole process
        /// repeats, including a fresh random category choice; there is no limit on the number of
        /// retries.
        /// </summary>
        public void CreateRandomLevel()
        {
            InitElementsList();
            CreateRandomLevelC();

            LevelBuilderHandler.instance.ColorsInputField.text = "4";
            LevelBuilderHandler.instance.MovesInputField.text = "35";
            var res =  LevelBuilderHandler.instance.isObjectsValid(false);
            if (!res)
            {
                CreateRandomLevel();
            }
        }

        /// <summary>
        /// Generation pipeline. The order matters: colours are painted first, elements and boosts
        /// read those colours, big spinners are laid out before mirroring, and the fix-ups after
        /// ReflectBoard see both halves. Plain colours that a step sets back to 0 are restored from
        /// the snapshots in BallToMainId.
        /// </summary>
        public void CreateRandomLevelC()
        {
            // Resets all three layers of every cell, so nothing from the previous level or a
            // failed attempt survives. Null cells in the grid are skipped here and in every later
            // scan.
            for (int i = 0; i < LevelBuilderGrid.instance.AllCellsDic.Count; i++)
            {
                for (int k = 0; k < LevelBuilderGrid.instance.AllCellsDic[i].Count; k++)
                {
                    LevelBuilderGridCell cell= LevelBuilderGrid.instance.AllCellsDic[i][k];
                    if(cell == null)
                    {
                        continue; 
                    }
                    cell.SetMainType(0);
                    cell.SetFrontType(0);
                    cell.SetBackType(0);
                }
            }

            // Random.Range(lockk, earth) with ints gives 17 to 20. In the painting pass, cells
            // whose inner index i is above this value are left empty.
            int lastRowWithFunnyElement = UnityEngine.Random.Range(lockk, earth);

            // New triples get colours drawn from 2 to colors + 1, that is 2 to 5 with colors = 4.
            int colors = 4;

            for (int i = 0; i < LevelBuilderGrid.instance.AllCellsDic[0].Count; i++)
            {
                // Each inner index i gets its own random start of 0 to 3 for the outer index, and
                // outer indexes above 5 are never painted; those are the cells ReflectBoard writes
                // into later.
                int smallestRowIndex = UnityEngine.Random.Range(0, 4);
                for (int k = 0; k < LevelBuilderGrid.instance.AllCellsDic.Count; k++)
                {
                    if(k > 5 || k < smallestRowIndex)
                    {
                        continue;
                    }

                    if(i > lastRowWithFunnyElement)
                    {
                        continue;
                    }

                    LevelBuilderGridCell currentCell = LevelBuilderGrid.instance.AllCellsDic[k][i];
                    if (currentCell == null)
                    {
                        continue;
                    }

                    // Cells already coloured by an earlier triple are skipped, and a cell where no
                    // empty triple fits stays empty.
                    if (currentCell.MainType != 0)
                    {
                        continue;
                    }

                    List<LevelBuilderGridCell> ThreeCells = GetRandomEmptyThreeCells(currentCell);

                    if (ThreeCells == null)
                    {
                        continue;
                    }

                    // Collects every cell within two steps of currentCell. The backward loop
                    // visits only the entries present when it started; cells appended during the
                    // loop land beyond v and are not expanded, so the search stops at the second
                    // ring. A null neighbour can be added once and is skipped by the checks.
                    List<LevelBuilderGridCell> colorsCheckCells = new List<LevelBuilderGridCell>(currentCell.Neighbors);
                    colorsCheckCells.Add(currentCell);
                    for (int v = colorsCheckCells.Count - 1; v >= 0; v--)
                    {
                        if(colorsCheckCells[v] == null)
                        {
                            continue; 
                        }

                        for (int b = 0; b < colorsCheckCells[v].Neighbors.Count; b++)
                        {
                            LevelBuilderGridCell neighborCell = colorsCheckCells[v].Neighbors[b];
                            if (!colorsCheckCells.Contains(neighborCell))
                            {
                                colorsCheckCells.Add(neighborCell);
                            }
                        }
                    }

                    // Any main type found near the triple is forbidden for it, so new triples
                    // avoid touching a same-coloured group. Element ids above 6 can be listed too,
                    // but the draw below never produces them.
                    List<int> forbbidenMainIds = new List<int>();
                    for (int v = colorsCheckCells.Count - 1; v >= 0; v--)
                    {
                        if(colorsCheckCells[v] != null && colorsCheckCells[v].MainType != 0 && !forbbidenMainIds.Contains(colorsCheckCells[v].MainType))
                        {
                            forbbidenMainIds.Add(colorsCheckCells[v].MainType);
                        }
                    }

                    // Redraws at most 50 times. If all four colours are forbidden the last draw is
                    // kept anyway, so a triple can still end up next to its own colour.
                    int tries = 0;
                    int ranTypeNew = UnityEngine.Random.Range(2, colors + 2);
                    while (forbbidenMainIds.Contains(ranTypeNew) && tries < 50)
                    {
                        ranTypeNew = UnityEngine.Random.Range(2, colors + 2);
                        tries++;
                    }

                    for (int v = 0; v < ThreeCells.Count; v++)
                    {
                        ThreeCells[v].SetMainType(ranTypeNew);
                    }
                }
            }

            // Snapshot of every plain coloured ball (main type 2 to 6) before elements are placed.
            // After the spinner pass, any snapshot cell whose main type became 0 gets its colour
            // back; each cell is visited once, so Add meets no duplicate key.
            Dictionary<LevelBuilderGridCell,int> BallToMainId = new Dictionary<LevelBuilderGridCell, int>();
            for (int i = 0; i < LevelBuilderGrid.instance.AllCellsDic[0].Count; i++)
            {
                for (int k = 0; k < LevelBuilderGrid.instance.AllCellsDic.Count; k++)
                {
                    LevelBuilderGridCell cell = LevelBuilderGrid.instance.AllCellsDic[k][i];
                    if (cell != null && cell.MainType >= 2 && cell.MainType <= 6 )
                    {
                        BallToMainId.Add(cell, cell.MainType);
                    }
                }
            }



            //Create Chickens
            CreateChicks(0, 0, UnityEngine.Random.Range(2, 5));


            // The chick call above asks for Random.Range(2, 5), that is 2 to 4 chickens.
            // Full-colour groups go next, then single cells, then lines. Each pass builds its
            // candidates from cells with main type 1 to 6 at its start, so a cell turned into a
            // main-layer element by an earlier pass is not picked again.
            CreateElementsFullColor();
            CreateElemetnsSingle();
            CreateElementsLines();



            // Boosts come after the elements and only take cells still holding a plain colour, so
            // they never replace a main-layer element.
            CreateBoosts();


            // May set rejected big spinner centres back to main type 0; the restore loop just
            // below gives those cells their snapshot colour again.
            HandleSpinnerBigBeforeReflect();

            foreach (LevelBuilderGridCell item in BallToMainId.Keys)
            {
                if(item.MainType == 0)
                {
                    item.SetMainType(BallToMainId[item]);
                }
            }

            // Small isolated groups are cleared or given a balloon before mirroring, so the mirror
            // copies the repaired half.
            HandleUnconnectedGroups();
            ReflectBoard();





            // Taken again after mirroring so the mirrored half is covered; AfterReflect may zero
            // main types, for example spinner centres that no longer have two side cells.
            BallToMainId.Clear();
            for (int i = 0; i < LevelBuilderGrid.instance.AllCellsDic[0].Count; i++)
            {
                for (int k = 0; k < LevelBuilderGrid.instance.AllCellsDic.Count; k++)
                {
                    LevelBuilderGridCell cell = LevelBuilderGrid.instance.AllCellsDic[k][i];
                    if (cell != null && cell.MainType >= 2 && cell.MainType <= 6)
                    {
                        BallToMainId.Add(cell, cell.MainType);
                    }
                }
            }
            AfterReflect();

            foreach (LevelBuilderGridCell item in BallToMainId.Keys)
            {
                if (item.MainType == 0)
                {
                    item.SetMainType(BallToMainId[item]);
                }
            }

            // Mirroring and the fix-ups can leave new isolated groups, so the same cleanup runs
            // once more at the end.
            HandleUnconnectedGroups();

        }

        /// <summary>
        /// Works on the groups returned by SearchUnconnectedBalls. Groups of 1 or 2 cells are
        /// emptied, groups over 6 are left alone, and in a group of 3 to 6 the first plain coloured
        /// cell with no front or back becomes a balloon of its colour. For example, a 4-cell group
        /// whose first such cell has colour 3 gets main type 232. If no cell qualifies the group is
        /// unchanged.
        /// </summary>
        private void HandleUnconnectedGroups()
        {
            List<List<LevelBuilderGridCell>> result =  LevelBuilderGrid.instance.SearchUnconnectedBalls();
            for (int i = 0; i < result.Count; i++)
            {
                if(result[i].Count <= 2)
                {
                    for (int k = 0; k < result[i].Count; k++)
                    {
                        result[i][k].SetMainType(0);
                    }
                }
                else
                {
                    if(result[i].Count > 6)
                    {
                        continue;
                    }
                    bool gotone = false;
                    for (int k = 0; !gotone && k < result[i].Count; k++)
                    {
                        if(result[i][k].MainType >= 2 && result[i][k].MainType <= 6 && result[i][k].FrontType == 0 && result[i][k].BackType == 0)
                        {
                            result[i][k].SetMainType(balloon + -2 + result[i][k].MainType);
                            gotone = true;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Mirrors outer indexes 0 to 5 onto the far end of AllCellsDic, copying main, back and
        /// front types. The target is Count - (k + plusV), where plusV is 1 for even i and 0 for
        /// odd i. For example, with 12 outer entries, k = 2 writes to 9 when i is even and to 10
        /// when i is odd.
        /// </summary>
        private void ReflectBoard()
        {
            for (int i = 0; i < LevelBuilderGrid.instance.AllCellsDic[0].Count; i++)
            {
                for (int k = 0; k < LevelBuilderGrid.instance.AllCellsDic.Count; k++)
                {
                    if(k > 5)
                    {
                        continue;
                    }
                    LevelBuilderGridCell cell = LevelBuilderGrid.instance.AllCellsDic[k][i];
                    if (cell == null)
                    {
                        continue;
                    }

                    int numberOfCells = LevelBuilderGrid.instance.AllCellsDic.Count;
                    int plusV = 1;
                    if (i % 2 == 1)
                    {
                        plusV = 0;
                    }

                    int currMainType = cell.MainType;

                    // A missile is split between the pair: the last neighbour with main type 1 to
                    // 6 supplies a colour, and with even odds either the mirror gets that colour
                    // and the source keeps the missile, or the source takes the colour and the
                    // mirror gets the missile. A missile with no coloured neighbour is copied to
                    // both.
                    if(currMainType == missle)
                    {
                        int neighborId = 0;
                        for (int v = 0; v < cell.Neighbors.Count; v++)
                        {
                            if(cell.Neighbors[v] != null && cell.Neighbors[v].MainType > 0 && cell.Neighbors[v].MainType <= 6)
                            {
                                neighborId = cell.Neighbors[v].MainType;
                            }
                        }

                        if(neighborId != 0)
                        {
                            if( UnityEngine.Random.Range(0,2) == 1)
                            {
                                currMainType = neighborId;
                            }
                            else
                            {
                                cell.SetMainType(neighborId);
                            }
                        }
                    }

                    // Only the mirrored cell is written; the source cell and its other layers stay
                    // as they are.
                    LevelBuilderGrid.instance.AllCellsDic[numberOfCells - (k + plusV)][i].SetMainType(currMainType);
                    LevelBuilderGrid.instance.AllCellsDic[numberOfCells - (k + plusV)][i].SetBackType(cell.BackType);
                    LevelBuilderGrid.instance.AllCellsDic[numberOfCells - (k + plusV)][i].SetFrontType(cell.FrontType);
                }
            }
        }

        /// <summary>
        /// Groups connected cells of the same plain colour in outer indexes 0 to 5, then turns
        /// whole groups into full-colour elements. Each cell lands in exactly one group, and each
        /// group receives at most one element across all ids.
        /// </summary>
        private void CreateElementsFullColor()
        {
            List<LevelBuilderGridCell> addedCells = new List<LevelBuilderGridCell>();
            List<List<LevelBuilderGridCell>> colorsGroups = new List<List<LevelBuilderGridCell>>();
            for (int i = 0; i < LevelBuilderGrid.instance.AllCellsDic[0].Count; i++)
            {
                for (int k = 0; k < LevelBuilderGrid.instance.AllCellsDic.Count; k++)
                {
                    if(k > 5)
                    {
                        continue;
                    }
                    LevelBuilderGridCell currCell = LevelBuilderGrid.instance.AllCellsDic[k][i];
                    if (currCell == null)
                    {
                        continue;
                    }

                    if(currCell.MainType == 0)
                    {
                        continue;
                    }

                    // Main types above 6 are elements or boosts, and 0 is empty; only colours 1 to
                    // 6 start a group.
                    if (currCell.MainType > 6)
                    {
                        continue;
                    }

                    // Cells already swept into an earlier group are skipped, so no group is built
                    // twice.
                    if (addedCells.Contains(currCell))
                    {
                        continue;
                    }

                    List<LevelBuilderGridCell> colorList = new List<LevelBuilderGridCell>() { currCell };
                    addToColorList(colorList, currCell);

                    for (int v = 0; v < colorList.Count; v++)
                    {
                        addedCells.Add(colorList[v]);
                    }

                    colorsGroups.Add(colorList);
                }
            }

            List<int> NeededIds = ElementsFullColorList;
            for (int q = 0; q < NeededIds.Count; q++)
            {
                // If the same id sits in more than one slot, the later slot's percent wins: C over
                // B over A.
                float precent = 0f;
                if(elementAId == NeededIds[q])
                {
                    precent = elementAPrecent;
                }
                if (elementBId == NeededIds[q])
                {
                    precent = elementBPrecent;
                }
                if (elementCId == NeededIds[q])
                {
                    precent = elementCPrecent;
                }
                // The scan runs from the last group backwards because a picked group is removed at
                // once, which keeps later indexes valid and stops a second id from taking the same
                // group.
                for (int i = colorsGroups.Count-1; i >= 0; i--)
                {
                    if(UnityEngine.Random.Range(0,100) > precent)
                    {
                        continue;
                    }

                    List<LevelBuilderGridCell> WantedBoard = colorsGroups[i];

                    colorsGroups.RemoveAt(i);
                    for (int v = 0; v < WantedBoard.Count; v++)
                    {
                        // A balloon keeps the cell's colour: each cell becomes balloon - 2 + its
                        // own main type.
                        if(NeededIds[q] == balloon)
                        {
                            WantedBoard[v].SetMainType(NeededIds[q] + -2 + WantedBoard[v].MainType);
                        }
                        else
                        {
                            // Other ids go to their layer: a main-layer id replaces the colour
                            // across the group, a front id sits over it.
                            if (backids.Contains(NeededIds[q]))
                            {
                                WantedBoard[v].SetBackType(NeededIds[q]);
                            }
                            if (mainids.Contains(NeededIds[q]))
                            {
                                WantedBoard[v].SetMainType(NeededIds[q]);
                            }
                            if (frontids.Contains(NeededIds[q]))
                            {
                                WantedBoard[v].SetFrontType(NeededIds[q]);
                            }
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Depth-first flood fill: adds each non-null neighbour with the same main type that is not
        /// yet listed and recurses from it. The caller must put the start cell in the list first,
        /// otherwise it would be re-added when reached back through a neighbour.
        /// </summary>
        private void addToColorList(List<LevelBuilderGridCell> list, LevelBuilderGridCell cell)
        {
            for (int i = 0; i < cell.Neighbors.Count; i++)
            {
                if(cell.Neighbors[i] == null || list.Contains(cell.Neighbors[i]))
                {
                    continue;
                }

                if(cell.Neighbors[i].MainType == cell.MainType)
                {
                    list.Add(cell.Neighbors[i]);
                    addToColorList(list, cell.Neighbors[i]);
                }
            }
        }

        /// <summary>
        /// Places line elements: straight runs of 3 or 4 cells on one of the three axes through a
        /// coloured cell. The candidate list is shared across ids, and a picked start cell is
        /// removed from it whether or not a line is placed.
        /// </summary>
        private void CreateElementsLines()
        {
            //create a list of all possible Cells
            List<LevelBuilderGridCell> LineOptionsCells = new List<LevelBuilderGridCell>();
            for (int i = 0; i < LevelBuilderGrid.instance.AllCellsDic[0].Count; i++)
            {
                for (int k = 0; k < LevelBuilderGrid.instance.AllCellsDic.Count; k++)
                {
                    if (k > 5)
                    {
                        continue;
                    }
                    LevelBuilderGridCell currCell = LevelBuilderGrid.instance.AllCellsDic[k][i];
                    if (currCell == null)
                    {
                        continue;
                    }

                    if (currCell.MainType == 0)
                    {
                        continue;
                    }

                    if (currCell.MainType > 6)
                    {
                        continue;
                    }

                    LineOptionsCells.Add(currCell);
                }
            }

            


            List<int> NeededIds = ElementsLinesList;
            for (int q = 0; q < NeededIds.Count; q++)
            {
                float precent = 0f;
                if (elementAId == NeededIds[q])
                {
                    precent = elementAPrecent;
                }
                if (elementBId == NeededIds[q])
                {
                    precent = elementBPrecent;
                }
                if (elementCId == NeededIds[q])
                {
                    precent = elementCPrecent;
                }

                //remove all cells if some cells if they cant get any options of the following type
                for (int i = LineOptionsCells.Count - 1; i >= 0; i--)
                {
                    Dictionary<int, List<List<LevelBuilderGridCell>>> options = GetOptionsLines(LineOptionsCells[i]);
                    bool atleastOneWorks = false;
                    foreach (var key in options.Keys)
                    {
                        if(options[key].Count != 0)
                        {
                            atleastOneWorks = true;
                            break;
                        }
                    }

                    if (!atleastOneWorks)
                    {
                        LineOptionsCells.RemoveAt(i);
                    }
                }

                // Scanned backwards because the picked cell is removed right away. Each candidate
                // gets one chance per id.
                for (int i = LineOptionsCells.Count - 1; i >= 0; i--)
                {
                    if (UnityEngine.Random.Range(0, 100) > precent)
                    {
                        continue;
                    }


                    LevelBuilderGridCell choosenCellToStart = LineOptionsCells[i];
                    LineOptionsCells.RemoveAt(i);

                    Dictionary<int, List<List<LevelBuilderGridCell>>> allOptions = GetOptionsLines(choosenCellToStart);

                    List<List<LevelBuilderGridCell>> allOptionsOptimized = new List<List<LevelBuilderGridCell>>();

                    foreach (var key in allOptions.Keys)
                    {
                        for (int k = 0; k < allOptions[key].Count; k++)
                        {
                            // The option is rejected when the element is a front id and any line
                            // cell lacks a plain colour 2 to 6, or when any line cell already has
                            // a front, whatever the element.
                            bool this_lines_contains_front_and_allof_them_are_fronts = true;
                            if (frontids.Contains(ElementsLinesList[q]))
                            {
                                for (int v = 0; v < allOptions[key][k].Count; v++)
                                {
                                    if (allOptions[key][k][v].MainType < 2 || allOptions[key][k][v].MainType > 6)
                                        this_lines_contains_front_and_allof_them_are_fronts = false;
                                }
                            }

                            // Counts, over every cell of the line, each neighbour that already
                            // holds this element in its layer. Contacts are counted, not cells, so
                            // one existing element cell touching two line cells counts 2 and
                            // rejects the option; more than one contact in total rejects it.
                            int neighborSameCounter = 0;
                            for (int v = 0; v < allOptions[key][k].Count; v++)
                            {
                                if (allOptions[key][k][v].FrontType != 0)
                                {
                                    this_lines_contains_front_and_allof_them_are_fronts = false;
                                }

                                List<LevelBuilderGridCell> neighborsCell = allOptions[key][k][v].Neighbors;
                                for (int t = 0; t < neighborsCell.Count; t++)
                                {
                                    if(neighborsCell[t] == null)
                                    {
                                        continue;
                                    }
                                    if (frontids.Contains(ElementsLinesList[q]) && neighborsCell[t].FrontType == ElementsLinesList[q])
                                    {
                                        neighborSameCounter++;
                                    }
                                    if (mainids.Contains(ElementsLinesList[q]) && neighborsCell[t].MainType == ElementsLinesList[q])
                                    {
                                        neighborSameCounter++;
                                    }
                                    if (backids.Contains(ElementsLinesList[q]) && neighborsCell[t].BackType == ElementsLinesList[q])
                                    {
                                        neighborSameCounter++;
                                    }
                                }

                            }
                            if (!this_lines_contains_front_and_allof_them_are_fronts || neighborSameCounter > 1)
                            {
                                continue;
                            }
                            allOptionsOptimized.Add(allOptions[key][k]);
                        }
                    }

                    // When every option is rejected the start cell stays as it was, though it has
                    // already left the candidate list.
                    if (allOptionsOptimized.Count == 0)
                    {
                        continue;
                    }
                    // One surviving option is picked at random and every cell in it gets the
                    // element in its layer.
                    List<LevelBuilderGridCell> chosenOptionList = allOptionsOptimized[UnityEngine.Random.Range(0, allOptionsOptimized.Count)];
                    for (int k = 0; k < chosenOptionList.Count; k++)
                    {
                        if (backids.Contains(ElementsLinesList[q]))
                        {
                            chosenOptionList[k].SetBackType(ElementsLinesList[q]);
                        }
                        if (mainids.Contains(ElementsLinesList[q]))
                        {
                            chosenOptionList[k].SetMainType(ElementsLinesList[q]);
                        }
                        if (frontids.Contains(ElementsLinesList[q]))
                        {
                            chosenOptionList[k].SetFrontType(ElementsLinesList[q]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lists straight lines starting from center, keyed by length 3 and 4, across three axes
        /// made of opposite neighbour getters. Each walk runs ss - q - 1 steps along the first
        /// getter and q - 1 along the second, and a line is kept only if it holds exactly ss cells.
        /// For example, ss = 4 and q = 0 gives 3 steps along the first getter plus the centre,
        /// which passes.
        /// </summary>
        private Dictionary<int, List<List<LevelBuilderGridCell>>> GetOptionsLines(LevelBuilderGridCell center)
        {
            Dictionary<int, List<List<LevelBuilderGridCell>>> allOptionsByLength = new Dictionary<int, List<List<LevelBuilderGridCell>>>();
            List<List<System.Func<LevelBuilderGridCell, LevelBuilderGridCell>>> Every_Function_List = new List<List<System.Func<LevelBuilderGridCell, LevelBuilderGridCell>>>() { new List<System.Func<LevelBuilderGridCell, LevelBuilderGridCell>>() { LevelBuilderGridCell.GetUpLeftN, LevelBuilderGridCell.GetDownRightN },
                                                                                                                                                                             new List<System.Func<LevelBuilderGridCell, LevelBuilderGridCell>>() { LevelBuilderGridCell.GetUpRightN, LevelBuilderGridCell.GetDownLeftN},
                                                                                                                                                                             new List<System.Func<LevelBuilderGridCell, LevelBuilderGridCell>>() { LevelBuilderGridCell.GetLeftN , LevelBuilderGridCell.GetRightN} };

            // Both keys are always present in the result, possibly with empty lists, so callers
            // can read options[3] and options[4] without checks.
            List<int> LineLength = new List<int>() { 3, 4 };

            for (int k = 0; k < LineLength.Count; k++)
            {
                allOptionsByLength.Add(LineLength[k], new List<List<LevelBuilderGridCell>>());
                for (int i = 0; i < Every_Function_List.Count; i++)
                {
                    for (int ss = LineLength[k], q = 0; q < ss; q++)
                    {
                        //one function
                        System.Func<LevelBuilderGridCell, LevelBuilderGridCell> func1 = Every_Function_List[i][0];
                        //Second function
                        System.Func<LevelBuilderGridCell, LevelBuilderGridCell> func2 = Every_Function_List[i][1];

                        //4-1 = 3                                               1 - 1 = 0
                        int first_step_in_func1 = ss - q - 1; 
                        
                        //3 - 1 = 2                                             2 - 1 = 1
                        int first_step_in_func2 = q -1;

                        
                        // Each attempt starts with the centre. A walk off the grid clears the
                        // whole list, centre included, so that attempt fails the length check.
                        List<LevelBuilderGridCell> cells = new List<LevelBuilderGridCell>() { center };

                        PopulateDirectionList(cells, center, first_step_in_func1, func1);
                        PopulateDirectionList(cells, center, first_step_in_func2, func2);

                        if (cells.Count == ss)
                        {
                            allOptionsByLength[ss].Add(cells);
                        }
                    }
                }
            }

            return allOptionsByLength;
        }

        /// <summary>
        /// Walks step cells from cell in one direction, appending each. A missing neighbour clears
        /// the list and stops, so the caller sees a short list. A step of 0 or less adds nothing.
        /// </summary>
        private void PopulateDirectionList(List<LevelBuilderGridCell> list, LevelBuilderGridCell cell, int step, System.Func<LevelBuilderGridCell, LevelBuilderGridCell> funct)
        {
            if (step <= 0)
            {
                return;
            }
            LevelBuilderGridCell newCell = funct(cell);
            if (newCell == null)
            {
                list.Clear();
            }
            else
            {
                list.Add(newCell);
                PopulateDirectionList(list, newCell, step - 1, funct);
            }
        }


        /// <summary>
        /// Puts chicken fronts on plain coloured cells with no front in outer indexes 0 to 5. Each
        /// call looks at a window of inner indexes from created * 3 to (created + 1) * 3 inclusive,
        /// so the first call uses 0 to 3 and, after one chick, the next uses 3 to 6. After 1000
        /// calls the window is dropped and the whole half is searched.
        /// </summary>
        private void CreateChicks(int created,int recursiveCount, int maxCreate)
        {
            List<LevelBuilderGridCell> allPotCells = new List<LevelBuilderGridCell>();
            for (int i = 0; i < LevelBuilderGrid.instance.AllCellsDic[0].Count; i++)
            {
                for (int k = 0; k < LevelBuilderGrid.instance.AllCellsDic.Count; k++)
                {
                    if(k > 5)
                    {
                        continue;
                    }
                    if (i > ((created + 1) * 3) && recursiveCount < 1000)
                    {
                        continue;
                    }
                    if (i < ((created * 3)) && recursiveCount < 1000)
                    {
                        continue;
                    }

                    LevelBuilderGridCell cell = LevelBuilderGrid.instance.AllCellsDic[k][i];
                    if (cell == null)
                    {
                        continue;
                    }
                    if (cell.MainType == 0)
                    {
                        continue;
                    }

                    if (cell.MainType > 6)
                    {
                        continue;
                    }

                    if (cell.FrontType != 0)
                    {
                        continue;
                    }


                    allPotCells.Add(cell);
                }
            }

            for (int i = allPotCells.Count-1; i >= 0; i--)
            {
                // Each candidate, from the end of the list, gets a chick when Random.Range(0, 100)
                // gives 0 to 5, a 6% chance, and placing stops at maxCreate. The window is not
                // moved until the next call.
                if(UnityEngine.Random.Range(0,100) > 5 || i > allPotCells.Count -1 || i < 0 || created >= maxCreate)
                {
                    continue;
                }
                LevelBuilderGridCell cell = allPotCells[i];
                created++;
                cell.SetFrontType(chicken);
            }

            // Calls itself again with the updated counts until maxCreate chicks exist; there is no
            // other stopping condition.
            if(created < maxCreate)
            {
                recursiveCount++;
                CreateChicks(created, recursiveCount, maxCreate);
            }
        }

        /// <summary>
        /// Places single-cell elements on plain coloured cells in outer indexes 0 to 5. Candidates
        /// are not removed once used, so one cell can receive several elements across ids. Small
        /// spinners and conveyor belts need their neighbours' back ids; balloons keep the colour;
        /// other ids go to their layer.
        /// </summary>
        private void CreateElemetnsSingle()
        {
            List<LevelBuilderGridCell> allPotCells = new List<LevelBuilderGridCell>();
            for (int i = 0; i < LevelBuilderGrid.instance.AllCellsDic[0].Count; i++)
            {
                for (int k = 0; k < LevelBuilderGrid.instance.AllCellsDic.Count; k++)
                {
                    if (k > 5)
                    {
                        continue;
                    }
                    LevelBuilderGridCell cell = LevelBuilderGrid.instance.AllCellsDic[k][i];
                    if (cell == null)
                    {
                        continue;
                    }
                    if (cell.MainType == 0)
                    {
                        continue;
                    }

                    if (cell.MainType > 6)
                    {
                        continue;
                    }
                    allPotCells.Add(cell);
                }
            }

            List<int> NeededIds = ElementsSingleList;
            for (int q = 0; q < NeededIds.Count; q++)
            {
                float precent = 0f;
                if (elementAId == NeededIds[q])
                {
                    precent = elementAPrecent;
                }
                if (elementBId == NeededIds[q])
                {
                    precent = elementBPrecent;
                }
                if (elementCId == NeededIds[q])
                {
                    precent = elementCPrecent;
                }
             



                // Scanned backwards; each candidate gets one (percent + 1) / 100 chance per id.
                for (int i = allPotCells.Count - 1; i >= 0; i--)
                {
                    if(UnityEngine.Random.Range(0,100) > precent || i > allPotCells.Count-1 || i < 0)
                    {
                        continue;
                    }

                    LevelBuilderGridCell choosenCell = allPotCells[i];

                    if (NeededIds[q] == spinnersmall)
                    {
                        // A small spinner needs a partner: a neighbour that is also a candidate,
                        // has a different colour and no front, while the chosen cell also has no
                        // front. The partner is picked at random.
                        List<LevelBuilderGridCell> optionCells = new List<LevelBuilderGridCell>();
                        for (int k = 0; k < choosenCell.Neighbors.Count; k++)
                        {
                            if(choosenCell.Neighbors[k] != null && choosenCell.Neighbors[k].MainType != choosenCell.MainType && choosenCell.Neighbors[k].FrontType == 0 && choosenCell.FrontType == 0 && allPotCells.Contains(choosenCell.Neighbors[k]))
                            {
                                optionCells.Add(choosenCell.Neighbors[k]);
                            }
                        }

                        if(optionCells.Count == 0)
                        {
                            continue;
                        }

                        LevelBuilderGridCell secondCell = optionCells[UnityEngine.Random.Range(0,optionCells.Count)];

                        // Despite its name, this ends up holding the allowed ids: it starts with
                        // 60, 61 and 62 and loses any id already on the back of a neighbour of
                        // either cell. The pair takes the first one left. For example, if one
                        // neighbour carries 60, the pair gets 61.
                        List<int> forbbidenBackIds = new List<int>() {spinnersmall, 61, 62};
                        for (int v = 0; v < choosenCell.Neighbors.Count; v++)
                        {
                            if(choosenCell.Neighbors[v] != null && forbbidenBackIds.Contains(choosenCell.Neighbors[v].BackType))
                            {
                                forbbidenBackIds.Remove(choosenCell.Neighbors[v].BackType);
                            }
                        }
                        for (int v = 0; v < secondCell.Neighbors.Count; v++)
                        {
                            if(secondCell.Neighbors[v] != null && forbbidenBackIds.Contains(secondCell.Neighbors[v].BackType))
                            {
                                forbbidenBackIds.Remove(secondCell.Neighbors[v].BackType);
                            }
                        }

                        // The pair is skipped when all three ids are taken nearby or either cell
                        // already has a back element.
                        if(forbbidenBackIds.Count == 0 || secondCell.BackType != 0 || choosenCell.BackType != 0)
                        {
                            continue;
                        }

                        secondCell.SetBackType(forbbidenBackIds[0]);
                        choosenCell.SetBackType(forbbidenBackIds[0]);
                    }
                    else if (NeededIds[q] == conveyorbelt)
                    {
                        // A belt surrounds one cell or, half the time, two neighbouring cells on
                        // the same IndexY. The surrounding cells get the belt id, while the
                        // enclosed cells keep their own back.
                        LevelBuilderGridCell secondCell = null;
                        bool willHaveSecondCell = UnityEngine.Random.Range(0, 2) == 0;
                        if (willHaveSecondCell)
                        {
                            List<LevelBuilderGridCell> conveyOptionCells = new List<LevelBuilderGridCell>();
                            for (int k = 0; k < choosenCell.Neighbors.Count; k++)
                            {
                                // The partner must share IndexY with the chosen cell and must not
                                // be a big spinner side.
                                if (choosenCell.Neighbors[k] != null && choosenCell.Neighbors[k].FrontType != spinnerbigsides && choosenCell.Neighbors[k].IndexY == choosenCell.IndexY)
                                {
                                    conveyOptionCells.Add(choosenCell.Neighbors[k]);
                                }
                            }

                            if(conveyOptionCells.Count != 0)
                            {
                                secondCell = conveyOptionCells[UnityEngine.Random.Range(0, conveyOptionCells.Count)];
                            }
                        }

                        // The list starts with the three belt ids and loses any id found on
                        // neighbours of the ring, so belts next to each other get different ids.
                        List<int> forbbidenBackIds = new List<int>() { conveyorbelt, 41, 42 };
                        List<LevelBuilderGridCell> overallconveyorcells = new List<LevelBuilderGridCell>(choosenCell.Neighbors);
                        // The ring is the chosen cell's neighbours, plus the partner's when there
                        // is one, minus the two enclosed cells. With one cell it must count 6,
                        // with two cells 10, as duplicates of neighbours shared by both cells are
                        // not removed.
                        int neededConvLeng = 6;
                        if (secondCell != null)
                        {
                            overallconveyorcells.AddRange(secondCell.Neighbors);
                            neededConvLeng = 10;
                        }
                        overallconveyorcells.Remove(secondCell);
                        overallconveyorcells.Remove(choosenCell);
                        // A missing ring cell or one that already has a back sets neededConvLeng
                        // to -1, which ends both loops and makes the count check below fail.
                        for (int v = 0; neededConvLeng != -1 && v < overallconveyorcells.Count; v++)
                        {
                            if (overallconveyorcells[v] == null || overallconveyorcells[v].BackType != 0)
                            {
                                neededConvLeng = -1;
                            }
                            for (int k = 0; neededConvLeng != -1 && k < overallconveyorcells[v].Neighbors.Count; k++)
                            {
                                if (overallconveyorcells[v].Neighbors[k] != null && forbbidenBackIds.Contains(overallconveyorcells[v].Neighbors[k].BackType))
                                {
                                    forbbidenBackIds.Remove(overallconveyorcells[v].Neighbors[k].BackType);
                                }
                            }
                        }

                        if (forbbidenBackIds.Count == 0 || overallconveyorcells.Count != neededConvLeng)
                        {
                            continue;
                        }

                        // Every ring cell gets the first belt id still allowed.
                        for (int c = 0; c < overallconveyorcells.Count; c++)
                        {
                            overallconveyorcells[c].SetBackType(forbbidenBackIds[0]);
                        }
                    }
                    else if (NeededIds[q] == balloon)
                    {
                        // The balloon keeps the colour: colour c becomes balloon - 2 + c.
                        choosenCell.SetMainType(NeededIds[q] + -2 + choosenCell.MainType);
                    }
                    else
                    {
                        if (backids.Contains(NeededIds[q]))
                        {
                            choosenCell.SetBackType(NeededIds[q]);
                        }
                        if (mainids.Contains(NeededIds[q]))
                        {
                            choosenCell.SetMainType(NeededIds[q]);
                        }
                        if (frontids.Contains(NeededIds[q]))
                        {
                            choosenCell.SetFrontType(NeededIds[q]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Places missiles, then bombs, on plain coloured cells in outer indexes 0 to 5, each
        /// candidate having a (boostsPrecent + 1) / 100 chance per boost type. A picked cell is
        /// removed, so it gets at most one boost and bombs only pick from cells missiles left.
        /// </summary>
        private void CreateBoosts()
        {
            if (!createBoosts)
            {
                return;
            }
            List<LevelBuilderGridCell> allPotCells = new List<LevelBuilderGridCell>();
            for (int i = 0; i < LevelBuilderGrid.instance.AllCellsDic[0].Count; i++)
            {
                for (int k = 0; k < LevelBuilderGrid.instance.AllCellsDic.Count; k++)
                {
                    if (k > 5)
                    {
                        continue;
                    }
                    LevelBuilderGridCell cell = LevelBuilderGrid.instance.AllCellsDic[k][i];
                    if (cell == null)
                    {
                        continue;
                    }
                    if (cell.MainType == 0)
                    {
                        continue;
                    }

                    if (cell.MainType > 6)
                    {
                        continue;
                    }
                    allPotCells.Add(cell);
                }
            }

            List<int> NeededIds = new List<int>() { missle, bomb };
            for (int q = 0; q < NeededIds.Count; q++)
            {
                float precent = boostsPrecent;
                for (int i = allPotCells.Count - 1; i >= 0; i--)
                {
                    if (UnityEngine.Random.Range(0, 100) > precent)
                    {
                        continue;
                    }

                    LevelBuilderGridCell choosenCell = allPotCells[i];
                    allPotCells.RemoveAt(i);
                    // Both boost ids are in mainids, so in practice the cell's colour is replaced.
                    if (backids.Contains(NeededIds[q]))
                    {
                        choosenCell.SetBackType(NeededIds[q]);
                    }
                    if (mainids.Contains(NeededIds[q]))
                    {
                        choosenCell.SetMainType(NeededIds[q]);
                    }
                    if (frontids.Contains(NeededIds[q]))
                    {
                        choosenCell.SetFrontType(NeededIds[q]);
                    }
                }
            }
        }

        /// <summary>
        /// Fix-ups on the mirrored board: locks become lock and chain runs, small spinners are kept
        /// only in pairs, big spinners only as complete shapes, and belts are cleared when their
        /// cells branch.
        /// </summary>
        private void AfterReflect()
        {
            HandleChainAndLock();
            HandleSpinnerSmall();
            HandleSpinnerBigAfterReflect();
            HandleConveyorBelt();
        }

        /// <summary>
        /// Keeps big spinners only in their complete shape: a centre touching exactly two side
        /// cells, and side groups of two cells each touching just one centre. Anything else is
        /// stripped and the pass repeats while it removed something; stripped cells no longer
        /// match, so each repeat works on fewer cells.
        /// </summary>
        private void HandleSpinnerBigAfterReflect()
        {
            bool gotserious = false;
            
            //get large groups of front spinner
            List<List<LevelBuilderGridCell>> allBBIGSPINNERSSides = new List<List<LevelBuilderGridCell>>();
            //get only the big centers
            List<LevelBuilderGridCell> allCentersCells = new List<LevelBuilderGridCell>();
            // Every side cell starts its own group, so a pair of sides is collected twice;
            // clearing a group twice does no harm.
            for (int i = 0; i < LevelBuilderGrid.instance.AllCellsDic[0].Count; i++)
            {
                for (int k = 0; k < LevelBuilderGrid.instance.AllCellsDic.Count; k++)
                {
                    LevelBuilderGridCell currCell = LevelBuilderGrid.instance.AllCellsDic[k][i];
                    if (currCell == null)
                    {
                        continue;
                    }

                    if(currCell.MainType == spinnerbigcenter && !allCentersCells.Contains(currCell))
                    {
                        allCentersCells.Add(currCell);
                    }

                    if (currCell.FrontType != spinnerbigsides)
                    {
                        continue;
                    }

                    List<LevelBuilderGridCell> spinners = new List<LevelBuilderGridCell>() { currCell };
                    SearchRecrusiveSameFront(spinners, currCell);

                    allBBIGSPINNERSSides.Add(spinners);
                }
            }

            for (int v = 0; v < allBBIGSPINNERSSides.Count; v++)
            {
                List<LevelBuilderGridCell> currsSpinners = allBBIGSPINNERSSides[v];
                // Side groups not made of exactly 2 connected cells lose their fronts.
                if(currsSpinners.Count == 2)
                {
                    continue;
                }
                for (int b = 0; b < currsSpinners.Count; b++)
                {
                    currsSpinners[b].SetFrontType(0);
                    gotserious = true;
                }
            }

            for (int v = 0; v < allBBIGSPINNERSSides.Count; v++)
            {
                List<LevelBuilderGridCell> currsSpinners = allBBIGSPINNERSSides[v];
                // Counts contacts between the group's cells and centre cells. In the layout from
                // GetSpinnerBigLines the inner side cell touches the centre and the outer does
                // not, giving 1; any other count clears the group.
                int totalTimes = 0;
                for (int b = 0; b < currsSpinners.Count; b++)
                {
                    for (int p = 0; p < currsSpinners[b].Neighbors.Count; p++)
                    {
                        if(currsSpinners[b].Neighbors[p] != null && currsSpinners[b].Neighbors[p].MainType == spinnerbigcenter)
                        {
                            totalTimes++;
                        }
                    }
                }

                if(totalTimes != 1)
                {
                    for (int b = 0; b < currsSpinners.Count; b++)
                    {
                        currsSpinners[b].SetFrontType(0);
                        gotserious = true;
                    }
                }
            }

            //Remove all unconnected
            for (int v = 0; v < allCentersCells.Count; v++)
            {
                // A centre must have exactly two side-front neighbours, one from each half of its
                // line; otherwise its main type is set to 0, and the snapshot restore in
                // CreateRandomLevelC puts back the original colour.
                int counter = 0;
                for (int b = allCentersCells[v].Neighbors.Count -1; b >= 0; b--)
                {
                    if(allCentersCells[v].Neighbors[b] != null && allCentersCells[v].Neighbors[b].FrontType == spinnerbigsides)
                    {
                        counter++;
                    }
                }
                if(counter != 2)
                {
                    allCentersCells[v].SetMainType(0);
                    gotserious = true;
                }
            }

            if (gotserious)
            {
                HandleSpinnerBigAfterReflect();
            }


        }

        /// <summary>
        /// Turns each placed big spinner centre into a full shape before mirroring. Centres
        /// touching other centres are cleared, and each remaining centre takes a random line of
        /// four side fronts that touches no other centre or side; centres without such a line are
        /// cleared.
        /// </summary>
        private void HandleSpinnerBigBeforeReflect()
        {
            List<LevelBuilderGridCell> BigSpinners = new List<LevelBuilderGridCell>();
            //get large groups of btig spinner
            List<List<LevelBuilderGridCell>> allBBIGSPINNERS = new List<List<LevelBuilderGridCell>>();
            for (int i = 0; i < LevelBuilderGrid.instance.AllCellsDic[0].Count; i++)
            {
                for (int k = 0; k < LevelBuilderGrid.instance.AllCellsDic.Count; k++)
                {
                    LevelBuilderGridCell currCell = LevelBuilderGrid.instance.AllCellsDic[k][i];
                    if (currCell == null)
                    {
                        continue;
                    }

                    if (currCell.MainType != spinnerbigcenter)
                    {
                        continue;
                    }

                    List<LevelBuilderGridCell> spinners = new List<LevelBuilderGridCell>() { currCell };
                    SearchRecrusiveSameMain(spinners, currCell);

                    BigSpinners.AddRange(spinners);

                    allBBIGSPINNERS.Add(spinners);
                }
            }

            //remove huge groups
            for (int v = 0; v < allBBIGSPINNERS.Count; v++)
            {
                List<LevelBuilderGridCell> currsSpinners = allBBIGSPINNERS[v];
                // A lone centre forms a group of 1; any larger group means adjacent centres, and
                // all of them are cleared and dropped from BigSpinners.
                if (currsSpinners.Count == 1)
                {
                    continue;
                }
                for (int b = 0; b < currsSpinners.Count; b++)
                {
                    currsSpinners[b].SetMainType(0);
                    BigSpinners.Remove(currsSpinners[b]);
                }
            }

            //Try to expand all of them into small lines
            for (int b = 0; b < BigSpinners.Count; b++)
            {
                // Options whose cells touch centres more than twice are dropped. The two inner
                // cells touching their own centre give 2, so any further centre contact, or a side
                // front outside the option (which forces 3), rules the option out.
                List<List<LevelBuilderGridCell>> allOptions = GetSpinnerBigLines(BigSpinners[b]);
                for (int v = allOptions.Count - 1; v >= 0; v--)
                {
                    int counter = 0;
                    for (int k = 0; k < allOptions[v].Count; k++)
                    {
                        for (int q = 0; q < allOptions[v][k].Neighbors.Count; q++)
                        {
                            if (allOptions[v][k].Neighbors[q] != null && allOptions[v][k].Neighbors[q].MainType == spinnerbigcenter)
                            {
                                counter++;
                            }
                            if (allOptions[v][k].Neighbors[q] != null && allOptions[v][k].Neighbors[q].FrontType == spinnerbigsides && !allOptions[v].Contains(allOptions[v][k].Neighbors[q]))
                            {
                                counter = 3;
                            }
                        }
                    }
                    if (counter > 2)
                    {
                        allOptions.RemoveAt(v);
                    }
                }

                // A centre with no valid line loses its main type; the snapshot restore gives the
                // cell its colour back.
                if (allOptions.Count == 0)
                {
                    BigSpinners[b].SetMainType(0);
                }
                else
                {
                    List<LevelBuilderGridCell> choosenLine = allOptions[UnityEngine.Random.Range(0, allOptions.Count)];
                    for (int k = 0; k < choosenLine.Count; k++)
                    {
                        choosenLine[k].SetFrontType(spinnerbigsides);
                    }
                }
            }
        }

        /// <summary>
        /// Builds up to three candidate lines of four cells through center, one per axis: two steps
        /// each way with the centre itself left out. A line is kept only when all four cells exist,
        /// none has a front and none is a centre.
        /// </summary>
        private  List<List<LevelBuilderGridCell>> GetSpinnerBigLines(LevelBuilderGridCell center)
        {
            List<List<LevelBuilderGridCell>> allOptions = new List<List<LevelBuilderGridCell>>();
            List<List<System.Func<LevelBuilderGridCell, LevelBuilderGridCell>>> Every_Function_List = new List<List<System.Func<LevelBuilderGridCell, LevelBuilderGridCell>>>() { new List<System.Func<LevelBuilderGridCell, LevelBuilderGridCell>>() { LevelBuilderGridCell.GetUpLeftN, LevelBuilderGridCell.GetDownRightN },
                                                                                                                                                                             new List<System.Func<LevelBuilderGridCell, LevelBuilderGridCell>>() { LevelBuilderGridCell.GetUpRightN, LevelBuilderGridCell.GetDownLeftN},
                                                                                                                                                                             new List<System.Func<LevelBuilderGridCell, LevelBuilderGridCell>>() { LevelBuilderGridCell.GetLeftN , LevelBuilderGridCell.GetRightN} };

            List<int> LineLength = new List<int>() { 2 };

            for (int k = 0; k < LineLength.Count; k++)
            {
                for (int i = 0; i < Every_Function_List.Count; i++)
                {
                    //one function
                    System.Func<LevelBuilderGridCell, LevelBuilderGridCell> func1 = Every_Function_List[i][0];
                    //Second function
                    System.Func<LevelBuilderGridCell, LevelBuilderGridCell> func2 = Every_Function_List[i][1];

                    int ss = LineLength[k];

                    int first_step_in_func1 = ss;

                    int first_step_in_func2 = ss;


                    List<LevelBuilderGridCell> cells = new List<LevelBuilderGridCell>();

                    PopulateDirectionList(cells, center, first_step_in_func1, func1);
                    PopulateDirectionList(cells, center, first_step_in_func2, func2);

                    if (cells.Count == ss * 2)
                    {
                        bool islegal = true;
                        for (int v = 0; v < cells.Count; v++)
                        {
                            if(cells[v].FrontType != 0)
                            {
                                islegal = false;
                                break;
                            }
                            if(cells[v].MainType == spinnerbigcenter)
                            {
                                islegal = false;
                                break;
                            }
                        }
                        if (islegal)
                        {
                            allOptions.Add(cells);
                        }
                    }
                }
            }

            return allOptions;
        }


        private void SearchRecrusiveSameMain(List<LevelBuilderGridCell> list, LevelBuilderGridCell center)
        {
            for (int i = 0; i < center.Neighbors.Count; i++)
            {
                if (center.Neighbors[i] != null && center.Neighbors[i].MainType == center.MainType && !list.Contains(center.Neighbors[i]))
                {
                    list.Add(center.Neighbors[i]);
                    SearchRecrusiveLock(list, center.Neighbors[i]);
                }
            }
        }
        private void SearchRecrusiveSameFront(List<LevelBuilderGridCell> list, LevelBuilderGridCell center)
        {
            for (int i = 0; i < center.Neighbors.Count; i++)
            {
                if (center.Neighbors[i] != null && center.Neighbors[i].FrontType == center.FrontType && !list.Contains(center.Neighbors[i]))
                {
                    list.Add(center.Neighbors[i]);
                    SearchRecrusiveLock(list, center.Neighbors[i]);
                }
            }
        }

        /// <summary>
        /// Groups neighbouring cells that share the same small-spinner back id, 60, 61 or 62. A
        /// group of exactly 2 is a valid pair; any other size has its back cleared. Every cell
        /// starts its own group, so a pair is seen twice and kept both times.
        /// </summary>
        private void HandleSpinnerSmall()
        {
           
            //get large groups of spinner smawll same id in back
            List<List<LevelBuilderGridCell>> allSMALLSPINNERS = new List<List<LevelBuilderGridCell>>();
            for (int i = 0; i < LevelBuilderGrid.instance.AllCellsDic[0].Count; i++)
            {
                for (int k = 0; k < LevelBuilderGrid.instance.AllCellsDic.Count; k++)
                {
                    LevelBuilderGridCell currCell = LevelBuilderGrid.instance.AllCellsDic[k][i];
                    if (currCell == null)
                    {
                        continue; 
                    }

                    if (currCell.BackType != spinnersmall && currCell.BackType != 61 && currCell.BackType != 62)
                    {
                        continue;
                    }

                    List<LevelBuilderGridCell> spinners = new List<LevelBuilderGridCell>() { currCell };
                    SearchRecrusiveSameBack(spinners, currCell);

                    allSMALLSPINNERS.Add(spinners);
                }
            }

            for (int i = 0; i < allSMALLSPINNERS.Count; i++)
            {
                List<LevelBuilderGridCell> spinners = allSMALLSPINNERS[i];
                if (spinners.Count == 2)
                {
                    continue;
                }
                for (int k = 0; k < spinners.Count; k++)
                {
                    spinners[k].SetBackType(0);
                }
            }
        }

        /// <summary>
        /// Groups connected belt cells by back id 40, 41 or 42 and checks their shape. A group
        /// where some cell touches three or more of its members is cleared; otherwise question mark
        /// fronts on its cells are removed. In a ring laid by CreateElemetnsSingle each cell
        /// touches two ring cells, which passes.
        /// </summary>
        private void HandleConveyorBelt()
        {
            List<LevelBuilderGridCell> BigSpinners = new List<LevelBuilderGridCell>();
            //get large groups of conveyor belt same id in back
            List<List<LevelBuilderGridCell>> allSMALLSPINNERS = new List<List<LevelBuilderGridCell>>();
            for (int i = 0; i < LevelBuilderGrid.instance.AllCellsDic[0].Count; i++)
            {
                for (int k = 0; k < LevelBuilderGrid.instance.AllCellsDic.Count; k++)
                {
                    LevelBuilderGridCell currCell = LevelBuilderGrid.instance.AllCellsDic[k][i];
                    if (currCell == null)
                    {
                        continue;
                    }

                    if (currCell.BackType != conveyorbelt && currCell.BackType != 41 && currCell.BackType != 42)
                    {
                        continue;
                    }

                    // Cells already in a group are skipped, so each group is examined once.
                    if(BigSpinners.Contains(currCell))
                    {
                        continue;
                    }

                    // The list starts empty, so the start cell is only added when the search
                    // reaches it back through a neighbour. A belt cell with no same-id neighbour
                    // gives an empty group, which the loop below skips.
                    List<LevelBuilderGridCell> spinners = new List<LevelBuilderGridCell>();
                    SearchRecrusiveSameBack(spinners, currCell);
                    BigSpinners.AddRange(spinners);
                    allSMALLSPINNERS.Add(spinners);
                }
            }

            for (int i = 0; i < allSMALLSPINNERS.Count; i++)
            {
                List<LevelBuilderGridCell> conveyors = allSMALLSPINNERS[i];
                if (conveyors.Count == 0)
                {
                    continue;
                }

                for (int v = 0; v < conveyors.Count; v++)
                {
                    int counder = 0;
                    for (int k = 0; k < conveyors[v].Neighbors.Count; k++)
                    {
                        if (conveyors.Contains(conveyors[v].Neighbors[k]))
                        {
                            counder++;
                        }
                    }

                    // Once one cell fails, the whole group is cleared and emptied, so the question
                    // mark step below is skipped for it.
                    if (counder >= 3)
                    {
                        for (int z = 0; z < conveyors.Count; z++)
                        {
                            conveyors[z].SetBackType(0);
                        }
                        conveyors.Clear();
                        break;
                    }
                }
                if (conveyors.Count == 0)
                {
                    continue;
                }



                for (int v = 0; v < conveyors.Count; v++)
                {
                    if (conveyors[v].FrontType == questionMark)
                    {
                        conveyors[v].SetFrontType(0);
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first search adding each non-null neighbour with the same back id as center that
        /// is not yet listed, then searching from it; the list ends as the whole connected group.
        /// </summary>
        void SearchRecrusiveSameBack(List<LevelBuilderGridCell> list, LevelBuilderGridCell center)
        {
            for (int i = 0; i < center.Neighbors.Count; i++)
            {
                if (center.Neighbors[i] != null && center.Neighbors[i].BackType == center.BackType && !list.Contains(center.Neighbors[i]))
                {
                    list.Add(center.Neighbors[i]);
                    SearchRecrusiveSameBack(list, center.Neighbors[i]);
                }
            }
        }


        /// <summary>
        /// Turns each connected group of lock fronts into a run of chains with locks spaced along
        /// it. Groups with a branch or a closed triangle are cleared, groups of 1 or 2 lose their
        /// locks, a group of 3 keeps its middle lock, and longer runs alternate as traced below.
        /// </summary>
        private void HandleChainAndLock()
        {
            //get all the chinas and locks
            List<LevelBuilderGridCell> HandledStuff = new List<LevelBuilderGridCell>();
            List<List<LevelBuilderGridCell>> chainedAndLocked = new List<List<LevelBuilderGridCell>>();
            for (int i = 0; i < LevelBuilderGrid.instance.AllCellsDic[0].Count; i++)
            {
                for (int k = 0; k < LevelBuilderGrid.instance.AllCellsDic.Count; k++)
                {
                    LevelBuilderGridCell currCell = LevelBuilderGrid.instance.AllCellsDic[k][i];
                    if (currCell == null)
                    {
                        continue;
                    }

                    if (currCell.FrontType != lockk)
                    {
                        continue;
                    }

                    if (HandledStuff.Contains(currCell))
                    {
                        continue;
                    }

                    List<LevelBuilderGridCell> spinners = new List<LevelBuilderGridCell>() { currCell };
                    SearchRecrusiveLock(spinners, currCell);

                    HandledStuff.AddRange(spinners);

                    chainedAndLocked.Add(spinners);
                }
            }



            for (int i = 0; i < chainedAndLocked.Count; i++)
            {
                List<LevelBuilderGridCell> items = chainedAndLocked[i];
                if(items.Count == 0)
                {
                    continue;
                }

                // An end of the run is a cell with exactly one group neighbour; the last such cell
                // is kept, falling back to items[0]. Cells with two group neighbours are counted
                // in doubles.
                LevelBuilderGridCell LockCell = items[0];
                int doubles = 0;
                for (int k = 0; k < items.Count; k++)
                {
                    int counder = 0;
                    for (int v = 0; v < items[k].Neighbors.Count; v++)
                    {
                        if (items.Contains(items[k].Neighbors[v]))
                        {
                            counder++;
                        }
                    }

                    if(counder == 1)
                    {
                        LockCell = items[k];
                    }
                    if(counder == 2)
                    {
                        doubles++;
                    }

                    // A cell with three or more group neighbours means a branch. In a 3-cell
                    // group, more than one middle-like cell means the three touch each other in a
                    // triangle. Either case clears the group.
                    if (counder >= 3 || (doubles > 1 && items.Count == 3))
                    {
                        for (int b = 0; b < items.Count; b++)
                        {
                            items[b].SetFrontType(0);
                        }
                        items.Clear();
                        break;
                    }
                }

                // The neighbour of the end cell inside the group. It is looked up before the empty
                // check below, so for a cleared group it stays null and is not used.
                LevelBuilderGridCell secondLock = null;
                for (int k = 0; k < LockCell.Neighbors.Count; k++)
                {
                    if (items.Contains(LockCell.Neighbors[k]))
                    {
                        secondLock = LockCell.Neighbors[k];
                    }
                }

                if (items.Count == 0)
                {
                    continue;
                }

                if (items.Count == 1)
                {
                    items[0].SetFrontType(0);
                }
                else if (items.Count == 2)
                {
                    items[0].SetFrontType(0);
                    items[1].SetFrontType(0);
                }
                else if(items.Count == 3)
                {
                    // In a 3-cell run, secondLock is the middle cell; the two ends become chains
                    // and the middle keeps its lock.
                    for (int k = 0; k < items.Count; k++)
                    {
                        if(items[k] != secondLock)
                        {
                            items[k].SetFrontType(chain);
                        }
                    }
                }
                else
                {
                    // For 4 or more cells the run is walked from the end: the first two cells
                    // become chains, then every third cell by counter keeps its lock. For 5 cells
                    // c1 to c5 from the end: c1 and c2 chain, c3 is reached at counter 3 and stays
                    // a lock, c4 chains at counter 4, and the last, c5, chains after the loop.
                    items.Remove(LockCell);
                    items.Remove(secondLock);
                    
                    LockCell.SetFrontType(chain);
                    secondLock.SetFrontType(chain);

                    //               counter
                    //              1
                    //      2             4
                    //  3                     5
                    // then counter%3 == 0 dont have chain  
                    int counter = 2;
                    // The walk stops when one cell is left, when no next cell touches the current
                    // one, or after 1000 steps.
                    while (items.Count > 1 && secondLock != null && counter < 1000)
                    {
                        counter++;
                        LevelBuilderGridCell anotherDouble = null;
                        for (int k = 0; k < secondLock.Neighbors.Count; k++)
                        {
                            if (items.Contains(secondLock.Neighbors[k]))
                            {
                                anotherDouble = secondLock.Neighbors[k];
                            }
                        }

                        secondLock = null;
                        if (anotherDouble != null)
                        {
                            secondLock = anotherDouble;
                            items.Remove(anotherDouble);

                            if(counter % 3 != 0)
                            {
                                anotherDouble.SetFrontType(chain);
                            }
                        }
                    }


                    items[items.Count - 1].SetFrontType(chain);

                }
            }
        }

        /// <summary>
        /// Depth-first search adding each non-null neighbour that has a lock front and is not yet
        /// listed, then searching from it; the list ends as the whole connected lock group.
        /// </summary>
        private void SearchRecrusiveLock(List<LevelBuilderGridCell> list, LevelBuilderGridCell center)
        {
            for (int i = 0; i < center.Neighbors.Count; i++)
            {
                if (center.Neighbors[i] != null && center.Neighbors[i].FrontType == lockk && !list.Contains(center.Neighbors[i]))
                {
                    list.Add(center.Neighbors[i]);
                    SearchRecrusiveLock(list, center.Neighbors[i]);
                }
            }
        }






        /// <summary>
        /// Advances the builder's level number by one and writes it back to the input field. An
        /// existing saved file is loaded and validated; if it passes, the method moves straight on
        /// to the next number, so it stops on the first level that is missing or fails validation.
        /// A missing level is generated from the table. int.Parse throws if the field does not hold
        /// a number.
        /// </summary>
        public void LoadNext()
        {
            int currLevelNum = int.Parse(LevelBuilderHandler.instance.LevelInputField.text);
            currLevelNum++;

            LevelBuilderHandler.instance.LevelInputField.text = currLevelNum.ToString();
            bool levelExist = true;

            string rootPath = SaveAndReadFromFile.GetRootProjectPath() + "bubbleshooternew/random_levels/";
            string objectToSerialize = SaveAndReadFromFile.ReadFile(currLevelNum, rootPath, "");
            // ReadFile's result is compared against the text "null" to detect a missing level
            // file.
            if (objectToSerialize == "null")
            {
                levelExist = false;
            }

            if (levelExist)
            {
                LevelBuilderHandler.instance.LoadLevel();
                var res = LevelBuilderHandler.instance.isObjectsValid(true);
                if (res)
                {
                    LoadNext();
                }
            }   
            else
            {
                // Level numbers start at 1, so number n uses table entry n - 1; past the end of
                // the table it logs and stops without generating. The table is rebuilt on each
                // call.
                if(GetLevelsData().Count < currLevelNum)
                {
                    Debug.Log("list is over");
                    return;
                }
                RandomLevelData currData = GetLevelsData()[currLevelNum-1];
                elementAId = currData.elementAId;
                elementAPrecent = currData.elementAPrecent;
                elementBId = currData.elementBId;
                elementBPrecent = currData.elementBPrecent;
                elementCId = currData.elementCId;
                elementCPrecent = currData.elementCPrecent;
                createBoosts = currData.createBoosts;
                boostsPrecent = currData.boostsPrecent;
                CreateRandomLevel();
            }
        }

        
        /// <summary>
        /// Saves with SaveLevel(0) and moves to the next level only when the current board passes
        /// isObjectsValid(true); otherwise nothing happens.
        /// </summary>
        public void SaveAndNext()
        {
            var res = LevelBuilderHandler.instance.isObjectsValid(true);
            if (res)
            {

                LevelBuilderHandler.instance.SaveLevel(0);
                LoadNext();
            }
        }

        /// <summary>
        /// Builds the level settings table from scratch on each call. One template is changed step
        /// by step and appended through Copy(), so any field not set again carries over: elementB
        /// stays 0 with -1 for the first ten levels, and elementC keeps its last value until reset.
        /// With the repeat counts below the table holds 313 entries.
        /// </summary>
        static public List<RandomLevelData> GetLevelsData ()
        {
            List<RandomLevelData> levelsData = new List<RandomLevelData>();

            // A percent of -1 means the slot never places anything, and boosts are off in every
            // entry.
            RandomLevelData currLevelData = new RandomLevelData();
            currLevelData.elementAId = 0;
            currLevelData.elementAPrecent = -1;
            currLevelData.elementBId = 0;
            currLevelData.elementBPrecent = -1;
            currLevelData.elementCId = 0;
            currLevelData.elementCPrecent = -1;
            currLevelData.createBoosts = false;
            currLevelData.boostsPrecent = -1;


            // The first five levels use plain colours only.
            for (int i = 0; i < 5; i++)
            {
                levelsData.Add(currLevelData.Copy());
            }

            // Balloon levels keep B and C from the defaults above, so only balloons are placed.
            currLevelData.elementAId = balloon;
            currLevelData.elementAPrecent = 10;
            for (int i = 0; i < 5; i++)
            {
                levelsData.Add(currLevelData.Copy());
            }

            currLevelData.elementAId = questionMark;
            currLevelData.elementAPrecent = 10;
            for (int i = 0; i < 5; i++)
            {
                levelsData.Add(currLevelData.Copy());
            }

            // From here slot B is used; C stays at its default until a later block sets it.
            currLevelData.elementAId = questionMark;
            currLevelData.elementAPrecent = 10;
            currLevelData.elementBId = wood;
            currLevelData.elementBPrecent = 10;
            for (int i = 0; i < 5; i++)
            {
                levelsData.Add(currLevelData.Copy());
            }


            currLevelData.elementAId = questionMark;
            currLevelData.elementAPrecent = 10;
            currLevelData.elementBId = icefull;
            currLevelData.elementBPrecent = 10;
            for (int i = 0; i < 5; i++)
            {
                levelsData.Add(currLevelData.Copy());
            }


            // Blocks from here add three levels each instead of five.
            currLevelData.elementAId = ghost;
            currLevelData.elementAPrecent = 10;
            currLevelData.elementBId = icefull;
            currLevelData.elementBPrecent = 10;
            for (int i = 0; i < 3; i++)
            {
                levelsData.Add(currLevelData.Copy());
            }


            currLevelData.elementAId = ghost;
            currLevelData.elementAPrecent = 10;
            currLevelData.elementBId = questionMark;
            currLevelData.elementBPrecent = 10;
            for (int i = 0; i < 3; i++)
            {
                levelsData.Add(currLevelData.Copy());
            }


            currLevelData.elementAId = lockk;
            currLevelData.elementAPrecent = 10;
            currLevelData.elementBId = questionMark;
            currLevelData.elementBPrecent = 10;
            for (int i = 0; i < 3; i++)
            {
                levelsData.Add(currLevelData.Copy());
            }


            currLevelData.elementAId = lockk;
            currLevelData.elementAPrecent = 10;
            currLevelData.elementBId = icefull;
            currLevelData.elementBPrecent = 10;
            for (int i = 0; i < 3; i++)
            {
                levelsData.Add(currLevelData.Copy());
            }


            currLevelData.elementAId = spiketoggle;
            currLevelData.elementAPrecent = 10;
            currLevelData.elementBId = icefull;
            currLevelData.elementBPrecent = 10;
            for (int i = 0; i < 3; i++)
            {
                levelsData.Add(currLevelData.Copy());
            }


            currLevelData.elementAId = spiketoggle;
            currLevelData.elementAPrecent = 10;
            currLevelData.elementBId = questionMark;
            currLevelData.elementBPrecent = 10;
            for (int i = 0; i < 3; i++)
            {
                levelsData.Add(currLevelData.Copy());
            }

            currLevelData.elementAId = spaceship;
            currLevelData.elementAPrecent = 10;
            currLevelData.elementBId = icefull;
            currLevelData.elementBPrecent = 10;
            for (int i = 0; i < 3; i++)
            {
                levelsData.Add(currLevelData.Copy());
            }

            currLevelData.elementAId = spaceship;
            currLevelData.elementAPrecent = 10;
            currLevelData.elementBId = wood;
            currLevelData.elementBPrecent = 10;
            for (int i = 0; i < 3; i++)
            {
                levelsData.Add(currLevelData.Copy());
            }

            currLevelData.elementAId = bat;
            currLevelData.elementAPrecent = 10;
            currLevelData.elementBId = icefull;
            currLevelData.elementBPrecent = 10;
            for (int i = 0; i < 3; i++)
            {
                levelsData.Add(currLevelData.Copy());
            }

            currLevelData.elementAId = bat;
            currLevelData.elementAPrecent = 10;
            currLevelData.elementBId = lockk;
            currLevelData.elementBPrecent = 10;
            for (int i = 0; i < 3; i++)
            {
                levelsData.Add(currLevelData.Copy());
            }

            currLevelData.elementAId = spinnersmall;
            currLevelData.elementAPrecent = 10;
            currLevelData.elementBId = questionMark;
            currLevelData.elementBPrecent = 10;
            for (int i = 0; i < 3; i++)
            {
                levelsData.Add(currLevelData.Copy());
            }

            currLevelData.elementAId = spinnersmall;
            currLevelData.elementAPrecent = 10;
            currLevelData.elementBId = icefull;
            currLevelData.elementBPrecent = 10;
            for (int i = 0; i < 3; i++)
            {
                levelsData.Add(currLevelData.Copy());
            }

            currLevelData.elementAId = woodbricks;
            currLevelData.elementAPrecent = 10;
            currLevelData.elementBId = wood;
            currLevelData.elementBPrecent = 10;
            for (int i = 0; i < 3; i++)
            {
                levelsData.Add(currLevelData.Copy());
            }

            currLevelData.elementAId = woodbricks;
            currLevelData.elementAPrecent = 10;
            currLevelData.elementBId = questionMark;
            currLevelData.elementBPrecent = 10;
            // The first block to use slot C; its id carries into later blocks, each of which sets
            // it again until it is reset to 0 and -1 further down.
            currLevelData.elementCId = icefull;
            currLevelData.elementCPrecent = 10;
            for (int i = 0; i < 3; i++)
            {
                levelsData.Add(currLevelData.Copy());
            }

            currLevelData.elementAId = conveyorbelt;
            currLevelData.elementAPrecent = 10;
            currLevelData.elementBId = questionMark;
            currLevelData.elementBPrecent = 10;
            currLevelData.elementCId = spinnersmall;
            currLevelData.elementCPrecent = 10;
            for (int i = 0; i < 3; i++)
            {
                levelsData.Add(currLevelData.Copy());
            }

            currLevelData.elementAId = conveyorbelt;
            currLevelData.elementAPrecent = 10;
            currLevelData.elementBId = icefull;
            currLevelData.elementBPrecent = 10;
            currLevelData.elementCId = wood;
            currLevelData.elementCPrecent = 10;

            for (int i = 0; i < 3; i++)
            {
                levelsData.Add(currLevelData.Copy());
            }

            currLevelData.elementAId = questionMark;
            currLevelData.elementAPrecent = 10;
            currLevelData.elementBId = icefull;
            currLevelData.elementBPrecent = 10;
            currLevelData.elementCId = death;
            currLevelData.elementCPrecent = 10;

            for (int i = 0; i < 5; i++)
            {
                levelsData.Add(currLevelData.Copy());
            }


            currLevelData.elementAId = questionMark;
            currLevelData.elementAPrecent = 10;
            currLevelData.elementBId = icefull;
            currLevelData.elementBPrecent = 10;
            currLevelData.elementCId = bat;
            currLevelData.elementCPrecent = 10;
            for (int i = 0; i < 5; i++)
            {
                levelsData.Add(currLevelData.Copy());
            }

            currLevelData.elementAId = glass;
            currLevelData.elementAPrecent = 10;
            currLevelData.elementBId = bat;
            currLevelData.elementBPrecent = 10;
            // Resets slot C so the blocks that follow place at most two elements.
            currLevelData.elementCId = 0;
            currLevelData.elementCPrecent = -1;
            for (int i = 0; i < 5; i++)
            {
                levelsData.Add(currLevelData.Copy());
            }

            currLevelData.elementAId = glass;
            currLevelData.elementAPrecent = 10;
            currLevelData.elementBId = lockk;
            currLevelData.elementBPrecent = 10;
            for (int i = 0; i < 5; i++)
            {
                levelsData.Add(currLevelData.Copy());
            }

            currLevelData.elementAId = jelly;
            // Jelly at 5 percent gives a 6% chance per candidate, just over half the 11% of the
            // other slots.
            currLevelData.elementAPrecent = 5;
            currLevelData.elementBId = icefull;
            currLevelData.elementBPrecent = 10;
            for (int i = 0; i < 5; i++)
            {
                levelsData.Add(currLevelData.Copy());
            }

            currLevelData.elementAId = jelly;
            currLevelData.elementAPrecent = 5;
            currLevelData.elementBId = questionMark;
            currLevelData.elementBPrecent = 10;
            for (int i = 0; i < 5; i++)
            {
                levelsData.Add(currLevelData.Copy());
            }

            currLevelData.elementAId = spinnerbigcenter;
            currLevelData.elementAPrecent = 5;
            currLevelData.elementBId = questionMark;
            currLevelData.elementBPrecent = 10;
            for (int i = 0; i < 5; i++)
            {
                levelsData.Add(currLevelData.Copy());
            }

            currLevelData.elementAId = icefront;
            currLevelData.elementAPrecent = 10;
            currLevelData.elementBId = questionMark;
            currLevelData.elementBPrecent = 10;
            for (int i = 0; i < 5; i++)
            {
                levelsData.Add(currLevelData.Copy());
            }

            // The same 20 pairings are added twice in a row, 5 levels per call, adding 200 entries
            // in all.
            for (int v = 0; v < 2; v++)
            {
                AddToLevels(icefront, 10, questionMark, 10, 0, 0, 5, levelsData);
                AddToLevels(icefront, 10, icefull, 10, 0, 0, 5, levelsData);
                AddToLevels(spaceship, 5, jelly, 10, 0, 0, 5, levelsData);
                AddToLevels(spaceship, 5, bat, 5, 0, 0, 5, levelsData);
                AddToLevels(spaceship, 5, questionMark, 10, 0, 0, 5, levelsData);
                AddToLevels(bat, 5, lockk, 10, 0, 0, 5, levelsData);
                AddToLevels(bat, 5, ghost, 10, 0, 0, 5, levelsData);
                AddToLevels(glass, 10, ghost, 10, 0, 0, 5, levelsData);
                AddToLevels(questionMark, 10, spiketoggle, 10, 0, 0, 5, levelsData);
                AddToLevels(conveyorbelt, 10, spiketoggle, 10, 0, 0, 5, levelsData);
                AddToLevels(conveyorbelt, 10, spaceship, 5, 0, 0, 5, levelsData);
                AddToLevels(conveyorbelt, 10, jelly, 10, 0, 0, 5, levelsData);
                AddToLevels(death, 10, glass, 10, 0, 0, 5, levelsData);
                AddToLevels(spinnersmall, 10, jelly, 10, 0, 0, 5, levelsData);
                AddToLevels(lockk, 10, jelly, 10, 0, 0, 5, levelsData);
                AddToLevels(woodbricks, 10, bat, 5, 0, 0, 5, levelsData);
                AddToLevels(woodbricks, 10, questionMark, 10, 0, 0, 5, levelsData);
                // The last three calls use slot C as well; the others pass id 0, which places
                // nothing.
                AddToLevels(icefull, 10, questionMark, 10, bat, 5, 5, levelsData);
                AddToLevels(bat, 5, spiketoggle, 10, questionMark, 10, 5, levelsData);
                AddToLevels(icefull, 10, spiketoggle, 10, questionMark, 10, 5, levelsData);
            }


            return levelsData;
        }
        /// <summary>
        /// Appends Amount entries, copied from one template, with the given ids and percents and
        /// boosts turned off.
        /// </summary>
        static private void AddToLevels (int Aid,int Ap, int Bid, int Bp,int Cid, int Cp, int Amount,List<RandomLevelData> levelsData)
        {
            RandomLevelData currLevelData = new RandomLevelData();
            currLevelData.elementAId = Aid;
            currLevelData.elementAPrecent = Ap;
            currLevelData.elementBId = Bid;
            currLevelData.elementBPrecent = Bp;
            currLevelData.elementCId = Cid;
            currLevelData.elementCPrecent = Cp;
            currLevelData.createBoosts = false;
            currLevelData.boostsPrecent = -1;

            for (int i = 0; i < Amount; i++)
            {
                levelsData.Add(currLevelData.Copy());
            }
        }
    }
}
