/*
 * Builds and lays out a 9 by 9 match-three board from per-cell TileData, and answers board-wide
 * tile queries. Create clears static flags on several logic classes and shrinks the board rect to
 * fit between the top and bottom panels. CreateBoard then spends pending boosters, creates or
 * reuses tiles, groups and splits multi-cell objects, and creates every play object before any UI.
 * SetBoardSize then centres the occupied cells. BoardTiles is indexed [x][y] and reached
 * statically through instance and GetTile, so Create must run before any query. CreatePlayObject
 * maps a type value to a logic class, and GetSubByMain picks colors.
 */
using System.Collections.Generic;
using UnityEngine;
using TileData = BlockBlastTwo.TileData;

namespace MatchThreeTwo
{
    public class Board : MonoBehaviour
    {
        /// <summary>
        /// Set to the last Board that ran Awake. Static GetTile reads BoardTiles through it, so it
        /// must be set before any tile lookup.
        /// </summary>
        public static Board instance;
        /// <summary>
        /// Side length of the square grid. BoardTiles, every layout loop and the tile-size math use
        /// it, and index 4 is the centre that SetBoardSize and CreateMatchInCenter work from.
        /// </summary>
        public const int MaxBoardCells = 9;
        public RectTransform BoardParent;
        public GameObject TilePrefab;
        public GameObject EmptyImage;
        /// <summary>
        /// Columns of tiles indexed [x][y]. CreateBoard fills each column up to MaxBoardCells and
        /// reuses tiles already present on a later Create, so nothing here removes entries.
        /// </summary>
        public List<List<Tile>> BoardTiles = new List<List<Tile>>();
        /// <summary>
        /// Layout records looked up by X and Y in GetTileData. A cell without a record is treated
        /// as an existing default cell. CreateBoard writes booster types into the records it gets
        /// back.
        /// </summary>
        public List<TileData> TileDatas = new List<TileData>();
        /// <summary>
        /// Cleared in Awake and set to true by CreateBoard when any cell's main object resolves to
        /// TOY_MACHINE. Create itself never resets it.
        /// </summary>
        public bool dont_falld_down_toy = false;
        /// <summary>
        /// World position chosen by SetBoardSize before the vertical centring step; it keeps that
        /// value after the board moves again.
        /// </summary>
        public Vector3 boardNewPos;

        /// <summary>
        /// Registers the singleton and clears the toy flag, so a fresh scene starts without it.
        /// </summary>
        void Awake() { instance = this; dont_falld_down_toy = false; }

        /// <summary>
        /// Entry point for building a level. SetSizeBeforeCreate runs first so the rect size is
        /// final before any tile size is read. SetBoardSize runs last because it reads every tile's
        /// data and asks each tile to cache its position.
        /// </summary>
        public void Create()
        {
            // These static flags on several logic classes are cleared before any object is
            // created, so each new board starts with all of them false.
            SpaceshipLogic.staticEventManaged = false;
            MovingPigLogic.staticEventManaged = false;
            BubblesMachineLogic.staticEventManaged = false;
            BallonsLogic.staticEventManaged = false;
            HelicopterLogic.staticEventManaged = false;
            SoapALogic.staticEventManaged = false;
            SoapBLogic.staticEventManaged = false;
            BallonsMachineLogic.staticEventManaged = false;
            RailsLogic.staticEventManaged = false;

            SetSizeBeforeCreate();
            CreateBoard();
            SetBoardSize();
        }

        /// <summary>
        /// Shrinks the board rect so its world height fits the gap between the top panel's bottom
        /// edge and the bottom panel's top edge; it never grows the rect. Example: a gap of 800
        /// world units and a rect 1000 tall at lossy scale 1 gives 1000 * 800 / 1000 = 800. That
        /// value is set as both width and height, so the board stays square.
        /// </summary>
        private void SetSizeBeforeCreate()
        {
            float screenHeight = TopPanel.instance.GetWorldBottomY() - BottomPanel.instance.GetWorldTopY();

            // World height is local height times the accumulated scale, so it compares directly
            // with the world-space gap above.
            float boardHeight = BoardParent.sizeDelta.y * BoardParent.lossyScale.y;

            // Nothing changes when the board already fits.
            if (screenHeight >= boardHeight) return;

            float sizeToSet = BoardParent.sizeDelta.y * (screenHeight / boardHeight);
            BoardParent.sizeDelta = new Vector2(sizeToSet, sizeToSet);
        }

        /// <summary>
        /// Skipped in logic-only runs. Otherwise it finds the bounding box of existing cells and
        /// shifts the board by that box's offset from the grid centre. It then lifts the board to
        /// the middle of the panel gap and lets every tile cache its final position.
        /// </summary>
        private void SetBoardSize()
        {
            if (GameHandler.instance.OnlyLogic)
                return;

            //--- set board size by cells
            int minX = 100;
            int maxX = -1;
            int minY = 100;
            int maxY = -1;
            for (int x = 0; x < MaxBoardCells; x++)
            {
                for (int y = 0; y < MaxBoardCells; y++)
                {
                    // Cells without a layout record come back as existing from GetTileData, so
                    // they widen the box too.
                    TileData tileData = GetTileData(x, y);
                    if (!tileData.Exist) continue;
                    minX = x < minX ? x : minX;
                    maxX = x > maxX ? x : maxX;
                    minY = y < minY ? y : minY;
                    maxY = y > maxY ? y : maxY;
                }
            }

            int max = Mathf.Max(maxX - minX, maxY - minY);

            float scale = (MaxBoardCells - 1f) / Mathf.Max(max, MaxBoardCells - 2f);

            int width = maxX - minX + 1;
            int height = maxY - minY + 1;

            // Example: existing cells spanning x 0..4 and y 2..6 give width 5 and height 5, so the
            // centre is (2, 4). Subtracting the grid centre 4 gives an offset of (-2, 0) cells,
            // which GetTileSize turns into local units.
            float x2 = (minX + ((width - 1) / 2f));
            float y2 = (minY + ((height - 1) / 2f));

            Vector2 pos = new Vector2(x2 - 4, y2 - 4);
            pos *= GetTileSize();
            // Local x and y are reset first so TransformPoint starts from the unshifted rect. The
            // board's world position then becomes the negated world point of that offset, with z
            // kept from the current position.
            BoardParent.localPosition = new Vector3(0, 0, BoardParent.localPosition.z);
            boardNewPos = BoardParent.TransformPoint(pos) * -1;
            boardNewPos.z = BoardParent.position.z;
            BoardParent.position = boardNewPos;

            float screenTopY = TopPanel.instance.GetWorldBottomY();
            float screenBottomY = BottomPanel.instance.GetWorldTopY();

            // Adds the midpoint of the panel gap to y. Example: a bottom-panel top edge at -3 and
            // a top-panel bottom edge at 5 give -3 + (5 - -3) * 0.5 = 1.
            BoardParent.position = new Vector3(BoardParent.position.x, BoardParent.position.y + screenBottomY + ((screenTopY - screenBottomY) * 0.5f), BoardParent.position.z);



            // Caching happens after both moves, so each tile stores its final position.
            for (int x = 0; x < MaxBoardCells; x++)
            {
                for (int y = 0; y < MaxBoardCells; y++)
                {
                    Tile tile = GetTile(x, y);
                    tile.CachePosition();
                }
            }
        }

        /// <summary>
        /// Builds tiles and play objects in six passes: booster placement into layout records, tile
        /// creation or reuse, flood-fill grouping of multi-cell objects, splitting those groups
        /// into blocks, logic object creation per cell, and UI creation. The logic pass creates
        /// objects without UI so that the UI pass can skip the non-master cells of multi-cell
        /// objects.
        /// </summary>
        private void CreateBoard()
        {
            // Pending boosters are consumed once. The data is cleared at the end of this block
            // whether or not any counter was positive.
            if (GameHandler.BoostData != null)
            {
                if (GameHandler.BoostData.A > 0 || GameHandler.BoostData.B > 0 || GameHandler.BoostData.C > 0)
                {
                    // This flag is recorded in the game-over data whenever any of the three
                    // counters is positive.
                    GameHandler.instance.gameOverData.startedWithBooster = true;

                    // Candidates are plain cubes or main values 10000 to 10006. Values above 10000
                    // are later read as a color encoded on top of 10000.
                    List<TileData> targetTiles = new List<TileData>();

                    for (int x = 0; x < MaxBoardCells; x++)
                    {
                        for (int y = 0; y < MaxBoardCells; y++)
                        {
                            TileData tileData = GetTileData(x, y);
                            if (tileData.MainPlayObject == (int)PlayObjectBaseLogic.PlayObjectType.NORMAL_CUBE ||
                                (tileData.MainPlayObject >= 10000 && tileData.MainPlayObject <= 10006))
                            {
                                targetTiles.Add(tileData);
                            }
                        }
                    }

                    // Candidates are drawn without replacement, so no cell gets two boosters, and
                    // the loop stops when either cells or boosters run out. Counters are spent A
                    // first, then B, then C. Example: A=1 and C=2 with five candidates rewrites
                    // three random cells, one from the A range and then two BOMBs.
                    while (targetTiles.Count > 0 && (GameHandler.BoostData.A > 0 || GameHandler.BoostData.B > 0 || GameHandler.BoostData.C > 0))
                    {
                        // The drawn cell is removed at once, so the next draw is over the
                        // remaining candidates only.
                        int random = RandomManager.GetRandom(0, targetTiles.Count);
                        TileData tileData = targetTiles[random];
                        targetTiles.RemoveAt(random);

                        if (GameHandler.BoostData.A > 0)
                        {
                            GameHandler.BoostData.A--;
                            // A gets a random type between MISSLE_HORIZONTAL and COLOR_SWITCH, as
                            // bounded by RandomManager.GetRandom. B and C give fixed types.
                            tileData.MainPlayObject = RandomManager.GetRandom((int)PlayObjectBaseLogic.PlayObjectType.MISSLE_HORIZONTAL, (int)PlayObjectBaseLogic.PlayObjectType.COLOR_SWITCH);
                        }
                        else if (GameHandler.BoostData.B > 0)
                        {
                            GameHandler.BoostData.B--;
                            tileData.MainPlayObject = (int)PlayObjectBaseLogic.PlayObjectType.COLOR_SWITCH;
                        }
                        else if (GameHandler.BoostData.C > 0)
                        {
                            GameHandler.BoostData.C--;
                            tileData.MainPlayObject = (int)PlayObjectBaseLogic.PlayObjectType.BOMB;
                        }
                    }
                }
                // Cleared even when every counter was zero, so a later Create starts without
                // boosters.
                GameHandler.BoostData = null;
            }

            // Grows BoardTiles lazily, so a second Create reuses existing tile objects and only
            // instantiates the missing ones.
            for (int x = 0; x < MaxBoardCells; x++)
            {
                if (BoardTiles.Count <= x)
                    BoardTiles.Add(new List<Tile>());

                for (int y = 0; y < MaxBoardCells; y++)
                {
                    TileData tileData = GetTileData(x, y);

                    Tile tile;
                    // A column may already hold tiles from an earlier Create; index y is reused
                    // when present.
                    bool TileExist = BoardTiles[x].Count > y;
                    if (TileExist)
                    {
                        tile = BoardTiles[x][y];
                    }
                    else
                    {
                        // New tiles come from TilePrefab. Every tile, new or reused, then gets
                        // Create with this cell's record, including cells that do not exist.
                        tile = Instantiate(TilePrefab).GetComponent<Tile>();
                        BoardTiles[x].Add(tile);
                    }
                    tile.Create(tileData);
                }
            }

            // subTilesLists holds one list of tiles per multi-cell object, and types holds the
            // matching type at the same index. SplitMultiTiles depends on that pairing.
            List<List<Tile>> subTilesLists = new List<List<Tile>>();
            List<PlayObjectBaseLogic.PlayObjectType> types = new List<PlayObjectBaseLogic.PlayObjectType>();

            for (int i = 0; i < MaxBoardCells; ++i)
            {
                for (int j = 0; j < MaxBoardCells; ++j)
                {
                    Tile tile = BoardTiles[i][j];
                    TileData tileData = tile.tileData;

                    // Cells that do not exist get no grouping and no objects.
                    if (!tile.IsExist()) continue;

                    // Raw layout values are converted before the multi-cell check, and both the
                    // main and front layers are examined.
                    PlayObjectBaseLogic.PlayObjectType mainType = GameHandler.ConvertMainType(tileData.MainPlayObject);
                    PlayObjectBaseLogic.PlayObjectType frontType = GameHandler.ConvertMainType(tileData.FrontPlayObject);

                    bool isMainBigObj = IsMultiTileObject(mainType);
                    bool isFrontBigObj = IsMultiTileObject(frontType);

                    // A cell counts as multi-cell if either its main or its front value is a
                    // multi-cell type. The main type wins when both are.
                    if (isMainBigObj || isFrontBigObj)
                    {
                        // Skips cells already swept into an earlier group by the flood fill. Each
                        // connected region is therefore collected once, starting from its first
                        // cell in x-then-y scan order.
                        bool alreadyAdded = false;
                        for (int k = 0; k < subTilesLists.Count && !alreadyAdded; ++k)
                        {
                            for (int m = 0; m < subTilesLists[k].Count && !alreadyAdded; ++m)
                            {
                                if (tile == subTilesLists[k][m])
                                {
                                    alreadyAdded = true;
                                }
                            }
                        }

                        if (alreadyAdded)
                            continue;

                        List<Tile> cellsInBigObj = new List<Tile>();

                        // Collects every 4-connected cell that carries the same type in its main
                        // or front layer. Two adjacent objects of the same type therefore land in
                        // one group until SplitMultiTiles divides it.
                        SearchRecursiveMultiTile(isMainBigObj ? mainType : frontType, i, j, cellsInBigObj);
                        subTilesLists.Add(cellsInBigObj);
                        types.Add(isMainBigObj ? mainType : frontType);
                    }
                }
            }

            // Replaces the connected regions with fixed-size blocks for types that have a size
            // table. After this the group count can differ from the old types list, so types is
            // rebuilt from each block's first tile.
            subTilesLists = SplitMultiTiles(subTilesLists, types);

            types.Clear();

            for (int i = 0; i < subTilesLists.Count; ++i)
            {
                TileData tileData = subTilesLists[i][0].tileData;
                PlayObjectBaseLogic.PlayObjectType mainType = GameHandler.ConvertMainType(tileData.MainPlayObject);
                PlayObjectBaseLogic.PlayObjectType frontType = GameHandler.ConvertMainType(tileData.FrontPlayObject);

                bool isMainBigObj = IsMultiTileObject(mainType);
                bool isFrontBigObj = IsMultiTileObject(frontType);

                types.Add(isMainBigObj ? mainType : frontType);
            }

            // Logic pass: Init runs on every tile, and then existing cells get their main, front
            // and back objects in that order.
            for (int x = 0; x < MaxBoardCells; x++)
            {
                for (int y = 0; y < MaxBoardCells; y++)
                {
                    Tile tile = BoardTiles[x][y];
                    TileData tileData = tile.tileData;
                    tile.Init();

                    if (!tile.IsExist()) continue;

                    List<Tile> list = null;
                    bool createTileMain = false;
                    bool createTileFront = false;
                    bool multiTileLeft = false;
                    bool multiTileRight = false;

                    // When this tile is in a group, tilesCnt ends up as that group's cell count
                    // and is passed as customID. CreatePlayObject uses it to pick a wall class;
                    // for example, a 2x2 wall block gives 4.
                    int tilesCnt = 0;
                    for (int k = 0; k < subTilesLists.Count; ++k)
                    {
                        PlayObjectBaseLogic.PlayObjectType mainType = GameHandler.ConvertMainType(tile.tileData.MainPlayObject);
                        PlayObjectBaseLogic.PlayObjectType frontType = GameHandler.ConvertMainType(tile.tileData.FrontPlayObject);

                        bool isMainBigObj = IsMultiTileObject(mainType);
                        bool isFrontBigObj = IsMultiTileObject(frontType);

                        // The master is found by scanning for a cell whose X and Y are both no
                        // greater than the current candidate's, starting from the group's first
                        // cell. For a rectangular block this ends on its min-x, min-y corner,
                        // which SplitMultiTiles has already placed at index 0.
                        Tile masterTile = subTilesLists[k][0];
                        for (int z = 0; z < subTilesLists[k].Count; ++z)
                        {
                            if (tile == subTilesLists[k][z])
                            {
                                multiTileLeft = isMainBigObj;
                                multiTileRight = isFrontBigObj;
                            }
                            if (subTilesLists[k][z].GetX() <= masterTile.GetX() && subTilesLists[k][z].GetY() <= masterTile.GetY())
                            {
                                masterTile = subTilesLists[k][z];
                            }
                        }
                        // Only the master cell creates the multi-cell object. The other cells of
                        // the group leave that layer empty and are covered through SetTile(list).
                        createTileMain = (masterTile == tile && isMainBigObj);
                        createTileFront = (masterTile == tile && isFrontBigObj);

                        list = subTilesLists[k];
                        tilesCnt = subTilesLists[k].Count;
                        // Stops at the group that contains this tile, so list and tilesCnt
                        // describe it.
                        if (multiTileLeft || multiTileRight)
                        {
                            break;
                        }
                    }

                    // The main type goes through GetOverrideType, so the three boss types are
                    // chosen by level number and BIRD_CLOCK_HOUSE becomes DUCK. The grouping above
                    // used the raw values.
                    PlayObjectBaseLogic.PlayObjectType type = GameHandler.ConvertMainType(tileData.MainPlayObject);
                    type = GetOverrideType(type);
                    if (type == PlayObjectBaseLogic.PlayObjectType.TOY_MACHINE)
                        dont_falld_down_toy = true;

                    // A cell that belongs to a group but is not its master leaves that layer
                    // uncreated.
                    bool dontCreateMainType = (multiTileLeft && !createTileMain);
                    bool dontCreateFrontType = (multiTileRight && !createTileFront);
                    // An EMPTY_TILE cell gets no main object, and the tile is told with a null
                    // argument that its object left.
                    if (type == PlayObjectBaseLogic.PlayObjectType.EMPTY_TILE)
                    {
                        tile.OnPlayObjectExit(null);
                        dontCreateMainType = true;
                    }
                    // A type value of zero after the override is built as a normal cube.
                    if (type == 0)
                    {
                        type = PlayObjectBaseLogic.PlayObjectType.NORMAL_CUBE;
                    }

                    PlayObjectBaseLogic.PlayObjectColor subType = GetSubByMain(type);
                    // Main values above 10000 carry their color directly, so 10003 gives color 3.
                    // GetSubByMain still ran on the line above, so for cube types it has already
                    // drawn a random color.
                    if (tileData.MainPlayObject > 10000)
                    {
                        subType = (PlayObjectBaseLogic.PlayObjectColor)(tileData.MainPlayObject - 10000);
                    }

                    // Objects are created with events but without UI (createUI false); the UI is
                    // built in the pass below.
                    if (!dontCreateMainType)
                    {
                        PlayObjectBaseLogic reason = CommonCreateNewPlayObject(tile, type, subType, false, false, tilesCnt);
                        if (IsMultiTileObject(type))
                        {
                            // A multi-cell object gets the whole group, so it is bound to every
                            // cell it covers.
                            reason.SetTile(list);
                        }
                    }
                    // Front and back layers skip GetOverrideType and the 10000 color encoding and
                    // take their color only from GetSubByMain. Back objects are created even on
                    // non-master cells of a group.
                    if (tileData.FrontPlayObject != 0 && !dontCreateFrontType)
                    {
                        type = GameHandler.ConvertMainType(tileData.FrontPlayObject);
                        subType = GetSubByMain(type);
                        PlayObjectBaseLogic reason = CommonCreateNewPlayObject(tile, type, subType, false, false, tilesCnt);
                        if (IsMultiTileObject(type))
                        {
                            reason.SetTile(list);
                        }
                    }
                    if (tileData.BackPlayObject != 0)
                    {
                        type = GameHandler.ConvertMainType(tileData.BackPlayObject);
                        subType = GetSubByMain(type);
                        PlayObjectBaseLogic reason = CommonCreateNewPlayObject(tile, type, subType, false, false, tilesCnt);
                        if (IsMultiTileObject(type))
                        {
                            reason.SetTile(list);
                        }
                    }
                }
            }

            bool ignoreColorsForVisualInit = GameHandler.LevelNumber <= 4 && Common.CanShowTutorial();

            // UI pass, run only when visuals are on. Every object gets its UI here except
            // multi-cell objects on group cells that are not the group's master, so each
            // multi-cell object is drawn once.
            if (!GameHandler.instance.OnlyLogic)
                for (int i = 0; i < MaxBoardCells; i++)
                {
                    for (int j = 0; j < MaxBoardCells; j++)
                    {
                        Tile tile = BoardTiles[i][j];

                        bool createTileMain = false;
                        bool createTileFront = false;
                        // These initial values only matter for tiles in no group. Inside the loop
                        // they are overwritten with whether this tile is the master of the group
                        // being checked.
                        bool mainNotBigObj = !IsMultiTileObject(GameHandler.ConvertMainType(tile.tileData.MainPlayObject));
                        bool frontNotBigObj = !IsMultiTileObject(GameHandler.ConvertMainType(tile.tileData.FrontPlayObject));

                        // Uses the same master search as the logic pass, so both passes agree on
                        // which cell owns each multi-cell object.
                        for (int k = 0; k < subTilesLists.Count; ++k)
                        {
                            PlayObjectBaseLogic.PlayObjectType type = GameHandler.ConvertMainType(tile.tileData.MainPlayObject);
                            PlayObjectBaseLogic.PlayObjectType type2 = GameHandler.ConvertMainType(tile.tileData.FrontPlayObject);

                            bool isMainBigObj = IsMultiTileObject(type);
                            bool isFrontBigObj = IsMultiTileObject(type2);

                            Tile masterTile = subTilesLists[k][0];
                            for (int z = 0; z < subTilesLists[k].Count; ++z)
                            {
                                if (tile == subTilesLists[k][z])
                                {
                                    createTileMain = isMainBigObj;
                                    createTileFront = isFrontBigObj;
                                }
                                if (subTilesLists[k][z].GetX() <= masterTile.GetX() && subTilesLists[k][z].GetY() <= masterTile.GetY())
                                {
                                    masterTile = subTilesLists[k][z];
                                }
                            }

                            mainNotBigObj = masterTile == tile && isMainBigObj;
                            frontNotBigObj = masterTile == tile && isFrontBigObj;

                            if (createTileMain || createTileFront)
                            {
                                break;
                            }
                        }

                        for (int k = 0; k < tile.ObjectsInTile.Count; ++k)
                        {
                            PlayObjectBaseLogic main = tile.ObjectsInTile[k];
                            if (IsMultiTileObject(main.MainType))
                            {
                                // Skipped when the tile belongs to a group and is the master for
                                // neither layer.
                                if ((createTileMain || createTileFront) && (!mainNotBigObj && !frontNotBigObj))
                                {
                                    continue;
                                }
                            }

                            // Repeats the UI steps of CommonCreateNewPlayObject that the logic
                            // pass skipped, placing the UI at the object's own CurrentTile.
                            PlayObjectBaseUI ui = main.CreatePlayObjectUI();
                            ui.OnCreate(main);
                            ui.Init();
                            ui.Position(GraphicHelper.GetPositionInBoardLocal(main.CurrentTile.GetX(), main.CurrentTile.GetY()));
                        }
                    }
                }
        }

        /// <summary>
        /// Divides each connected region of a sized multi-cell type into rectangular blocks, trying
        /// each listed size in order. Types missing from typesToSearch, such as LIGHT_WALL,
        /// COLOR_RINGS and the ROCKETSHIP types, pass through as one group. Each output block has
        /// its origin cell at index 0. Cells that fit no block of any listed size are left out of
        /// the result.
        /// </summary>
        private List<List<Tile>> SplitMultiTiles(List<List<Tile>> origin, List<PlayObjectBaseLogic.PlayObjectType> types)
        {
            List<PlayObjectBaseLogic.PlayObjectType> typesToSearch = new List<PlayObjectBaseLogic.PlayObjectType>
                {
                    PlayObjectBaseLogic.PlayObjectType.BOSS_CHARACTAER_A,
                    PlayObjectBaseLogic.PlayObjectType.BOSS_CHARACTAER_B,
                    PlayObjectBaseLogic.PlayObjectType.BOSS_BOTTLE_COLOR,
                    PlayObjectBaseLogic.PlayObjectType.CANS,
                    PlayObjectBaseLogic.PlayObjectType.BOWLING,
                    PlayObjectBaseLogic.PlayObjectType.WALL_A,
                    PlayObjectBaseLogic.PlayObjectType.WALL_B,
                    PlayObjectBaseLogic.PlayObjectType.WALL_C,
                    PlayObjectBaseLogic.PlayObjectType.WALL_D,
                    PlayObjectBaseLogic.PlayObjectType.WALL_E,
                    PlayObjectBaseLogic.PlayObjectType.JAR_LINE_BOXS
                };

            List<List<Tile>> outTiles = new List<List<Tile>>();

            Dictionary<PlayObjectBaseLogic.PlayObjectType, List<Vector2Int>> dict = new Dictionary<PlayObjectBaseLogic.PlayObjectType, List<Vector2Int>>();
            // Sizes are given as (width in x, height in y) in cells. Walls try 3x2 first and then
            // 2x2.
            dict.Add(PlayObjectBaseLogic.PlayObjectType.WALL_A, new List<Vector2Int> { new Vector2Int(3, 2), new Vector2Int(2, 2) });
            dict.Add(PlayObjectBaseLogic.PlayObjectType.WALL_B, new List<Vector2Int> { new Vector2Int(3, 2), new Vector2Int(2, 2) });
            dict.Add(PlayObjectBaseLogic.PlayObjectType.WALL_C, new List<Vector2Int> { new Vector2Int(3, 2), new Vector2Int(2, 2) });
            dict.Add(PlayObjectBaseLogic.PlayObjectType.WALL_D, new List<Vector2Int> { new Vector2Int(3, 2), new Vector2Int(2, 2) });
            dict.Add(PlayObjectBaseLogic.PlayObjectType.WALL_E, new List<Vector2Int> { new Vector2Int(3, 2), new Vector2Int(2, 2) });
            // The final 1x1 entry means every leftover JAR_LINE_BOXS cell becomes a block of its
            // own.
            dict.Add(PlayObjectBaseLogic.PlayObjectType.JAR_LINE_BOXS, new List<Vector2Int> { new Vector2Int(1, 3), new Vector2Int(1, 2), new Vector2Int(3, 1), new Vector2Int(2, 1), new Vector2Int(1, 1) });

            // Boss types, CANS and BOWLING split only into 2x2 blocks.
            dict.Add(PlayObjectBaseLogic.PlayObjectType.BOSS_CHARACTAER_A, new List<Vector2Int> { new Vector2Int(2, 2) });
            dict.Add(PlayObjectBaseLogic.PlayObjectType.BOSS_CHARACTAER_B, new List<Vector2Int> { new Vector2Int(2, 2) });
            dict.Add(PlayObjectBaseLogic.PlayObjectType.BOSS_BOTTLE_COLOR, new List<Vector2Int> { new Vector2Int(2, 2) });
            dict.Add(PlayObjectBaseLogic.PlayObjectType.CANS, new List<Vector2Int> { new Vector2Int(2, 2) });
            dict.Add(PlayObjectBaseLogic.PlayObjectType.BOWLING, new List<Vector2Int> { new Vector2Int(2, 2) });

            // origin and types are parallel lists built by CreateBoard.
            for (int i = 0; i < origin.Count; ++i)
            {
                List<Tile> obj = origin[i];
                PlayObjectBaseLogic.PlayObjectType type = types[i];

                if (!typesToSearch.Contains(type))
                {
                    outTiles.Add(obj);
                    continue;
                }

                // The lookup always finds an entry, because dict has a size list for every type in
                // typesToSearch.
                List<Vector2Int> sizes = dict[type];

                // Example: a WALL_A region two cells tall and five wide, starting at x 0, first
                // yields a 3x2 block with its origin at (0,0) holding six cells. That leaves x
                // 3..4, where 3x2 fits nowhere, so 2x2 takes those four cells as a second block.
                for (int widthIndex = 0; widthIndex < sizes.Count; ++widthIndex)
                {
                    Vector2Int size = sizes[widthIndex];
                    // Success is judged by missedPartsCount, not by the array contents, so
                    // leftover entries from earlier candidates are not read.
                    Tile[,] divided = new Tile[size.x, size.y];
                    for (int m = 0; m < obj.Count; ++m)
                    {
                        // Each remaining cell is tried as the block's origin. A cell at offset
                        // (dx, dy), with 0 <= dx < width and 0 <= dy < height, fills that slot.
                        Tile masterTile = obj[m];

                        divided[0, 0] = masterTile;

                        // Works on a copy, so cells leave the pool only when the whole block
                        // succeeds.
                        List<Tile> tmpObjects = new List<Tile>(obj.ToArray());
                        List<Tile> outForThisSize = new List<Tile>();

                        // Counts the slots besides the origin; a 3x2 block needs five more cells.
                        int missedPartsCount = (size.x * size.y) - 1;

                        for (int n = tmpObjects.Count - 1; n >= 0; --n)
                        {
                            // n runs over the copy's length, which equals obj's length here
                            // because the copy was just made.
                            Tile tile = obj[n];

                            int diffX = tile.GetX() - masterTile.GetX();
                            int diffY = tile.GetY() - masterTile.GetY();

                            // With both offsets non-negative, diffX + diffY < 1 matches only the
                            // origin itself, so the origin is not counted twice.
                            if (diffX + diffY < 1 || diffX >= divided.GetLength(0) || diffY >= divided.GetLength(1) || diffX < 0 || diffY < 0)
                            {
                                continue;
                            }

                            divided[diffX, diffY] = tile;
                            --missedPartsCount;

                            outForThisSize.Add(tmpObjects[n]);
                            tmpObjects.RemoveAt(n);
                        }

                        // On success the origin is appended and swapped to index 0, and the
                        // block's cells are removed from the working list. m = -1 then restarts
                        // the scan at 0 after the loop increment, because the indices have
                        // shifted.
                        if (missedPartsCount == 0)
                        {
                            outForThisSize.Add(masterTile);
                            outForThisSize[outForThisSize.Count - 1] = outForThisSize[0];
                            outForThisSize[0] = masterTile;

                            tmpObjects.Remove(masterTile);
                            // The remaining cells become the pool for the next candidates and for
                            // later sizes.
                            obj = tmpObjects;

                            m = -1;

                            outTiles.Add(outForThisSize);
                        }
                    }
                }
            }

            return outTiles;
        }

        /// <summary>
        /// Tutorial helper for levels below 5, used when the tutorial can show. It first recolors
        /// newly dropped normal cubes away from their neighbours' colors. It then tries to give one
        /// new cube a color that makes GetConnectedTiles report at least two tiles, preferring
        /// colors of incomplete normal-cube objectives. It returns true once such a recolor sticks;
        /// otherwise it returns false with the trial colors restored.
        /// </summary>
        public bool ManipulateFallingTiles(List<PlayObjectBaseLogic> newNormalCubesList)
        {
            // Returns false at once outside the tutorial levels, leaving every color untouched.
            if (GameHandler.LevelNumber >= 5 || !Common.CanShowTutorial())
            {
                return false;
            }
            List<Tile> normalCubesTiles = new List<Tile>();
            for (int i = 0; i < newNormalCubesList.Count; ++i)
            {
                Tile tile = newNormalCubesList[i].CurrentTile;
                normalCubesTiles.Add(tile);
            }
            // Moves each new cube away from the colors at (x, y-1) and (x-1, y). These changes
            // stay even when the method later returns false.
            ManipulateTileNoMatch(normalCubesTiles, new List<Tile>());

            // Keys are fresh one-tile lists compared by reference. The same tile can therefore
            // appear once per qualifying color, and in validCubes once per matching objective.
            Dictionary<List<Tile>, PlayObjectBaseLogic.PlayObjectColor> normalCubes = new Dictionary<List<Tile>, PlayObjectBaseLogic.PlayObjectColor>();
            Dictionary<List<Tile>, PlayObjectBaseLogic.PlayObjectColor> validCubes = new Dictionary<List<Tile>, PlayObjectBaseLogic.PlayObjectColor>();
            for (int i = 0; i < newNormalCubesList.Count; ++i)
            {
                PlayObjectBaseLogic cube = newNormalCubesList[i];
                Tile targetTile = cube.CurrentTile;
                Dictionary<PlayObjectBaseLogic.PlayObjectColor, int> colorDict = new Dictionary<PlayObjectBaseLogic.PlayObjectColor, int>();

                for (int j = 0; j < targetTile.Neighbors.Count; j++)
                {
                    // Only normal cubes returned by GetTouchableObject(true) are counted.
                    PlayObjectBaseLogic mainObj = targetTile.Neighbors[j].GetTouchableObject(true);
                    if (mainObj != null)
                    {
                        if (mainObj.MainType == PlayObjectBaseLogic.PlayObjectType.NORMAL_CUBE)
                        {
                            if (!colorDict.ContainsKey(mainObj.SubType))
                            {
                                colorDict.Add(mainObj.SubType, 0);
                            }
                            ++colorDict[mainObj.SubType];
                        }
                    }
                }

                foreach (PlayObjectBaseLogic.PlayObjectColor color in colorDict.Keys)
                {
                    // A color qualifies when fewer than four of the cube's neighbours are normal
                    // cubes of that color. Colors seen on no neighbour are never offered.
                    if (colorDict[color] < 4)
                    {
                        normalCubes.Add(new List<Tile>() { targetTile }, color);
                        foreach (ObjectiveCalculater objective in LevelObjectives.instance.AnalizedObjectives)
                        {
                            if (objective.IsCompleted() == false)
                            {
                                if (objective.MainType == PlayObjectBaseLogic.PlayObjectType.NORMAL_CUBE)
                                {
                                    if (objective.SubType == color)
                                    {
                                        validCubes.Add(new List<Tile>() { targetTile }, color);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // No qualifying color means there is nothing to try.
            if (normalCubes.Count == 0)
            {
                return false;
            }
            if (validCubes.Count > 0)
            {
                // Picks a random entry by counting an index down through the key order. A trial
                // color is kept only if GetConnectedTiles reports at least two tiles. Otherwise
                // the old color is restored, the entry is dropped, and another is drawn until none
                // remain.
                bool repeat = true;
                while (repeat)
                {
                    if (validCubes.Count == 0)
                    {
                        break;
                    }
                    repeat = false;
                    int randomIndex = RandomManager.GetRandom(0, validCubes.Count);
                    foreach (List<Tile> tiles in validCubes.Keys)
                    {
                        if (randomIndex == 0)
                        {
                            PlayObjectBaseLogic mainObj = tiles[0].GetMainObject();
                            PlayObjectBaseLogic.PlayObjectColor tmpSubType = mainObj.SubType;
                            mainObj.SubType = validCubes[tiles];
                            // Connectivity is tested with the trial color already set, so
                            // GetConnectedTiles sees the board as it would be after the change.
                            List<Tile> connectedTiles = GameHandler.instance.GetConnectedTiles(mainObj.CurrentTile);
                            if (connectedTiles.Count >= 2)
                            {
                                return true;
                            }
                            mainObj.SubType = tmpSubType;
                            validCubes.Remove(tiles);
                            repeat = true;
                            break;
                        }
                        --randomIndex;
                    }
                }
            }
            else
            {
                // Runs the same trial loop over all qualifying colors; it is used only when no
                // objective color qualified.
                bool repeat = true;
                while (repeat)
                {
                    if (normalCubes.Count == 0)
                    {
                        break;
                    }
                    repeat = false;
                    int randomIndex = RandomManager.GetRandom(0, normalCubes.Count);
                    foreach (List<Tile> tiles in normalCubes.Keys)
                    {
                        if (randomIndex == 0)
                        {
                            PlayObjectBaseLogic mainObj = tiles[0].GetMainObject();
                            PlayObjectBaseLogic.PlayObjectColor tmpSubType = mainObj.SubType;
                            mainObj.SubType = normalCubes[tiles];
                            List<Tile> connectedTiles = GameHandler.instance.GetConnectedTiles(mainObj.CurrentTile);
                            if (connectedTiles.Count >= 2)
                            {
                                return true;
                            }
                            mainObj.SubType = tmpSubType;
                            normalCubes.Remove(tiles);
                            repeat = true;
                            break;
                        }
                        --randomIndex;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Returns count tiles in a plus shape around the centre cell (4, 4) and sets each one's
        /// main object to color A. Index 0 is the centre, 1 to 4 are one step away and 5 to 8 two
        /// steps away, so count 3 gives (4,4), (4,3) and (4,5). An index of 9 or more matches no
        /// branch and returns the centre again.
        /// </summary>
        List<Tile> CreateMatchInCenter(int count)
        {
            List<Tile> outList = new List<Tile>();
            for (int i = 0; i < count; ++i)
            {
                // Offsets start from the centre (4, 4) on each iteration.
                int x = 4;
                int y = 4;
                if (i == 1)
                {
                    x = 4;
                    y += -1;
                }
                if (i == 2)
                {
                    x = 4;
                    y++;
                }
                if (i == 3)
                {
                    x += -1;
                    y = 4;
                }
                if (i == 4)
                {
                    x++;
                    y = 4;
                }
                if (i == 5)
                {
                    x = 4;
                    y += -2;
                }
                if (i == 6)
                {
                    x = 4;
                    y += 2;
                }
                if (i == 7)
                {
                    x += -2;
                    y = 4;
                }
                if (i == 8)
                {
                    x += 2;
                    y = 4;
                }
                Tile tile = GetTile(x, y);
                // Tiles without a main object are still returned but not recolored.
                if (tile.GetMainObject() != null)
                {
                    tile.GetMainObject().SubType = PlayObjectBaseLogic.PlayObjectColor.A;
                }
                outList.Add(tile);
            }
            return outList;
        }
        /// <summary>
        /// For each tile that is in manipulateTiles and not in ignoreTiles, recolors its normal
        /// cubes until their color differs from NON and from the main objects at (x, y-1) and (x-1,
        /// y). Neighbours at (x, y+1) and (x+1, y) are avoided only when their tiles are in
        /// ignoreTiles. Tiles are visited in x-then-y order, so the (x, y-1) and (x-1, y) cells are
        /// already settled when checked. Always returns true.
        /// </summary>
        private bool ManipulateTileNoMatch(List<Tile> manipulateTiles, List<Tile> ignoreTiles)
        {
            for (int i = 0; i < MaxBoardCells; i++)
            {
                for (int j = 0; j < MaxBoardCells; j++)
                {
                    Tile tile = BoardTiles[i][j];
                    if (ignoreTiles.Contains(tile))
                    {
                        continue;
                    }
                    if (!manipulateTiles.Contains(tile))
                    {
                        continue;
                    }
                    // Every normal cube on the tile is recolored, not only its main object.
                    for (int k = 0; k < tile.ObjectsInTile.Count; ++k)
                    {
                        PlayObjectBaseLogic main = tile.ObjectsInTile[k];
                        if (main.MainType != PlayObjectBaseLogic.PlayObjectType.NORMAL_CUBE)
                        {
                            continue;
                        }
                        PlayObjectBaseLogic objLeft = GetTile(i, j - 1) == null ? null : GetTile(i, j - 1).GetMainObject();
                        PlayObjectBaseLogic objUp = GetTile(i - 1, j) == null ? null : GetTile(i - 1, j).GetMainObject();
                        // A missing neighbour adds 0 instead of a color.
                        List<PlayObjectBaseLogic.PlayObjectColor> colorsForMatchCheck = new List<PlayObjectBaseLogic.PlayObjectColor>
                    {
                        PlayObjectBaseLogic.PlayObjectColor.NON,
                        objLeft == null ? 0 : objLeft.SubType,
                        objUp == null ? 0 : objUp.SubType
                    };
                        PlayObjectBaseLogic objRight = GetTile(i, j + 1) == null ? null : GetTile(i, j + 1).GetMainObject();
                        PlayObjectBaseLogic objDown = GetTile(i + 1, j) == null ? null : GetTile(i + 1, j).GetMainObject();

                        if (objRight != null)
                        {
                            if (ignoreTiles.Contains(objRight.CurrentTile))
                            {
                                colorsForMatchCheck.Add(objRight.SubType);
                            }
                        }
                        if (objDown != null)
                        {
                            if (ignoreTiles.Contains(objDown.CurrentTile))
                            {
                                colorsForMatchCheck.Add(objDown.SubType);
                            }
                        }
                        // Bounds the loop when every color from 1 to MaxColor is excluded. In that
                        // case it logs an error and keeps the last color tried.
                        int safety = 1000;
                        int potentialColor = (int)main.SubType;

                        // Colors cycle upward from the current one and wrap to 1 after MaxColor.
                        // Example with MaxColor 4, current color 2 and excluded colors {NON, 2,
                        // 3}: the first pass sets 2 again, the next sets 3, the next sets 4, and
                        // the loop exits.
                        while (colorsForMatchCheck.Contains(main.SubType))
                        {
                            --safety;
                            if (safety == 0)
                            {
                                Debug.LogError("SAFTEY");
                                break;
                            }
                            // A color of 0 is moved to 1 before use.
                            if (potentialColor == 0)
                            {
                                potentialColor = 1;
                            }
                            if (potentialColor > GameHandler.instance.MaxColor)
                            {
                                potentialColor = 1;
                            }
                            main.SubType = (PlayObjectBaseLogic.PlayObjectColor)potentialColor;
                            ++potentialColor;
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Chooses the color for a new object. Cube-like and booster types get one plus a value
        /// from GetBoardCreationRandom(0, MaxColor). Each colored family maps a member by its
        /// offset from the family's first member plus one, so a value two after ROCKET_CUBE_COLOR_A
        /// gives color 3. Every other type gets NON. These ranges rely on each family's members
        /// being consecutive in the enum.
        /// </summary>
        private PlayObjectBaseLogic.PlayObjectColor GetSubByMain(PlayObjectBaseLogic.PlayObjectType mainType)
        {
            PlayObjectBaseLogic.PlayObjectColor ret = PlayObjectBaseLogic.PlayObjectColor.NON;
            if (mainType == PlayObjectBaseLogic.PlayObjectType.NORMAL_CUBE ||
                mainType == PlayObjectBaseLogic.PlayObjectType.COLOR_SWITCH ||
                mainType == PlayObjectBaseLogic.PlayObjectType.MISSLE_HORIZONTAL ||
                mainType == PlayObjectBaseLogic.PlayObjectType.MISSLE_VERTICAL ||
                mainType == PlayObjectBaseLogic.PlayObjectType.BOMB ||
                mainType == PlayObjectBaseLogic.PlayObjectType.CUBE_CHANGE_COLOR)
            {
                ret = (PlayObjectBaseLogic.PlayObjectColor)(RandomManager.GetBoardCreationRandom(0, GameHandler.instance.MaxColor) + 1);
            }
            else
            {
                int mainInt = (int)mainType;
                if (mainInt >= (int)PlayObjectBaseLogic.PlayObjectType.ROCKET_CUBE_COLOR_A && mainInt <= (int)PlayObjectBaseLogic.PlayObjectType.ROCKET_CUBE_COLOR_F)
                {
                    ret = (PlayObjectBaseLogic.PlayObjectColor)(mainInt - (int)PlayObjectBaseLogic.PlayObjectType.ROCKET_CUBE_COLOR_A + 1);
                }
                else if (mainInt >= (int)PlayObjectBaseLogic.PlayObjectType.BOMB_CUBE_COLOR_A && mainInt <= (int)PlayObjectBaseLogic.PlayObjectType.BOMB_CUBE_COLOR_F)
                {
                    ret = (PlayObjectBaseLogic.PlayObjectColor)(mainInt - (int)PlayObjectBaseLogic.PlayObjectType.BOMB_CUBE_COLOR_A + 1);
                }
                else if (mainInt >= (int)PlayObjectBaseLogic.PlayObjectType.JAR_COLOR_A && mainInt <= (int)PlayObjectBaseLogic.PlayObjectType.JAR_COLOR_F)
                {
                    ret = (PlayObjectBaseLogic.PlayObjectColor)(1 + mainInt - (int)PlayObjectBaseLogic.PlayObjectType.JAR_COLOR_A);
                }
                else if (mainInt >= (int)PlayObjectBaseLogic.PlayObjectType.LEGO_COLOR_A && mainInt <= (int)PlayObjectBaseLogic.PlayObjectType.LEGO_COLOR_F)
                {
                    ret = (PlayObjectBaseLogic.PlayObjectColor)(1 + mainInt - (int)PlayObjectBaseLogic.PlayObjectType.LEGO_COLOR_A);
                }
                else if (mainInt >= (int)PlayObjectBaseLogic.PlayObjectType.TOASTER_COLOR_A && mainInt <= (int)PlayObjectBaseLogic.PlayObjectType.TOASTER_COLOR_D)
                {
                    ret = (PlayObjectBaseLogic.PlayObjectColor)(1 + mainInt - (int)PlayObjectBaseLogic.PlayObjectType.TOASTER_COLOR_A);
                }
                else if (mainInt >= (int)PlayObjectBaseLogic.PlayObjectType.CRYSTAL_BALL_A && mainInt <= (int)PlayObjectBaseLogic.PlayObjectType.CRYSTAL_BALL_E)
                {
                    ret = (PlayObjectBaseLogic.PlayObjectColor)(1 + mainInt - (int)PlayObjectBaseLogic.PlayObjectType.CRYSTAL_BALL_A);
                }
                else if (mainInt >= (int)PlayObjectBaseLogic.PlayObjectType.BALLOON_A && mainInt <= (int)PlayObjectBaseLogic.PlayObjectType.BALLOON_E)
                {
                    ret = (PlayObjectBaseLogic.PlayObjectColor)(1 + mainInt - (int)PlayObjectBaseLogic.PlayObjectType.BALLOON_A);
                }
                else if (mainInt >= (int)PlayObjectBaseLogic.PlayObjectType.COLOR_BOX_A && mainInt <= (int)PlayObjectBaseLogic.PlayObjectType.COLOR_BOX_E)
                {
                    ret = (PlayObjectBaseLogic.PlayObjectColor)(1 + mainInt - (int)PlayObjectBaseLogic.PlayObjectType.COLOR_BOX_A);
                }
                else if (mainInt >= (int)PlayObjectBaseLogic.PlayObjectType.ROCKETSHIP_A && mainInt <= (int)PlayObjectBaseLogic.PlayObjectType.ROCKETSHIP_E)
                {
                    ret = (PlayObjectBaseLogic.PlayObjectColor)(1 + mainInt - (int)PlayObjectBaseLogic.PlayObjectType.ROCKETSHIP_A);
                }
                else if (mainInt >= (int)PlayObjectBaseLogic.PlayObjectType.WALL_A && mainInt <= (int)PlayObjectBaseLogic.PlayObjectType.WALL_E)
                {
                    ret = (PlayObjectBaseLogic.PlayObjectColor)(1 + mainInt - (int)PlayObjectBaseLogic.PlayObjectType.WALL_A);
                }
            }
            return ret;
        }

        /// <summary>
        /// Creates one play object through CreatePlayObject, binds it to the tile with its type and
        /// color, optionally builds and places its UI, and fires OnCreate unless disableEvents is
        /// set. customID goes both to the factory, where walls use it, and onto the object. When
        /// the factory returns null for an unlisted type, the method returns null and does nothing
        /// else.
        /// </summary>
        public PlayObjectBaseLogic CommonCreateNewPlayObject(Tile tile, PlayObjectBaseLogic.PlayObjectType mainType, PlayObjectBaseLogic.PlayObjectColor subType, bool disableEvents = false, bool createUI = true, int customID = 0, bool createdFromSaveState = false)
        {

            PlayObjectBaseLogic retMain = CreatePlayObject<PlayObjectBaseLogic>(mainType, customID);

            if (retMain != null)
            {
                retMain.customID = customID;
                retMain.createdFromSaveState = createdFromSaveState;
                retMain.SetTile(tile);
                retMain.SetTypes(mainType, subType);
                // Logic-only runs never build UI, whatever createUI says.
                if (GameHandler.instance.OnlyLogic == false)
                {
                    if (createUI)
                    {
                        PlayObjectBaseUI ui = retMain.CreatePlayObjectUI();
                        ui.OnCreate(retMain);
                        ui.Init();
                        // UI for an object created without a tile keeps its default position.
                        if (tile != null)
                        {
                            ui.Position(GraphicHelper.GetPositionInBoardLocal(tile.GetX(), tile.GetY()));
                        }
                    }
                }
            }
            // OnCreate runs after SetTile and SetTypes, so the object already has its cell, type
            // and color.
            if (disableEvents == false && retMain != null)
            {
                retMain.OnCreate();
            }
            return retMain;
        }
        /// <summary>
        /// Linear search for the record with matching X and Y; if there are duplicates, the first
        /// match wins. A cell with no record gets a new record with only its coordinates set and
        /// Exist true, so such cells count as playable.
        /// </summary>
        private TileData GetTileData(int x, int y)
        {
            for (int i = 0; i < TileDatas.Count; i++)
                if (TileDatas[i].X == x && TileDatas[i].Y == y)
                    return TileDatas[i];
            return new TileData() { X = x, Y = y, Exist = true };
        }
        /// <summary>
        /// Local width of one cell: the rect's width split into MaxBoardCells columns.
        /// </summary>
        public float GetTileSize()
        {
            return BoardParent.sizeDelta.x / MaxBoardCells;
        }

        /// <summary>
        /// World width of one cell from the rect's world corners. Corners 0 and 2 are opposite
        /// corners in Unity's order, so their x difference is the rect's world width when it is not
        /// rotated.
        /// </summary>
        public float GetWorldTileSize()
        {
            Vector3[] corners = new Vector3[4];
            BoardParent.GetWorldCorners(corners);
            return (corners[2].x - corners[0].x) / MaxBoardCells; // (bottom-right.x - bottom-left.x) / count
        }

        /// <summary>
        /// Static lookup through instance. Out-of-range indices give null, and with ignoreDisable
        /// true a tile that does not exist also gives null; without it such tiles are returned.
        /// </summary>
        public static Tile GetTile(int x, int y, bool ignoreDisable = false)
        {
            if (x < 0 || x >= MaxBoardCells || y < 0 || y >= MaxBoardCells)
                return null;
            if (ignoreDisable && instance.BoardTiles[x][y].IsExist() == false)
            {
                return null;
            }
            return instance.BoardTiles[x][y];
        }

        /// <summary>
        /// Returns every tile in columns x - offset to x + offset, skipping indices outside
        /// BoardTiles. Example: x 0 with offset 1 covers columns 0 and 1, which is 18 tiles on a
        /// full board. Tiles that do not exist are included.
        /// </summary>
        public List<Tile> GetRowX(int x, int offset = 0)
        {
            List<Tile> outTiles = new List<Tile>();
            for (int i = -offset; i <= offset; ++i)
            {
                if (BoardTiles.Count <= x + i)
                {
                    continue;
                }
                if (0 > x + i)
                {
                    continue;
                }
                for (int j = 0; j < BoardTiles[x + i].Count; ++j)
                {
                    outTiles.Add(BoardTiles[x + i][j]);
                }
            }
            return outTiles;
        }

        /// <summary>
        /// Returns rows y - offset to y + offset across all columns, ordered column by column. The
        /// row bound comes from the first column's length, which CreateBoard makes equal for every
        /// column.
        /// </summary>
        public List<Tile> GetRowY(int y, int offset = 0)
        {
            List<Tile> outTiles = new List<Tile>();
            for (int i = 0; i < BoardTiles.Count; ++i)
            {
                for (int j = -offset; j <= offset; ++j)
                {
                    if (BoardTiles[0].Count <= y + j)
                    {
                        continue;
                    }
                    if (0 > y + j)
                    {
                        continue;
                    }
                    outTiles.Add(BoardTiles[i][y + j]);
                }
            }
            return outTiles;
        }

        /// <summary>
        /// Returns the square of side 2 * distance + 1 around center, including center itself and
        /// clipped at the edges. Distance 1 gives 9 tiles in the middle of the board and 4 at a
        /// corner.
        /// </summary>
        public List<Tile> GetAroundTiles(Tile center, int distance = 1)
        {
            List<Tile> outTiles = new List<Tile>();
            for (int x = -distance; x <= distance; ++x)
            {
                for (int y = -distance; y <= distance; ++y)
                {
                    int posX = center.GetX() + x;
                    int posY = center.GetY() + y;
                    Tile aroundTile = GetTile(posX, posY);
                    if (aroundTile != null)
                    {
                        outTiles.Add(aroundTile);
                    }
                }
            }
            return outTiles;
        }

        /// <summary>
        /// Collects tiles whose main object is a cube-like or booster type of the given color, plus
        /// tiles whose object was flagged for color destruction by this hitter. A null hitter
        /// matches no flag, and wall tiles are skipped.
        /// </summary>
        public List<Tile> GetTilesOfColor(PlayObjectBaseLogic.PlayObjectColor color, PlayObjectBaseLogic hitter = null)
        {
            List<Tile> tiles = new List<Tile>();
            for (int i = 0; i < BoardTiles.Count; ++i)
            {
                for (int j = 0; j < BoardTiles[i].Count; ++j)
                {
                    PlayObjectBaseLogic obj = BoardTiles[i][j].GetMainObject();
                    if (obj == null || BoardTiles[i][j].IsWall())
                        continue;

                    bool isCube = (obj.MainType == PlayObjectBaseLogic.PlayObjectType.NORMAL_CUBE ||
                        obj.MainType == PlayObjectBaseLogic.PlayObjectType.CUBE_CHANGE_COLOR ||
                        obj.MainType == PlayObjectBaseLogic.PlayObjectType.MISSLE_HORIZONTAL ||
                        obj.MainType == PlayObjectBaseLogic.PlayObjectType.MISSLE_VERTICAL ||
                        obj.MainType == PlayObjectBaseLogic.PlayObjectType.BOMB ||
                        obj.MainType == PlayObjectBaseLogic.PlayObjectType.COLOR_SWITCH);
                    if ((isCube && obj.SubType == color) || (obj.flagForColorDestroy == hitter && obj.flagForColorDestroy != null))
                    {
                        tiles.Add(BoardTiles[i][j]);
                    }
                }
            }
            return tiles;
        }

        /// <summary>
        /// Collects tiles whose main object is a NORMAL_CUBE. Unlike GetTilesOfColor and
        /// GetAllTiles, there is no wall check here.
        /// </summary>
        public List<Tile> GetTilesAllColors(bool onlyNormalCubes = true)
        {
            List<Tile> tiles = new List<Tile>();
            for (int i = 0; i < BoardTiles.Count; ++i)
            {
                for (int j = 0; j < BoardTiles[i].Count; ++j)
                {
                    PlayObjectBaseLogic obj = BoardTiles[i][j].GetMainObject();
                    if (obj == null)
                        continue;

                    bool isCube = (obj.MainType == PlayObjectBaseLogic.PlayObjectType.NORMAL_CUBE);
                    if (isCube)
                        tiles.Add(BoardTiles[i][j]);
                }
            }
            return tiles;
        }

        /// <summary>
        /// Every tile that holds a main object, except walls.
        /// </summary>
        public List<Tile> GetAllTiles()
        {
            List<Tile> tiles = new List<Tile>();
            for (int i = 0; i < BoardTiles.Count; ++i)
            {
                for (int j = 0; j < BoardTiles[i].Count; ++j)
                {
                    PlayObjectBaseLogic obj = BoardTiles[i][j].GetMainObject();
                    if (obj == null || BoardTiles[i][j].IsWall())
                        continue;
                    tiles.Add(BoardTiles[i][j]);
                }
            }
            return tiles;
        }

        /// <summary>
        /// Tiles whose main object reports itself as a boost.
        /// </summary>
        public List<Tile> GetTilesAllBoosts()
        {
            List<Tile> tiles = new List<Tile>();
            for (int i = 0; i < BoardTiles.Count; ++i)
            {
                for (int j = 0; j < BoardTiles[i].Count; ++j)
                {
                    PlayObjectBaseLogic obj = BoardTiles[i][j].GetMainObject();
                    if (obj == null)
                    {
                        continue;
                    }
                    if (obj.GetIsBoost() == true)
                    {
                        tiles.Add(BoardTiles[i][j]);
                    }
                }
            }
            return tiles;
        }

        /// <summary>
        /// Tiles whose main object's MainType equals type exactly. For overridden types, pass the
        /// type as created, not as written in the layout.
        /// </summary>
        public List<Tile> GetTilesOfMainType(PlayObjectBaseLogic.PlayObjectType type)
        {
            List<Tile> tiles = new List<Tile>();
            for (int i = 0; i < BoardTiles.Count; ++i)
            {
                for (int j = 0; j < BoardTiles[i].Count; ++j)
                {
                    PlayObjectBaseLogic obj = BoardTiles[i][j].GetMainObject();
                    if (obj == null)
                    {
                        continue;
                    }
                    if (obj.MainType == type)
                    {
                        tiles.Add(BoardTiles[i][j]);
                    }
                }
            }
            return tiles;
        }

        /// <summary>
        /// Maps a type value to a new logic object, cast through object to T. Several family
        /// members share one class and differ only by the color set later through SetTypes.
        /// Unlisted types return default(T), which is null for a class.
        /// </summary>
        public static T CreatePlayObject<T>(PlayObjectBaseLogic.PlayObjectType typeId, int customID)
        {
            switch (typeId)
            {
                case PlayObjectBaseLogic.PlayObjectType.NORMAL_CUBE:
                    {
                        return (T)(object)new NormalCubeLogic();
                    }
                case PlayObjectBaseLogic.PlayObjectType.MISSLE_HORIZONTAL:
                case PlayObjectBaseLogic.PlayObjectType.MISSLE_VERTICAL:
                    {
                        return (T)(object)new MissleLogic();
                    }
                case PlayObjectBaseLogic.PlayObjectType.COLOR_SWITCH:
                    {
                        return (T)(object)new ColorSwitchLogic();
                    }
                case PlayObjectBaseLogic.PlayObjectType.BOMB:
                    {
                        return (T)(object)new BombLogic();
                    }
                case PlayObjectBaseLogic.PlayObjectType.COLOR_DESTROY:
                    {
                        return (T)(object)new ColorDestroyLogic();
                    }
                case PlayObjectBaseLogic.PlayObjectType.BUBBLE:
                    {
                        return (T)(object)new BubbleLogic();
                    }
                case PlayObjectBaseLogic.PlayObjectType.BOX:
                    {
                        return (T)(object)new BoxLogic();
                    }
                case PlayObjectBaseLogic.PlayObjectType.FRONT_ICE:
                    {
                        return (T)(object)new FrontIceLogic();
                    }
                case PlayObjectBaseLogic.PlayObjectType.JAIL:
                    {
                        return (T)(object)new JailLogic();
                    }
                case PlayObjectBaseLogic.PlayObjectType.LEGO_WHITE:
                    {
                        return (T)(object)new LegoWhiteLogic();
                    }
                case PlayObjectBaseLogic.PlayObjectType.LEGO_COLOR_A:
                case PlayObjectBaseLogic.PlayObjectType.LEGO_COLOR_B:
                case PlayObjectBaseLogic.PlayObjectType.LEGO_COLOR_C:
                case PlayObjectBaseLogic.PlayObjectType.LEGO_COLOR_D:
                case PlayObjectBaseLogic.PlayObjectType.LEGO_COLOR_E:
                case PlayObjectBaseLogic.PlayObjectType.LEGO_COLOR_F:
                    {
                        return (T)(object)new LegoColorLogic();
                    }
                case PlayObjectBaseLogic.PlayObjectType.SPREADING:
                    {
                        return (T)(object)new SpreadingLogic();
                    }
                case PlayObjectBaseLogic.PlayObjectType.TOY:
                    {
                        return (T)(object)new ToyLogic();
                    }
                case PlayObjectBaseLogic.PlayObjectType.CUBE_CHANGE_COLOR:
                    {
                        return (T)(object)new ChangeColorCubeLogic();
                    }
                case PlayObjectBaseLogic.PlayObjectType.JAR_ALL_COLOR:
                    {
                        return (T)(object)new JarAllColorLogic();
                    }
                case PlayObjectBaseLogic.PlayObjectType.JAR_COLOR_A:
                case PlayObjectBaseLogic.PlayObjectType.JAR_COLOR_B:
                case PlayObjectBaseLogic.PlayObjectType.JAR_COLOR_C:
                case PlayObjectBaseLogic.PlayObjectType.JAR_COLOR_D:
                case PlayObjectBaseLogic.PlayObjectType.JAR_COLOR_E:
                case PlayObjectBaseLogic.PlayObjectType.JAR_COLOR_F:
                    {
                        return (T)(object)new JarColorLogic();
                    }
                case PlayObjectBaseLogic.PlayObjectType.ROCKET_CUBE_COLOR_A:
                case PlayObjectBaseLogic.PlayObjectType.ROCKET_CUBE_COLOR_B:
                case PlayObjectBaseLogic.PlayObjectType.ROCKET_CUBE_COLOR_C:
                case PlayObjectBaseLogic.PlayObjectType.ROCKET_CUBE_COLOR_D:
                case PlayObjectBaseLogic.PlayObjectType.ROCKET_CUBE_COLOR_E:
                case PlayObjectBaseLogic.PlayObjectType.ROCKET_CUBE_COLOR_F:
                    {
                        return (T)(object)new CubeMissleLogic();
                    }
                case PlayObjectBaseLogic.PlayObjectType.BOMB_CUBE_COLOR_A:
                case PlayObjectBaseLogic.PlayObjectType.BOMB_CUBE_COLOR_B:
                case PlayObjectBaseLogic.PlayObjectType.BOMB_CUBE_COLOR_C:
                case PlayObjectBaseLogic.PlayObjectType.BOMB_CUBE_COLOR_D:
                case PlayObjectBaseLogic.PlayObjectType.BOMB_CUBE_COLOR_E:
                case PlayObjectBaseLogic.PlayObjectType.BOMB_CUBE_COLOR_F:
                    {
                        return (T)(object)new CubeBombLogic();
                    }
                case PlayObjectBaseLogic.PlayObjectType.BOSS_BOTTLE_COLOR:
                    {
                        return (T)(object)new BossBottlesColorLogic();
                    }
                case PlayObjectBaseLogic.PlayObjectType.CANS:
                    {
                        return (T)(object)new BossCansLogic();
                    }
                case PlayObjectBaseLogic.PlayObjectType.BOWLING:
                    {
                        return (T)(object)new BossBowlingLogic();
                    }
                case PlayObjectBaseLogic.PlayObjectType.BOSS_CHARACTAER_A:
                    {
                        return (T)(object)new BossCharacterALogic();
                    }
                case PlayObjectBaseLogic.PlayObjectType.BUBBLE_MACHINE:
                    {
                        return (T)(object)new BubblesMachineLogic();
                    }
                case PlayObjectBaseLogic.PlayObjectType.ICE_MACHINE:
                    {
                        return (T)(object)new IceMachineLogic();
                    }
                case PlayObjectBaseLogic.PlayObjectType.DIAMOND_VALUT:
                    {
                        return (T)(object)new DiamondVaultLogic();
                    }
                case PlayObjectBaseLogic.PlayObjectType.BIRD_CLOCK_HOUSE:
                    {
                        return (T)(object)new BirdClockHouseLogic();
                    }
                case PlayObjectBaseLogic.PlayObjectType.SOAP_A:
                    {
                        return (T)(object)new SoapALogic();
                    }
                case PlayObjectBaseLogic.PlayObjectType.SOAP_B:
                    {
                        return (T)(object)new SoapBLogic();
                    }
                case PlayObjectBaseLogic.PlayObjectType.TOASTER_ALL_COLORS:
                    {
                        return (T)(object)new ToasterAllColorsLogic();
                    }
                case PlayObjectBaseLogic.PlayObjectType.TOASTER_COLOR_A:
                case PlayObjectBaseLogic.PlayObjectType.TOASTER_COLOR_B:
                case PlayObjectBaseLogic.PlayObjectType.TOASTER_COLOR_C:
                case PlayObjectBaseLogic.PlayObjectType.TOASTER_COLOR_D:
                    {
                        return (T)(object)new ToasterColorLogic();
                    }
                case PlayObjectBaseLogic.PlayObjectType.RABIT_HAT:
                    {
                        return (T)(object)new RabitHatLogic();
                    }
                case PlayObjectBaseLogic.PlayObjectType.BOOST_CRATE:
                    {
                        return (T)(object)new BoostCrateLogic();
                    }
                case PlayObjectBaseLogic.PlayObjectType.PENGUINE_ICE:
                    {
                        return (T)(object)new PenguineIceLogic();
                    }
                case PlayObjectBaseLogic.PlayObjectType.MOVING_PIG:
                    {
                        return (T)(object)new MovingPigLogic();
                    }
                case PlayObjectBaseLogic.PlayObjectType.TOY_MACHINE:
                    {
                        return (T)(object)new ToyMachineLogic();
                    }
                case PlayObjectBaseLogic.PlayObjectType.CHICK_EGG:
                    {
                        return (T)(object)new ChickEggLogic();
                    }
                case PlayObjectBaseLogic.PlayObjectType.CRYSTAL_BALL_A:
                case PlayObjectBaseLogic.PlayObjectType.CRYSTAL_BALL_B:
                case PlayObjectBaseLogic.PlayObjectType.CRYSTAL_BALL_C:
                case PlayObjectBaseLogic.PlayObjectType.CRYSTAL_BALL_D:
                case PlayObjectBaseLogic.PlayObjectType.CRYSTAL_BALL_E:
                    {
                        return (T)(object)new CrystalBallLogic();
                    }
                case PlayObjectBaseLogic.PlayObjectType.MONEY_VAULT:
                    {
                        return (T)(object)new MoneyVaultLogic();
                    }
                case PlayObjectBaseLogic.PlayObjectType.BALL:
                    {
                        return (T)(object)new BallLogic();
                    }
                case PlayObjectBaseLogic.PlayObjectType.BALL_MACHINE:
                    {
                        return (T)(object)new BallMachineLogic();
                    }
                case PlayObjectBaseLogic.PlayObjectType.DUCK:
                    {
                        return (T)(object)new DuckLogic();
                    }
                case PlayObjectBaseLogic.PlayObjectType.CHOCOLATE_EGG:
                    {
                        return (T)(object)new ChocolateEggLogic();
                    }
                case PlayObjectBaseLogic.PlayObjectType.CHOCOLATE_EGG_MACHINE:
                    {
                        return (T)(object)new ChocolateEggMachineLogic();
                    }
                case PlayObjectBaseLogic.PlayObjectType.BOMB_CRATE:
                    {
                        return (T)(object)new BombCrateLogic();
                    }
                case PlayObjectBaseLogic.PlayObjectType.SHAVSHEVET:
                    {
                        return (T)(object)new ShavshevetLogic();
                    }
                case PlayObjectBaseLogic.PlayObjectType.HELICOPTER:
                    {
                        return (T)(object)new HelicopterLogic();
                    }
                case PlayObjectBaseLogic.PlayObjectType.SPACESHIP:
                    {
                        return (T)(object)new SpaceshipLogic();
                    }
                case PlayObjectBaseLogic.PlayObjectType.BOSS_CHARACTAER_B:
                    {
                        return (T)(object)new BossCharacterBLogic();
                    }
                case PlayObjectBaseLogic.PlayObjectType.COLOR_BOTTLE:
                    {
                        return (T)(object)new ColorBottleLogic();
                    }
                case PlayObjectBaseLogic.PlayObjectType.PINK_CANDY:
                    {
                        return (T)(object)new PinkCandyLogic();
                    }
                case PlayObjectBaseLogic.PlayObjectType.CLAM:
                    {
                        return (T)(object)new ClamLogic();
                    }
                case PlayObjectBaseLogic.PlayObjectType.ORANGE_JAR:
                    {
                        return (T)(object)new OrangeJarLogic();
                    }
                case PlayObjectBaseLogic.PlayObjectType.BALLOON_MACHINE:
                    {
                        return (T)(object)new BallonsMachineLogic();
                    }
                case PlayObjectBaseLogic.PlayObjectType.BALLOON_A:
                case PlayObjectBaseLogic.PlayObjectType.BALLOON_B:
                case PlayObjectBaseLogic.PlayObjectType.BALLOON_C:
                case PlayObjectBaseLogic.PlayObjectType.BALLOON_D:
                case PlayObjectBaseLogic.PlayObjectType.BALLOON_E:
                    {
                        return (T)(object)new BallonsLogic();
                    }
                case PlayObjectBaseLogic.PlayObjectType.KIWI:
                    {
                        return (T)(object)new KiwiLogic();
                    }
                case PlayObjectBaseLogic.PlayObjectType.MOLE:
                    {
                        return (T)(object)new MoleLogic();
                    }
                case PlayObjectBaseLogic.PlayObjectType.COLOR_BOX_A:
                case PlayObjectBaseLogic.PlayObjectType.COLOR_BOX_B:
                case PlayObjectBaseLogic.PlayObjectType.COLOR_BOX_C:
                case PlayObjectBaseLogic.PlayObjectType.COLOR_BOX_D:
                case PlayObjectBaseLogic.PlayObjectType.COLOR_BOX_E:
                    {
                        return (T)(object)new ColorBoxLogic();
                    }
                case PlayObjectBaseLogic.PlayObjectType.BIRD_HEART_HOUSE:
                    {
                        return (T)(object)new BirdHeartHouseLogic();
                    }
                case PlayObjectBaseLogic.PlayObjectType.JELLY:
                    {
                        return (T)(object)new JellyLogic();
                    }
                case PlayObjectBaseLogic.PlayObjectType.LIGHTBULB:
                    {
                        return (T)(object)new LightbulbLogic();
                    }
                case PlayObjectBaseLogic.PlayObjectType.ROCKETSHIP_A:
                case PlayObjectBaseLogic.PlayObjectType.ROCKETSHIP_B:
                case PlayObjectBaseLogic.PlayObjectType.ROCKETSHIP_C:
                case PlayObjectBaseLogic.PlayObjectType.ROCKETSHIP_D:
                case PlayObjectBaseLogic.PlayObjectType.ROCKETSHIP_E:
                    {
                        return (T)(object)new RocketshipLogic();
                    }
                case PlayObjectBaseLogic.PlayObjectType.COLOR_RINGS:
                    {
                        return (T)(object)new BossRingsLogic();
                    }
                case PlayObjectBaseLogic.PlayObjectType.SQUIDE:
                    {
                        return (T)(object)new SquideLogic();
                    }
                case PlayObjectBaseLogic.PlayObjectType.CHAINS:
                    {
                        return (T)(object)new ChainsLogic();
                    }
                case PlayObjectBaseLogic.PlayObjectType.WALL_A:
                case PlayObjectBaseLogic.PlayObjectType.WALL_B:
                case PlayObjectBaseLogic.PlayObjectType.WALL_C:
                case PlayObjectBaseLogic.PlayObjectType.WALL_D:
                case PlayObjectBaseLogic.PlayObjectType.WALL_E:
                    {
                        // customID here is the group cell count from CreateBoard, so a 2x2 wall
                        // block of 4 gets Wall2Logic and a 3x2 block of 6 gets Wall3Logic.
                        if (customID == 4)
                            return (T)(object)new Wall2Logic();
                        else
                            return (T)(object)new Wall3Logic();
                    }
                case PlayObjectBaseLogic.PlayObjectType.JAR_LINE_BOXS:
                    {
                        return (T)(object)new JarLineBoxesLogic();
                    }
                case PlayObjectBaseLogic.PlayObjectType.LIGHT_WALL:
                    {
                        return (T)(object)new LightWallLogic();
                    }
                case PlayObjectBaseLogic.PlayObjectType.RAILS:
                    {
                        return (T)(object)new RailsLogic();
                    }
            }
            return default(T);
        }
        /// <summary>
        /// Types that cover several cells. CreateBoard groups adjacent cells of these types and
        /// creates the object only on a master cell, and SplitMultiTiles cuts some of them into
        /// fixed blocks.
        /// </summary>
        public static bool IsMultiTileObject(PlayObjectBaseLogic.PlayObjectType type)
        {
            return (type == PlayObjectBaseLogic.PlayObjectType.BOSS_BOTTLE_COLOR ||
                type == PlayObjectBaseLogic.PlayObjectType.BOSS_CHARACTAER_A ||
                type == PlayObjectBaseLogic.PlayObjectType.BOSS_CHARACTAER_B ||
                type == PlayObjectBaseLogic.PlayObjectType.BOWLING ||
                type == PlayObjectBaseLogic.PlayObjectType.CANS ||
                type == PlayObjectBaseLogic.PlayObjectType.JAR_LINE_BOXS ||
                type == PlayObjectBaseLogic.PlayObjectType.LIGHT_WALL ||
                type == PlayObjectBaseLogic.PlayObjectType.WALL_A ||
                type == PlayObjectBaseLogic.PlayObjectType.WALL_B ||
                type == PlayObjectBaseLogic.PlayObjectType.WALL_C ||
                type == PlayObjectBaseLogic.PlayObjectType.WALL_D ||
                type == PlayObjectBaseLogic.PlayObjectType.WALL_E ||
                type == PlayObjectBaseLogic.PlayObjectType.COLOR_RINGS ||
                type == PlayObjectBaseLogic.PlayObjectType.ROCKETSHIP_A ||
                type == PlayObjectBaseLogic.PlayObjectType.ROCKETSHIP_B ||
                type == PlayObjectBaseLogic.PlayObjectType.ROCKETSHIP_C ||
                type == PlayObjectBaseLogic.PlayObjectType.ROCKETSHIP_D ||
                type == PlayObjectBaseLogic.PlayObjectType.ROCKETSHIP_E);
        }
        /// <summary>
        /// Depth-first flood fill that adds every 4-connected cell whose main or front value
        /// converts to type. The Contains check stops revisits, so each cell is added once and the
        /// recursion depth stays within the 81 cells.
        /// </summary>
        public void SearchRecursiveMultiTile(PlayObjectBaseLogic.PlayObjectType type, int x, int y, List<Tile> tileList)
        {
            Tile tile = GetTile(x, y);
            if (tile == null)
            {
                return;
            }
            TileData tileData = tile.tileData;
            PlayObjectBaseLogic.PlayObjectType mainType = GameHandler.ConvertMainType(tileData.MainPlayObject);
            PlayObjectBaseLogic.PlayObjectType frontType = GameHandler.ConvertMainType(tileData.FrontPlayObject);
            if (mainType != type && frontType != type)
            {
                return;
            }
            if (tileList.Contains(tile))
            {
                return;
            }
            tileList.Add(tile);

            SearchRecursiveMultiTile(type, x + 1, y, tileList);
            SearchRecursiveMultiTile(type, x - 1, y, tileList);
            SearchRecursiveMultiTile(type, x, y + 1, tileList);
            SearchRecursiveMultiTile(type, x, y - 1, tileList);

            return;
        }

        /// <summary>
        /// BOSS_BOTTLE_COLOR, CANS and BOWLING are replaced by one chosen from the level number
        /// modulo 3: 0 gives BOSS_BOTTLE_COLOR, 1 gives CANS and 2 gives BOWLING, so level 7 gives
        /// CANS. BIRD_CLOCK_HOUSE becomes DUCK, and every other type is returned unchanged.
        /// </summary>
        public static PlayObjectBaseLogic.PlayObjectType GetOverrideType(PlayObjectBaseLogic.PlayObjectType mainType)
        {
            if (mainType == PlayObjectBaseLogic.PlayObjectType.BOSS_BOTTLE_COLOR ||
                mainType == PlayObjectBaseLogic.PlayObjectType.CANS ||
                mainType == PlayObjectBaseLogic.PlayObjectType.BOWLING)
            {
                int level = GameHandler.LevelNumber;

                if (level % 3 == 0)
                    return PlayObjectBaseLogic.PlayObjectType.BOSS_BOTTLE_COLOR;
                else if (level % 3 == 1)
                    return PlayObjectBaseLogic.PlayObjectType.CANS;
                else
                    return PlayObjectBaseLogic.PlayObjectType.BOWLING;
            }

            if (mainType == PlayObjectBaseLogic.PlayObjectType.BIRD_CLOCK_HOUSE)
                return PlayObjectBaseLogic.PlayObjectType.DUCK;

            return mainType;
        }
    }
}
