/*
 * Turns board tiles into match results: straight lines and crossed shapes of one color, pairs of
 * swapped boosts, and the area that a single activated object reaches. GetShapesMatchResults runs
 * the shape finders from the largest shape to the smallest, each through SearchMatchMethod, which
 * repeats one finder until it finds nothing more. FindMatchInTiles removes every tile it uses from
 * the shared search list, so a tile joins only one shape and larger shapes claim tiles first.
 * GetBoostsMatchResults and GetTileMatchResult both rely on GeTilesToHitByType for the tiles a
 * boost reaches, using the Board and GameHandler singletons. Each MatchResult carries a starter
 * tile, its member tiles and what is to happen to them.
 */
using System;
using System.Collections.Generic;
using MatchThreeTwo;
using UnityEngine;

namespace MatchThreeTwo
{
    /// <summary>
    /// Holds one match: the tile it starts from, the other tiles it takes in, the shape found, and
    /// the action, type and color requested for those tiles. A value of NON in changeMain or
    /// changeSub leaves that part unset.
    /// </summary>
    public class MatchResult
    {
        /// <summary>
        /// Set only by the shape finders in MatchLogic; boost pairs, one-tile switch boosts and
        /// single-tile activations keep None.
        /// </summary>
        public enum EMatchType
        {
            None,
            Three,
            Four,
            FiveNotLine,
            Five,
            Seven
        }

        /// <summary>
        /// GetMatchFour, GetMatchFive, GetMatchFiveNotLine and GetMatchSeven pick
        /// ChangeOnlyStarter, and the color-switch cases pick Change. A single color-destroy paired
        /// with another boost picks ChangeAndDestroy, and every other case keeps the Destroy
        /// default.
        /// </summary>
        public enum EActionType
        {
            Destroy,
            Change,
            ChangeOnlyStarter,
            ChangeAndDestroy
        }

        /// <summary>
        /// The defaults describe a plain destroy with no type or color change that may hit
        /// neighbours. members stays null here, and each producer in MatchLogic assigns it before
        /// returning the result.
        /// </summary>
        public MatchResult()
        {
            matchType = EMatchType.None;
            changeSub = PlayObjectBaseLogic.PlayObjectColor.NON;
            changeMain = PlayObjectBaseLogic.PlayObjectType.NON;
            actionType = EActionType.Destroy;
            canHitNeighbors = true;
        }

        public EMatchType matchType;
        public Tile starter;
        public List<Tile> members;
        public EActionType actionType;
        public PlayObjectBaseLogic.PlayObjectColor changeSub;
        public PlayObjectBaseLogic.PlayObjectType changeMain;
        /// <summary>
        /// Cleared only by GeTilesToHitByType, and only for the two missile types.
        /// </summary>
        public bool canHitNeighbors;

        /// <summary>
        /// Reads members.Count, so members must already be assigned.
        /// </summary>
        public override string ToString()
        {
            return "type : " + matchType + " act " + actionType + " members " + members.Count + " main " + changeMain +
                   " sub " + changeSub;
        }
    }

    /// <summary>
    /// Every shown member is static. The finders keep their working state in the lists passed to
    /// them and in each tile's own RecursiveSearchCounter.
    /// </summary>
    public class MatchLogic : MonoBehaviour
    {
        /// <summary>
        /// This field is shared by all callers. FindNearTilesByColor does not read it; it compares
        /// each tile's stamp with its searchCounter argument instead.
        /// </summary>
        public static int RecursiveSearchCounter = 0;

        /// <summary>
        /// Flood fill from search through Neighbors. It collects every connected tile whose object
        /// has the same SubType as the object on source and whose type passes TypesMatch. source
        /// must hold a main object. The caller must pass a searchCounter value that no tile holds
        /// yet, otherwise tiles stamped by an earlier search are skipped.
        /// </summary>
        public static void FindNearTilesByColor(Tile source, Tile search, List<Tile> list, int searchCounter, bool ignoreCreationAndMove)
        {
            if (search.RecursiveSearchCounter == searchCounter) return;

            // The stamp is set before any check, so a tile that fails is not examined again from
            // another neighbour in the same search.
            search.RecursiveSearchCounter = searchCounter;

            PlayObjectBaseLogic mainObject = search.GetMainObject();
            if (mainObject == null) return;
            // Empty tiles, and objects that take part neither in shape matches nor as one-tile
            // switch boosts, end the fill here.
            if (!(mainObject.CanBeUsedForShapesMatch() || mainObject.GetIsOneTileSwitchBoost())) return;
            if (mainObject.SubType != source.GetMainObject().SubType ||
                TypesMatch(mainObject.MainType, source.GetMainObject().MainType, ignoreCreationAndMove) == false)
                return;

            list.Add(search);

            // Recursion depth grows with the size of the connected area. A neighbour that is
            // already stamped returns at once.
            for (int i = 0; i < search.Neighbors.Count; i++)
            {
                FindNearTilesByColor(source, search.Neighbors[i], list, searchCounter, ignoreCreationAndMove);
            }
        }

        /// <summary>
        /// Returns true only when both types are among the six listed. For example, BOMB with
        /// NORMAL_CUBE gives true, while COLOR_DESTROY on either side gives false.
        /// </summary>
        static bool TypesMatch(PlayObjectBaseLogic.PlayObjectType a, PlayObjectBaseLogic.PlayObjectType b, bool ignoreCreationAndMove)
        {
            if (a == PlayObjectBaseLogic.PlayObjectType.NORMAL_CUBE ||
                a == PlayObjectBaseLogic.PlayObjectType.MISSLE_HORIZONTAL ||
                a == PlayObjectBaseLogic.PlayObjectType.MISSLE_VERTICAL ||
                a == PlayObjectBaseLogic.PlayObjectType.BOMB ||
                a == PlayObjectBaseLogic.PlayObjectType.COLOR_SWITCH ||
                a == PlayObjectBaseLogic.PlayObjectType.CUBE_CHANGE_COLOR)
            {
                if (b == PlayObjectBaseLogic.PlayObjectType.NORMAL_CUBE ||
                    b == PlayObjectBaseLogic.PlayObjectType.MISSLE_HORIZONTAL ||
                    b == PlayObjectBaseLogic.PlayObjectType.MISSLE_VERTICAL ||
                    b == PlayObjectBaseLogic.PlayObjectType.BOMB ||
                    b == PlayObjectBaseLogic.PlayObjectType.COLOR_SWITCH ||
                    b == PlayObjectBaseLogic.PlayObjectType.CUBE_CHANGE_COLOR)
                {
                    
                    return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// Handles a swap of two boosts. It returns one result when tiles holds exactly two tiles
        /// whose objects are both boosts; otherwise it returns an empty list and leaves tiles
        /// untouched. The pair is classified by counting missiles, bombs, color-destroy and
        /// color-switch objects. Branches are tried in the order destroy, switch, two bombs,
        /// missile with bomb, two missiles, so any pair containing a color-destroy takes the first
        /// branch. Several branches rewrite the swapped objects into plain cubes straight away.
        /// </summary>
        public static List<MatchResult> GetBoostsMatchResults(List<Tile> tiles, ref Action<CounterByReferance> actBoostEffect)
        {
            var res = new List<MatchResult>();

            // Assumes both tiles hold a main object, since GetIsBoost is called on them directly.
            if (tiles.Count == 2)
                if (tiles[0].GetMainObject().GetIsBoost() && tiles[1].GetMainObject().GetIsBoost())
                {
                    var matchRes = new MatchResult();
                    // tiles[0] stays the starter unless the destroy or switch branch replaces it.
                    matchRes.starter = tiles[0];
                    // Starts as an empty list so the missile branches can merge rows into it. A
                    // pair that fits no branch still yields a result with no members and the
                    // default Destroy action.
                    matchRes.members = new List<Tile>();

                    var a = tiles[0].GetMainObject();
                    var b = tiles[1].GetMainObject();

                    const float boostEffectDelay = 3.5f;
                    int countMissile = 0, countBomb = 0, countDestroy = 0, countSwitch = 0;
                    Tile switchTile = null, destroyTile = null;
                    for (int i = 0; i < tiles.Count; i++)
                    {
                        var obj = tiles[i].GetMainObject();

                        countMissile += (obj.MainType == PlayObjectBaseLogic.PlayObjectType.MISSLE_HORIZONTAL ||
                                         obj.MainType == PlayObjectBaseLogic.PlayObjectType.MISSLE_VERTICAL) ? 1 : 0;
                        countBomb += obj.MainType == PlayObjectBaseLogic.PlayObjectType.BOMB ? 1 : 0;
                        countDestroy += obj.MainType == PlayObjectBaseLogic.PlayObjectType.COLOR_DESTROY ? 1 : 0;
                        countSwitch += obj.MainType == PlayObjectBaseLogic.PlayObjectType.COLOR_SWITCH ? 1 : 0;

                        if (obj.MainType == PlayObjectBaseLogic.PlayObjectType.COLOR_DESTROY)
                            destroyTile = tiles[i];
                        if (obj.MainType == PlayObjectBaseLogic.PlayObjectType.COLOR_SWITCH)
                            switchTile = tiles[i];
                    }

                    bool twoMissle = countMissile > 1 && countBomb == 0 && countDestroy == 0 && countSwitch == 0;
                    bool missleBomb = countMissile > 0 && countBomb > 0 && countDestroy == 0 && countSwitch == 0;
                    bool twoBomb = countBomb > 1 && countDestroy == 0 && countSwitch == 0;
                    bool missleDestroy = countMissile > 0 && countBomb == 0 && countDestroy == 1 && countSwitch == 0;
                    bool bombDestroy = countBomb > 0 && countDestroy == 1 && countSwitch == 0;
                    bool missleSwitch = countMissile > 0 && countBomb == 0 && countDestroy == 0 && countSwitch > 0;
                    bool bombSwitch = countBomb > 0 && countDestroy == 0 && countSwitch > 0;
                    bool twoDestroy = countDestroy > 1 && countSwitch == 0;
                    bool destroySwitch = countDestroy > 0 && countSwitch > 0;
                    bool twoSwitch = countSwitch > 1;

                    if (countDestroy > 0)
                    {
                        // With two color-destroy objects, a is taken as the destroyer and b as the
                        // partner.
                        var destroyObj = a.MainType == PlayObjectBaseLogic.PlayObjectType.COLOR_DESTROY ? a : b;
                        var otherObj = a.MainType == PlayObjectBaseLogic.PlayObjectType.COLOR_DESTROY ? b : a;
                        matchRes.starter = destroyObj.CurrentTile;
                        // Covers exactly one color-destroy paired with any boost other than a
                        // color-destroy or color-switch. The members are every tile of one
                        // randomly chosen existing color plus the partner's tile, and the
                        // partner's type goes into changeMain. With two color-destroys, or one
                        // plus a color-switch, the else branch runs instead: the partner becomes a
                        // color A cube and the members come from GetTilesAllColors(false), still
                        // with Destroy.
                        if (twoDestroy == false && countSwitch == 0)
                        {
                            matchRes.actionType = MatchResult.EActionType.ChangeAndDestroy;
                            matchRes.changeMain = otherObj.MainType;
                            matchRes.changeSub = PlayObjectBaseLogic.PlayObjectColor.NON;

                            matchRes.members = GeTilesToHitByType(destroyObj.CurrentTile, destroyObj.MainType, ref matchRes.canHitNeighbors);
                            matchRes.members.Add(otherObj.CurrentTile);
                        }
                        else
                        {
                            otherObj.MainType = PlayObjectBaseLogic.PlayObjectType.NORMAL_CUBE;
                            otherObj.SubType = PlayObjectBaseLogic.PlayObjectColor.A;
                            matchRes.members = Board.instance.GetTilesAllColors(false);
                        }
                    }
                    else if (countSwitch > 0)
                    {
                        // Reached only when no color-destroy is present. With one switch,
                        // changeMain is the partner's type over the tiles of a random existing
                        // color. With two switches, the partner becomes a plain cube, the members
                        // come from GetTilesAllColors(false), and all of them are to become plain
                        // cubes of one random existing color.
                        var switchObj = a.MainType == PlayObjectBaseLogic.PlayObjectType.COLOR_SWITCH ? a : b;
                        var otherObj = a.MainType == PlayObjectBaseLogic.PlayObjectType.COLOR_SWITCH ? b : a;
                        matchRes.starter = switchObj.CurrentTile;
                        matchRes.actionType = MatchResult.EActionType.Change;
                        matchRes.changeMain = twoSwitch ? PlayObjectBaseLogic.PlayObjectType.NORMAL_CUBE : otherObj.MainType;
                        matchRes.changeSub = twoSwitch ? GameHandler.instance.GetRandomColorExsiting() : PlayObjectBaseLogic.PlayObjectColor.NON;
                        if (!twoSwitch)
                            matchRes.members = GeTilesToHitByType(switchObj.CurrentTile, switchObj.MainType, ref matchRes.canHitNeighbors);
                        else
                        {
                            otherObj.MainType = PlayObjectBaseLogic.PlayObjectType.NORMAL_CUBE;
                            otherObj.SubType = PlayObjectBaseLogic.PlayObjectColor.NON;
                            matchRes.members = Board.instance.GetTilesAllColors(false);
                        }
                    }
                    else if (twoBomb)
                    {
                        // Both bombs become plain cubes at once. The area is taken around the
                        // second tile, passing 2 to GetAroundTiles where a single bomb passes 1.
                        a.MainType = PlayObjectBaseLogic.PlayObjectType.NORMAL_CUBE;
                        a.SubType = PlayObjectBaseLogic.PlayObjectColor.NON;
                        b.MainType = PlayObjectBaseLogic.PlayObjectType.NORMAL_CUBE;
                        b.SubType = PlayObjectBaseLogic.PlayObjectColor.NON;
                        matchRes.members = Board.instance.GetAroundTiles(tiles[1], 2);
                    }
                    else if (missleBomb)
                    {
                        // One bomb and one missile. Both become plain cubes, and the members
                        // gather the GetRowX and GetRowY sets through the second tile's X and Y
                        // with 1 as the second argument, where two missiles pass 0.
                        a.MainType = PlayObjectBaseLogic.PlayObjectType.NORMAL_CUBE;
                        a.SubType = PlayObjectBaseLogic.PlayObjectColor.NON;
                        b.MainType = PlayObjectBaseLogic.PlayObjectType.NORMAL_CUBE;
                        b.SubType = PlayObjectBaseLogic.PlayObjectColor.NON;
                        GameHandler.CombineTiles(matchRes.members, Board.instance.GetRowX(tiles[1].GetX(), 1));
                        GameHandler.CombineTiles(matchRes.members, Board.instance.GetRowY(tiles[1].GetY(), 1));
                    }
                    else if (twoMissle)
                    {
                        a.MainType = PlayObjectBaseLogic.PlayObjectType.NORMAL_CUBE;
                        a.SubType = PlayObjectBaseLogic.PlayObjectColor.NON;
                        b.MainType = PlayObjectBaseLogic.PlayObjectType.NORMAL_CUBE;
                        b.SubType = PlayObjectBaseLogic.PlayObjectColor.NON;
                        GameHandler.CombineTiles(matchRes.members, Board.instance.GetRowX(tiles[1].GetX(), 0));
                        GameHandler.CombineTiles(matchRes.members, Board.instance.GetRowY(tiles[1].GetY(), 0));
                    }

                    // Takes the pair out of the caller's list so the same two tiles are not
                    // handled again. This happens only when a result is produced.
                    tiles.RemoveAt(0);
                    tiles.RemoveAt(0);
                    res.Add(matchRes);
                }

            return res;
        }

        /// <summary>
        /// starterTiles are the tiles a match may be built around, and searchTiles is the pool that
        /// shapes may use; both lists are changed in place. When ignoreCreationAndMove is false,
        /// each one-tile switch boost among the starters gets its own result with no members and
        /// leaves starterTiles. Finders then run from seven tiles down to three. Because used tiles
        /// leave searchTiles, a line of five found by GetMatchFive cannot also yield a Four or a
        /// Three.
        /// </summary>
        public static List<MatchResult> GetShapesMatchResults(List<Tile> starterTiles, List<Tile> searchTiles, bool ignoreCreationAndMove)
        {
            var res = new List<MatchResult>();

            // Walks backwards so RemoveAt does not skip the next starter.
            for (int i = starterTiles.Count - 1; i >= 0; i--)
            {
                var starterObj = starterTiles[i].GetMainObject();
                if (starterObj.GetIsOneTileSwitchBoost() && ignoreCreationAndMove == false)
                {
                    MatchResult m = new MatchResult();
                    m.starter = starterTiles[i];
                    m.members = new List<Tile>();
                    res.Add(m);
                    starterTiles.RemoveAt(i);
                }
            }

            SearchMatchMethod(res, GetMatchSeven, starterTiles, searchTiles);

            SearchMatchMethod(res, GetMatchFive, starterTiles, searchTiles);

            SearchMatchMethod(res, GetMatchFiveNotLine, starterTiles, searchTiles);

            SearchMatchMethod(res, GetMatchFour, starterTiles, searchTiles);

            SearchMatchMethod(res, GetMatchThree, starterTiles, searchTiles);

            return res;
        }

        /// <summary>
        /// Calls one finder until it returns null, appending each result. Every success removes its
        /// starter from searchTiles, and a starter missing from searchTiles cannot match again.
        /// There are therefore at most as many successes as distinct starters, and the loop ends.
        /// </summary>
        static void SearchMatchMethod(List<MatchResult> list, Func<List<Tile>, List<Tile>, MatchResult> method, List<Tile> starterTiles, List<Tile> searchTiles)
        {
            MatchResult m = null;
            do
            {
                m = method(starterTiles, searchTiles);
                if (m != null)
                    list.Add(m);
            } while (m != null);
        }

        /// <summary>
        /// Looks for three in a line. At random it tries the tiles sharing the starter's Y (0, 3)
        /// or those sharing its X (3, 0) first, then the other direction if the first fails. The
        /// result keeps the default Destroy action.
        /// </summary>
        public static MatchResult GetMatchThree(List<Tile> starterTiles, List<Tile> searchTiles)
        {
            bool startFromX = RandomManager.GetRandom(0, 2) == 0;
            MatchResult res = null;
            if (startFromX)
            {
                res = FindMatchInTiles(starterTiles, searchTiles, 0, 3);
                if (res == null)
                    res = FindMatchInTiles(starterTiles, searchTiles, 3, 0);
            }
            else
            {
                res = FindMatchInTiles(starterTiles, searchTiles, 3, 0);
                if (res == null)
                    res = FindMatchInTiles(starterTiles, searchTiles, 0, 3);
            }

            if (res != null)
                res.matchType = MatchResult.EMatchType.Three;
            return res;
        }

        /// <summary>
        /// A run of four sharing the starter's Y gives MISSLE_VERTICAL, and a run sharing its X
        /// gives MISSLE_HORIZONTAL, whichever order is tried. The NON test shows whether the first
        /// search already set changeMain. For example, with startFromX true and no (0, 4) run,
        /// changeMain is still NON when a (4, 0) run is found, so it becomes MISSLE_HORIZONTAL.
        /// </summary>
        static MatchResult GetMatchFour(List<Tile> starterTiles, List<Tile> searchTiles)
        {
            bool startFromX = RandomManager.GetRandom(0, 2) == 0;
            MatchResult res = null;
            if (startFromX)
            {
                res = FindMatchInTiles(starterTiles, searchTiles, 0, 4);
                if (res != null)
                    res.changeMain = PlayObjectBaseLogic.PlayObjectType.MISSLE_VERTICAL;
                if (res == null)
                    res = FindMatchInTiles(starterTiles, searchTiles, 4, 0);
                if (res != null && res.changeMain == PlayObjectBaseLogic.PlayObjectType.NON)
                    res.changeMain = PlayObjectBaseLogic.PlayObjectType.MISSLE_HORIZONTAL;
            }
            else
            {
                res = FindMatchInTiles(starterTiles, searchTiles, 4, 0);
                if (res != null)
                    res.changeMain = PlayObjectBaseLogic.PlayObjectType.MISSLE_HORIZONTAL;
                if (res == null)
                    res = FindMatchInTiles(starterTiles, searchTiles, 0, 4);
                if (res != null && res.changeMain == PlayObjectBaseLogic.PlayObjectType.NON)
                    res.changeMain = PlayObjectBaseLogic.PlayObjectType.MISSLE_VERTICAL;
            }

            if (res != null)
            {
                res.matchType = MatchResult.EMatchType.Four;
                res.actionType = MatchResult.EActionType.ChangeOnlyStarter;
            }

            return res;
        }

        /// <summary>
        /// A straight run of five in either direction becomes a color-destroy. changeSub is reset
        /// to NON here, replacing the starter color that FindMatchInTiles recorded.
        /// </summary>
        static MatchResult GetMatchFive(List<Tile> starterTiles, List<Tile> searchTiles)
        {
            bool startFromX = RandomManager.GetRandom(0, 2) == 0;
            MatchResult res = null;
            if (startFromX)
            {
                res = FindMatchInTiles(starterTiles, searchTiles, 0, 5);
                if (res == null)
                    res = FindMatchInTiles(starterTiles, searchTiles, 5, 0);
            }
            else
            {
                res = FindMatchInTiles(starterTiles, searchTiles, 5, 0);
                if (res == null)
                    res = FindMatchInTiles(starterTiles, searchTiles, 0, 5);
            }

            if (res != null)
            {
                res.matchType = MatchResult.EMatchType.Five;
                res.changeMain = PlayObjectBaseLogic.PlayObjectType.COLOR_DESTROY;
                res.changeSub = PlayObjectBaseLogic.PlayObjectColor.NON;
                res.actionType = MatchResult.EActionType.ChangeOnlyStarter;
            }

            return res;
        }

        /// <summary>
        /// Crossed shapes through the starter, which counts in both runs. (3, 3) covers 3 + 3 - 1 =
        /// 5 tiles, while (4, 3) and (3, 4) cover 6. The larger crosses are tried first. The
        /// starter becomes a bomb and keeps its color, and straight fives have already left
        /// searchTiles by this point.
        /// </summary>
        static MatchResult GetMatchFiveNotLine(List<Tile> starterTiles, List<Tile> searchTiles)
        {
            MatchResult res = FindMatchInTiles(starterTiles, searchTiles, 4, 3);
            if (res == null)
                res = FindMatchInTiles(starterTiles, searchTiles, 3, 4);
            if (res == null)
                res = FindMatchInTiles(starterTiles, searchTiles, 3, 3);

            if (res != null)
            {
                res.matchType = MatchResult.EMatchType.FiveNotLine;
                res.changeMain = PlayObjectBaseLogic.PlayObjectType.BOMB;
                res.actionType = MatchResult.EActionType.ChangeOnlyStarter;
            }

            return res;
        }

        /// <summary>
        /// A five-run crossed with a three-run through the starter covers 5 + 3 - 1 = 7 tiles and
        /// becomes a color-switch. This shape is searched before all others.
        /// </summary>
        static MatchResult GetMatchSeven(List<Tile> starterTiles, List<Tile> searchTiles)
        {
            MatchResult res = FindMatchInTiles(starterTiles, searchTiles, 5, 3);
            if (res == null)
                res = FindMatchInTiles(starterTiles, searchTiles, 3, 5);

            if (res != null)
            {
                res.matchType = MatchResult.EMatchType.Seven;
                res.changeMain = PlayObjectBaseLogic.PlayObjectType.COLOR_SWITCH;
                res.actionType = MatchResult.EActionType.ChangeOnlyStarter;
            }

            return res;
        }

        /// <summary>
        /// Finds the first starter that has a straight run of exactly xAmount tiles sharing its X
        /// and yAmount tiles sharing its Y, both runs including the starter; an amount of 0 drops
        /// that direction. The starter and all run tiles must be in searchTiles with adjacent
        /// coordinates. On success they are removed from searchTiles while starterTiles is left as
        /// is; null means no starter qualified.
        /// </summary>
        static MatchResult FindMatchInTiles(List<Tile> starterTiles, List<Tile> searchTiles, int xAmount, int yAmount)
        {
            // Quick reject when the pool is smaller than either run.
            if (searchTiles.Count < xAmount || searchTiles.Count < yAmount) return null;

            List<Tile> _starterTiles = new List<Tile>();
            List<List<Tile>> _matchsX = new List<List<Tile>>();
            List<List<Tile>> _matchsY = new List<List<Tile>>();

            for (int i = 0; i < starterTiles.Count; i++)
            {
                var starter = starterTiles[i];
                List<Tile> rowX = new List<Tile>();
                List<Tile> rowY = new List<Tile>();
                // Each row has 2 * amount - 1 slots, for offsets from -(amount - 1) to amount - 1,
                // with the starter's own offset at index amount - 1. For example, xAmount 3 gives
                // 5 slots for Y offsets -2 to 2, and an amount of 0 gives no slots.
                for (int t = -xAmount + 1; t < xAmount; t++)
                    rowX.Add(null);
                for (int t = -yAmount + 1; t < yAmount; t++)
                    rowY.Add(null);

                for (int j = 0; j < searchTiles.Count; j++)
                {
                    var search = searchTiles[j];
                    if (starter.GetX() == search.GetX() && xAmount > 0)
                    {
                        // An offset diff goes to slot diff + xAmount - 1, so diff -2 with xAmount
                        // 3 lands in slot 0.
                        var diff = search.GetY() - starter.GetY();
                        if (diff > -xAmount && diff < xAmount)
                            rowX[diff + xAmount - 1] = search;
                    }

                    if (starter.GetY() == search.GetY() && yAmount > 0)
                    {
                        var diff = search.GetX() - starter.GetX();
                        if (diff > -yAmount && diff < yAmount)
                            rowY[diff + yAmount - 1] = search;
                    }
                }

                // From the starter outwards on both sides, so a gap cuts off everything beyond it.
                for (int j = 1; j < xAmount; j++)
                {
                    var center = xAmount - 1;

                    // If the starter itself is absent from searchTiles, the centre slot stays null
                    // and this pass clears every slot. So a tile already used by an earlier match
                    // cannot start another.
                    if (rowX[center - j + 1] == null)
                        rowX[center - j] = null;
                    if (rowX[center + j - 1] == null)
                        rowX[center + j] = null;
                }

                for (int j = 1; j < yAmount; j++)
                {
                    var center = yAmount - 1;

                    if (rowY[center - j + 1] == null)
                        rowY[center - j] = null;
                    if (rowY[center + j - 1] == null)
                        rowY[center + j] = null;
                }

                // After the nulls are dropped, what remains is one unbroken run containing the
                // starter, or nothing.
                for (int j = rowX.Count - 1; j >= 0; j--)
                    if (rowX[j] == null)
                        rowX.RemoveAt(j);
                for (int j = rowY.Count - 1; j >= 0; j--)
                    if (rowY[j] == null)
                        rowY.RemoveAt(j);

                // A run longer than needed loses one tile at a time, alternating ends and starting
                // from a random end. For example, with xAmount 3, a run at offsets -1 to 2 becomes
                // 0 to 2 or -1 to 1, depending on the draw.
                var s = RandomManager.GetRandom(0, 2) == 0;
                while (rowX.Count > xAmount)
                {
                    var index = s ? 0 : rowX.Count - 1;
                    rowX.RemoveAt(index);
                    s = !s;
                }

                s = RandomManager.GetRandom(0, 2) == 0;
                while (rowY.Count > yAmount)
                {
                    var index = s ? 0 : rowY.Count - 1;
                    rowY.RemoveAt(index);
                    s = !s;
                }

                // Runs that are too short fail here. When both amounts are positive, rowX and rowY
                // each contain the starter.
                if (rowX.Count == xAmount && rowY.Count == yAmount)
                {
                    _matchsX.Add(rowX);
                    _matchsY.Add(rowY);
                    _starterTiles.Add(starter);
                }
            }

            // _matchsX and _matchsY always grow together, so this returns null exactly when no
            // starter qualified.
            bool passX = _matchsX.Count > 0 || xAmount == 0;
            bool passY = _matchsY.Count > 0 || yAmount == 0;
            bool nonExist = _matchsX.Count == 0 && _matchsY.Count == 0;
            if ((!passX && !passY) || nonExist)
            {
                return null;
            }

            // Only the first qualifying starter, in starterTiles order, is used. The others can be
            // found again on the next call from SearchMatchMethod if their tiles are still free.
            int matchIndex = 0;

            MatchResult res = new MatchResult();
            res.starter = _starterTiles[matchIndex];
            // changeSub takes the starter's color. GetMatchFive resets it to NON, while the other
            // finders keep it.
            res.changeSub = _starterTiles[matchIndex].GetMainObject().SubType;
            // When both amounts are positive the starter sits in both runs, so it is removed from
            // each. members then holds xAmount + yAmount - 2 tiles; for example, (3, 3) gives 4
            // members plus the starter. A straight line gives amount - 1 members.
            _matchsX[matchIndex].Remove(res.starter);
            _matchsY[matchIndex].Remove(res.starter);
            res.members = _matchsX[matchIndex];
            res.members.AddRange(_matchsY[matchIndex]);
            for (int i = res.members.Count - 1; i >= 0; i--)
            {
                // Only logs; a null member is left in place.
                if (res.members[i] == null) Debug.LogError("null");
            }

            // Walks backwards so RemoveAt keeps the remaining indices valid. Removing the starter
            // and members here is what keeps the same tiles from being matched twice.
            for (int i = searchTiles.Count - 1; i >= 0; i--)
            {
                if (searchTiles[i] == res.starter)
                {
                    searchTiles.RemoveAt(i);
                    continue;
                }

                for (int j = 0; j < res.members.Count; j++)
                {
                    if (searchTiles[i] == res.members[j])
                    {
                        searchTiles.RemoveAt(i);
                        break;
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Builds the result for activating one tile on its own. The members are the tiles that its
        /// object's type reaches through GeTilesToHitByType, and an empty tile gives an empty list.
        /// A color-switch instead asks for those tiles to become plain cubes of a random existing
        /// color.
        /// </summary>
        public static MatchResult GetTileMatchResult(Tile tile)
        {
            var mainObj = tile.GetMainObject();
            var mainType = mainObj == null ? PlayObjectBaseLogic.PlayObjectType.NON : mainObj.MainType;
            MatchResult res = new MatchResult();
            res.starter = tile;
            res.members = GeTilesToHitByType(tile, mainType, ref res.canHitNeighbors);
            res.matchType = MatchResult.EMatchType.None;

            if (res.starter != null && res.starter.GetMainObject() != null)
            {
                if (res.starter.GetMainObject().MainType == PlayObjectBaseLogic.PlayObjectType.COLOR_SWITCH)
                {
                    res.actionType = MatchResult.EActionType.Change;
                    res.changeMain = PlayObjectBaseLogic.PlayObjectType.NORMAL_CUBE;
                    // Redraws the color while it equals the color of the first member, for up to
                    // 21 draws as rep counts from 20 down to -1. The switch therefore normally
                    // picks a color other than the one it targets. With no members, the first draw
                    // is kept, and if every draw repeats, the last one stands.
                    var rep = 20; 
                    do
                    {
                        res.changeSub = GameHandler.instance.GetRandomColorExsiting();
                        rep--;
                    } while (rep >= 0 && res.members.Count > 0 && res.changeSub == res.members[0].GetMainObject().SubType);
                }
            }

            return res;
        }

        /// <summary>
        /// Maps a boost type to the tiles it reaches. canHitNeighbors is set to false only for the
        /// two missiles and otherwise keeps the caller's value. Color-destroy and color-switch each
        /// pick a random existing color on every call, so two calls can return tiles of different
        /// colors. Unlisted types, including NON, get a new empty list.
        /// </summary>
        public static List<Tile> GeTilesToHitByType(Tile tile, PlayObjectBaseLogic.PlayObjectType mainType, 
            ref bool canHitNeighbors)
        {
            switch (mainType)
            {
                case PlayObjectBaseLogic.PlayObjectType.BOMB:
                    return Board.instance.GetAroundTiles(tile, 1);
                case PlayObjectBaseLogic.PlayObjectType.COLOR_DESTROY:
                    return Board.instance.GetTilesOfColor(GameHandler.instance.GetRandomColorExsiting(), null);
                case PlayObjectBaseLogic.PlayObjectType.MISSLE_VERTICAL:
                    // The vertical missile takes GetRowX for the tile's X, and the horizontal one
                    // takes GetRowY for its Y, both with 0 as the second argument.
                    canHitNeighbors = false;
                    return Board.instance.GetRowX(tile.GetX(), 0);
                case PlayObjectBaseLogic.PlayObjectType.MISSLE_HORIZONTAL:
                    canHitNeighbors = false;
                    return Board.instance.GetRowY(tile.GetY(), 0);
                case PlayObjectBaseLogic.PlayObjectType.COLOR_SWITCH:
                    return Board.instance.GetTilesOfColor(GameHandler.instance.GetRandomColorExsiting(), null);
                default:
                    return new List<Tile>();
            }
        }
    }
}
