/*
 * Builds and queries the bubble board. Create resets static flags on several logic classes and
 * calls CreateGrid, which first sizes the play area to the canvas in SetGameSize. When
 * GameHandler.BoostData is set, CreateGrid then writes starting boosters into the level's
 * TileDatas. It fills BallCellsGrid with one Tile per slot and one logic-plus-UI object per level
 * entry through CommonCreateBall and CreatePlayObject. Grid rows at or above ExtraYRows read level
 * data, with level rows numbered downward from MaxGameRowsY, while lower rows stay empty. Only
 * after every cell and ball exists does it place the top bar, set grid positions and call
 * AfterGridCreated; the query methods then scan BallCellsGrid row by row for occupied tiles and
 * their world heights.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BubbleShooter
{
    public class GameGrid : MonoBehaviour
    {
        /// <summary>
        /// Column count; Create passes it as sizeX, and SetGameSize divides the play width by it.
        /// </summary>
        public const int MaxGameRowsX = 10;
        public const int MaxGameRowsY = 50;
        /// <summary>
        /// Grid rows below this index get empty cells only. With Create's 150 rows, grid rows 100
        /// through 149 map to level rows 50 down to 1.
        /// </summary>
        public const int ExtraYRows = 100;

        /// <summary>
        /// Set in Awake; the static helpers and the query methods reach the grid through it.
        /// </summary>
        public static GameGrid instance;

        /// <summary>
        /// Indexed [x][y], column first; an entry stays null where no cell exists, which is column
        /// 0 of every odd row.
        /// </summary>
        public List<List<Tile>> BallCellsGrid = new List<List<Tile>>();

        public Transform BallsParent;
        public Transform TopBar;
        public Transform LeftCollider;
        public Transform RightCollider;

        /// <summary>
        /// Horizontal spacing between cell centers, equal to the play width divided by the column
        /// count; rows sit 0.85 of it apart.
        /// </summary>
        public float BallRadius;
        public Vector2 WorldSize;

        /// <summary>
        /// Level entries in level coordinates; CreateGrid may overwrite MainPlayObject on some of
        /// them when it places starting boosters.
        /// </summary>
        public List<TileData> TileDatas;

        void Awake()
        {
            instance = this;
        }

        public void Create()
        {
            // Cleared before any play object is made, so each new board starts with these static
            // flags reset.
            SpaceshipLogic.staticEventManaged = false;
            BatLogic.staticEventManaged = false;
            EarthBombLogic.staticEventManaged = false;
            JellyLogic.staticEventManaged = false;
            IceMachineLogic.staticEventManaged = false;
            
            int sizeX = MaxGameRowsX;
            // 150 rows: 100 below ExtraYRows plus 50 that can hold level data.
            int sizeY = 150;
            CreateGrid(sizeX, sizeY);
        }

        private void CreateGrid(int sizeX, int sizeY)
        {
            // Must run first: the BallRadius and WorldSize it sets feed GetBallFirstPosition for
            // every cell below.
            SetGameSize(sizeX, sizeY);

            if (GameHandler.BoostData != null)
            {
                // Maps a grid row to the level tiles in it that hold only a main object, with no
                // front or back one; sorted gets each such row once.
                Dictionary<int, List<TileData>> viableTiles = new Dictionary<int, List<TileData>>();
                List<int> sorted = new List<int>();

                for (int x = 0; x < sizeX; x++)
                {
                    for (int y = 0; y < sizeY; y++)
                    {
                        if (y < ExtraYRows) { continue; }

                        TileData tile = null;
                        // Same mapping as the build loop: grid row 100 reads level row 50, and
                        // grid row 120 reads level row 30.
                        int realY = MaxGameRowsY - (y - ExtraYRows);
                        // Linear search; the first entry matching both coordinates wins.
                        for (int i = 0; i < TileDatas.Count; i++)
                        {
                            if (TileDatas[i].X == x && TileDatas[i].Y == realY)
                            {
                                tile = TileDatas[i];
                                break;
                            }
                        }
                        if (tile == null) { continue; }

                        if (tile.MainPlayObject != 0 && tile.BackPlayObject == 0 && tile.FrontPlayObject == 0)
                        {
                            if (!viableTiles.ContainsKey(y))
                            {
                                viableTiles.Add(y, new List<TileData>());
                                sorted.Add(y);
                            }
                            viableTiles[y].Add(tile);
                        }
                    }
                }
                // Bubble sort into ascending grid rows; a higher row sits higher on screen, per
                // GetBallFirstPosition.
                bool sortLoop = true;
                while (sortLoop)
                {
                    sortLoop = false;
                    for (int i = sorted.Count - 1; i >= 1; i--)
                    {
                        int current = sorted[i];
                        int previous = sorted[i - 1];
                        if (current < previous)
                        {
                            sorted[i] = previous;
                            sorted[i - 1] = current;
                            sortLoop = true;
                        }
                    }
                }

                // Keeps a band of candidate rows. It cuts the list to the lowest 60 percent, then
                // drops lowest rows until two fewer than that remain. With 10 rows, halfSorted is
                // 6: the top 4 go, then 2 more from the bottom, leaving the 3rd to 6th lowest
                // rows. With 6 rows, only the 3rd lowest survives.
                if (sorted.Count >= 6)
                {
                    int halfSorted = (int)(sorted.Count * 0.6f);
                    while (sorted.Count > halfSorted) { sorted.RemoveAt(sorted.Count - 1); }
                    while (sorted.Count > halfSorted - 2 && sorted.Count > 0) { sorted.RemoveAt(0); }

                    // Each pass takes one random row from the band and places one booster there,
                    // so a row never gets two; A is spent before B, and B before C. The loop ends
                    // when all three counters are 0 or the rows run out, and any counts left over
                    // stay in BoostData.
                    while (sorted.Count > 0)
                    {
                        if (GameHandler.BoostData.A > 0 || GameHandler.BoostData.B > 0 || GameHandler.BoostData.C > 0)
                        {
                            int sortedIndex = Random.Range(0, sorted.Count);
                            int y = sorted[sortedIndex];
                            sorted.RemoveAt(sortedIndex);

                            if (GameHandler.BoostData.A > 0)
                            {
                                // Replaces the main object code of one random tile in that row, as
                                // 11 and 10 do below for B and C. None of these codes falls in a
                                // mapped range of GetMainTypeFromLevelBuilderData, so the build
                                // loop casts each straight to a BallObjectType.
                                viableTiles[y][Random.Range(0, viableTiles[y].Count)].MainPlayObject = 51;
                                GameHandler.BoostData.A--;
                                GameHandler.instance.gameOverData.startedWithBooster = true;
                            }
                            else if (GameHandler.BoostData.B > 0)
                            {
                                viableTiles[y][Random.Range(0, viableTiles[y].Count)].MainPlayObject = 11;
                                GameHandler.BoostData.B--;
                                GameHandler.instance.gameOverData.startedWithBooster = true;
                            }
                            else if (GameHandler.BoostData.C > 0)
                            {
                                viableTiles[y][Random.Range(0, viableTiles[y].Count)].MainPlayObject = 10;
                                GameHandler.BoostData.C--;
                                GameHandler.instance.gameOverData.startedWithBooster = true;
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }

            for (int x = 0; x < sizeX; x++)
            {
                BallCellsGrid.Add(new List<Tile>());
                for (int y = 0; y < sizeY; y++)
                {
                    // The null is added first so index [x][y] exists even when the cell is
                    // skipped.
                    BallCellsGrid[x].Add(null);
                    
                    // Odd rows have no cell in column 0: GetBallFirstPosition shifts even rows
                    // half a spacing right, so odd-row cells fall between them.
                    if (y % 2 == 1)
                    {
                        if (x == 0)
                        {
                            continue;
                        }
                    }
                    
                    Tile ballCell = new Tile();
                    ballCell.X = x;
                    ballCell.Y = y;

                    // Stored relative to BallsParent, so the position holds when the parent moves.
                    ballCell.LocalPositionInParent = BallsParent.InverseTransformPoint(GetBallFirstPosition(x, y));

                    BallCellsGrid[x][y] = ballCell;

                    // Cells below ExtraYRows exist but receive no level objects.
                    if (y < ExtraYRows)
                    {
                        continue;
                    }

                    TileData tile = null;
                    int realY = MaxGameRowsY - (y - ExtraYRows);
                    for (int i = 0; i < TileDatas.Count; i++)
                    {
                        if (TileDatas[i].X == x && TileDatas[i].Y == realY)
                        {
                            tile = TileDatas[i];
                            break;
                        }
                    }
                    if (tile == null) { continue; }

                    BallBaseLogic.BallObjectType main = BallBaseLogic.BallObjectType.NON;
                    BallBaseLogic.BallObjectColor sub = BallBaseLogic.BallObjectColor.NON;
                    // The main object is added first, then the front, then the back, all into the
                    // same cell; front and back codes are only read when positive.
                    main = GetMainTypeFromLevelBuilderData(tile.MainPlayObject);
                    sub = GetColorTypeFromLevelBuilderData(tile.MainPlayObject);
                    if (main != BallBaseLogic.BallObjectType.NON)
                    {
                        CommonCreateBall(main, sub, ballCell);
                    }

                    if(tile.FrontPlayObject > 0)
                    {
                        main = BallBaseLogic.BallObjectType.NON;
                        sub = BallBaseLogic.BallObjectColor.NON;
                        main = GetMainTypeFromLevelBuilderData(tile.FrontPlayObject);
                        sub = GetColorTypeFromLevelBuilderData(tile.FrontPlayObject);
                        if (main != BallBaseLogic.BallObjectType.NON)
                        {
                            CommonCreateBall(main, sub, ballCell);
                        }
                    }

                    if (tile.BackPlayObject > 0)
                    {
                        main = BallBaseLogic.BallObjectType.NON;
                        sub = BallBaseLogic.BallObjectColor.NON;
                        main = GetMainTypeFromLevelBuilderData(tile.BackPlayObject);
                        sub = GetColorTypeFromLevelBuilderData(tile.BackPlayObject);
                        if (main != BallBaseLogic.BallObjectType.NON)
                        {
                            CommonCreateBall(main, sub, ballCell);
                        }
                    }
                }
            }

            // Placed at the height a row numbered sizeY would have, just above the last row, with
            // x at 0, and parented to BallsParent so it moves with the balls.
            TopBar.position = new Vector3(0f, GetBallFirstPosition(sizeX, sizeY).y, 0f);
            TopBar.SetParent(BallsParent);

            // A separate pass, so every cell exists before any SetPositionInGrid call.
            for (int x = 0; x < sizeX; x++)
            {
                for (int y = 0; y < sizeY; y++)
                {
                    if (BallCellsGrid[x][y] == null) { continue; }
                    BallCellsGrid[x][y].SetPositionInGrid(x, y);
                }
            }

            // AfterGridCreated runs only once all balls and cell positions are in place.
            for (int x = 0; x < sizeX; x++)
            {
                for (int y = 0; y < sizeY; y++)
                {
                    if (BallCellsGrid[x][y] == null) { continue; }
                    for (int i = 0; i < BallCellsGrid[x][y].BallsInTile.Count; i++)
                    {
                        BallCellsGrid[x][y].BallsInTile[i].AfterGridCreated();
                    }
                }
            }
        }

        /// <summary>
        /// Level codes inside these ranges collapse to one type, so 163 gives BOUNCER and 5 gives
        /// NORMAL_BUBBLE; any other code is cast straight to BallObjectType.
        /// </summary>
        public static BallBaseLogic.BallObjectType GetMainTypeFromLevelBuilderData(int levelBuilderType)
        {
            if (levelBuilderType >= 1 && levelBuilderType <= 7)
            {
                return BallBaseLogic.BallObjectType.NORMAL_BUBBLE;
            }
            if (levelBuilderType >= 161 && levelBuilderType <= 164)
            {
                return BallBaseLogic.BallObjectType.BOUNCER;
            }
            if (levelBuilderType >= 17 && levelBuilderType <= 18)
            {
                return BallBaseLogic.BallObjectType.CHAIN_LOCK;
            }
            if (levelBuilderType >= 231 && levelBuilderType <= 236)
            {
                return BallBaseLogic.BallObjectType.BALLOON;
            }

            return (BallBaseLogic.BallObjectType)levelBuilderType;
        }

        /// <summary>
        /// Companion to the type mapping. Code 1 gives a random color, one plus
        /// RandomManager.GetRandom(0, MaxColor). Codes 2 to 7 give the code minus 1, so 4 gives
        /// color value 3. 161 to 164 subtract 160, 17 and 18 subtract 17, and 231 to 236 subtract
        /// 230; other codes give NON.
        /// </summary>
        public static BallBaseLogic.BallObjectColor GetColorTypeFromLevelBuilderData(int levelBuilderType)
        {
            if (levelBuilderType == 1)
            {
                return (BallBaseLogic.BallObjectColor)(RandomManager.GetRandom(0, GameHandler.instance.MaxColor)+1);
            }
            if (levelBuilderType >= 2 && levelBuilderType <= 7)
            {
                return (BallBaseLogic.BallObjectColor)(levelBuilderType - 1);
            }
            if (levelBuilderType >= 161 && levelBuilderType <= 164)
            {
                return (BallBaseLogic.BallObjectColor)(levelBuilderType - 160);
            }
            if (levelBuilderType >= 17 && levelBuilderType <= 18)
            {
                return (BallBaseLogic.BallObjectColor)(levelBuilderType - 17);
            }
            if (levelBuilderType >= 231 && levelBuilderType <= 236)
            {
                return (BallBaseLogic.BallObjectColor)(levelBuilderType - 230);
            }

            return BallBaseLogic.BallObjectColor.NON;
        }

        /// <summary>
        /// Creates the logic object for the type, then its UI, linking them before the UI's
        /// OnCreate and Init and activating the UI last. With a tile, the logic also gets OnCreate
        /// and the UI is parented under BallsParent; with no tile, both steps are left out.
        /// </summary>
        public static BallBaseLogic CommonCreateBall(BallBaseLogic.BallObjectType main, BallBaseLogic.BallObjectColor sub, Tile tile = null)
        {
            var ball = CreatePlayObject<BallBaseLogic>(main);
            ball.SetTypes(main, sub);
            ball.SetTile(tile);
            if (tile != null) { ball.OnCreate(); }
            var ballUI = ball.CreatePlayObjectUI();
            if (tile != null) { ballUI.transform.SetParent(GameGrid.instance.BallsParent); }
            ballUI.SetLogicReferance(ball);
            ballUI.OnCreate();
            ballUI.Init();
            ballUI.gameObject.SetActive(true);
            return ball;
        }

        // Create Play objects
        public static T CreatePlayObject<T>(BallBaseLogic.BallObjectType typeId)
        {
            // Casting through object lets the concrete logic class be returned as T. Several types
            // share one class, such as the three small spinners and the three conveyor belts; a
            // type not listed gives default(T), which is null for a class T.
            switch (typeId)
            {
                case BallBaseLogic.BallObjectType.NORMAL_BUBBLE: return (T)(System.Object)new NormalBallLogic();
                case BallBaseLogic.BallObjectType.FIREBALL: return (T)(System.Object)new FireBallLogic();
                case BallBaseLogic.BallObjectType.BOMB: return (T)(System.Object)new BombLogic();
                case BallBaseLogic.BallObjectType.MINI_BOMB: return (T)(System.Object)new MiniBombLogic();
                case BallBaseLogic.BallObjectType.ROCKETS: return (T)(System.Object)new MisslesLogic();
                case BallBaseLogic.BallObjectType.MULTI_COLOR_BOMB: return (T)(System.Object)new MultiColorBombLogic();
                case BallBaseLogic.BallObjectType.SPIKE: return (T)(System.Object)new SpikeLogic();
                case BallBaseLogic.BallObjectType.ICE_BUBBLE: return (T)(System.Object)new IceLogic();
                case BallBaseLogic.BallObjectType.CHANGE_COLOR: return (T)(System.Object)new ChangeColorLogic();
                case BallBaseLogic.BallObjectType.WOOD_BUBBLE: return (T)(System.Object)new WoodLogic();
                case BallBaseLogic.BallObjectType.FOAM: return (T)(System.Object)new FoamLogic();
                case BallBaseLogic.BallObjectType.BOUNCER: return (T)(System.Object)new BouncerLogic();
                case BallBaseLogic.BallObjectType.CHAIN_LOCK: return (T)(System.Object)new ChainAndLockLogic();
                case BallBaseLogic.BallObjectType.CLOUD: return (T)(System.Object)new CloudLogic();
                case BallBaseLogic.BallObjectType.TOGGLE_FRONT: return (T)(System.Object)new ToggleLogic();
                case BallBaseLogic.BallObjectType.BALLOON: return (T)(System.Object)new BalloonLogic();
                case BallBaseLogic.BallObjectType.DEATH: return (T)(System.Object)new DeathLogic();
                case BallBaseLogic.BallObjectType.EARTH: return (T)(System.Object)new EarthLogic();
                case BallBaseLogic.BallObjectType.SPIKE_TOGGLE: return (T)(System.Object)new SpikeToggleLogic();
                case BallBaseLogic.BallObjectType.GLASS: return (T)(System.Object)new GlassLogic();
                case BallBaseLogic.BallObjectType.STICK_BRICKS: return (T)(System.Object)new BrickLogic();
                case BallBaseLogic.BallObjectType.WIND_FAN: return (T)(System.Object)new WindFanLogic();
                case BallBaseLogic.BallObjectType.WIND_FAN_WIND: return (T)(System.Object)new WindFanWindLogic();
                case BallBaseLogic.BallObjectType.GHOST_FRONT: return (T)(System.Object)new GhostLogic();
                case BallBaseLogic.BallObjectType.CHAIN_REACTION: return (T)(System.Object)new ChainReactionLogic();
                case BallBaseLogic.BallObjectType.SPINNER_SMALL_A: return (T)(System.Object)new SpinnerSmallLogic();
                case BallBaseLogic.BallObjectType.SPINNER_SMALL_B: return (T)(System.Object)new SpinnerSmallLogic();
                case BallBaseLogic.BallObjectType.SPINNER_SMALL_C: return (T)(System.Object)new SpinnerSmallLogic();
                case BallBaseLogic.BallObjectType.SPINNER_BIG_CENTER: return (T)(System.Object)new SpinnerBigCenterLogic();
                case BallBaseLogic.BallObjectType.SPINNER_BIG_EDGE: return (T)(System.Object)new SpinnerBigEdgeLogic();
                case BallBaseLogic.BallObjectType.CONVEYOR_BELT_A: return (T)(System.Object)new ConveyorBeltLogic();
                case BallBaseLogic.BallObjectType.CONVEYOR_BELT_B: return (T)(System.Object)new ConveyorBeltLogic();
                case BallBaseLogic.BallObjectType.CONVEYOR_BELT_C: return (T)(System.Object)new ConveyorBeltLogic();
                case BallBaseLogic.BallObjectType.SPACESHIP: return (T)(System.Object)new SpaceshipLogic();
                case BallBaseLogic.BallObjectType.BAT: return (T)(System.Object)new BatLogic();
                case BallBaseLogic.BallObjectType.ICE_FRONT: return (T)(System.Object)new IceFrontLogic();
                case BallBaseLogic.BallObjectType.ICE_MACHINE: return (T)(System.Object)new IceMachineLogic();
                case BallBaseLogic.BallObjectType.EARTH_BOMB: return (T)(System.Object)new EarthBombLogic();
                case BallBaseLogic.BallObjectType.JELLY: return (T)(System.Object)new JellyLogic();
                case BallBaseLogic.BallObjectType.RESCUE: return (T)(System.Object)new RescueLogic();
                default: return default(T);
            }
        }

        private void SetGameSize(int sizeX, int sizeY)
        {
            // GetWorldCorners fills bottom-left, top-left, top-right and bottom-right, so [0] and
            // [2] bound the canvas.
            var canvasCorners = new Vector3[4];
            RectTransform cRectTransform = GameObject.Find("Canvas").GetComponent<RectTransform>();
            cRectTransform.GetWorldCorners(canvasCorners);
            
            // The play area's bottom is raised to the banner's top when that is higher.
            float offsetY = Mathf.Max(canvasCorners[0].y, AdmobAdsImp.BannerWorldTopY(false));
            
            Vector2 gameSize = new Vector2(canvasCorners[2].x - canvasCorners[0].x, canvasCorners[2].y - offsetY);
            
            float ratio = gameSize.x / gameSize.y;
            float maxRatio = 0.6f;

            // Caps the width-to-height ratio at 0.6 by scaling both edge x values toward world x
            // 0; corners at -5 and 5 with a ratio of 1 become -3 and 3.
            if (ratio > maxRatio)
            {
                float wider = maxRatio / ratio;
                canvasCorners[0].x = canvasCorners[0].x * wider;
                canvasCorners[2].x = canvasCorners[2].x * wider;
            }

            LeftCollider.position = new Vector3(canvasCorners[0].x, LeftCollider.position.y, LeftCollider.position.z);
            RightCollider.position = new Vector3(canvasCorners[2].x, RightCollider.position.y, RightCollider.position.z);

            // Spacing is width over columns: a width of 6 over 10 columns gives 0.6, and WorldSize
            // becomes 6 by 0.6*0.85*150 = 76.5.
            BallRadius = Mathf.Abs((canvasCorners[0].x - canvasCorners[2].x) / (sizeX));
            WorldSize = new Vector2(BallRadius * sizeX, BallRadius * 0.85f * sizeY);
        }

        public Vector3 GetBallFirstPosition(float x, float y)
        {
            // With spacing 0.6 and width 6, cell (0, 0) sits at x -2.7 and cell (1, 1) at -2.4.
            float firstX = (y % 2 == 0 ? BallRadius * 0.5f : 0) + BallRadius * x - WorldSize.x * 0.5f;
            // Row 0 starts five spacings above the shooting ball, and each row adds 0.85 of a
            // spacing; PlayerHandler.instance must be set.
            float firstY = PlayerHandler.instance.ShootingBallPos.position.y + GetDistanceShootingBall() + BallRadius * 0.85f * y;

            return new Vector3(firstX, firstY, 0);
        }

        private float GetDistanceShootingBall()
        {
            return 5f * BallRadius;
        }

        /// <summary>
        /// Scans upward from row 0, left to right, and returns the world y of the first occupied
        /// cell. Cells whose only object is a spinner or conveyor piece are passed over. Gives 0
        /// when nothing qualifies.
        /// </summary>
        public float GetLowsetBallY()
        {
            for (int j = 0; j < BallCellsGrid[0].Count; j++)
            {
                for (int i = 0; i < BallCellsGrid.Count; i++)
                {
                    if (BallCellsGrid[i][j] == null) { continue; }
                    if (BallCellsGrid[i][j].BallsInTile.Count == 0) { continue; }
                    if (BallCellsGrid[i][j].BallsInTile.Count == 1 && (BallCellsGrid[i][j].BallsInTile[0].MainType == BallBaseLogic.BallObjectType.SPINNER_BIG_EDGE || BallCellsGrid[i][j].BallsInTile[0].MainType == BallBaseLogic.BallObjectType.CONVEYOR_BELT_A ||
                        BallCellsGrid[i][j].BallsInTile[0].MainType == BallBaseLogic.BallObjectType.CONVEYOR_BELT_B ||
                        BallCellsGrid[i][j].BallsInTile[0].MainType == BallBaseLogic.BallObjectType.CONVEYOR_BELT_C ||
                        BallCellsGrid[i][j].BallsInTile[0].MainType == BallBaseLogic.BallObjectType.SPINNER_SMALL_A ||
                        BallCellsGrid[i][j].BallsInTile[0].MainType == BallBaseLogic.BallObjectType.SPINNER_SMALL_B ||
                        BallCellsGrid[i][j].BallsInTile[0].MainType == BallBaseLogic.BallObjectType.SPINNER_SMALL_C))
                    { continue; }
                    return BallCellsGrid[i][j].GetWorldPosition().y;
                }
            }
            return 0f;
        }

        /// <summary>
        /// Scans downward from the top row with no type exceptions, giving 0 for an empty grid.
        /// </summary>
        public float GetHighestBallY()
        {
            for (int j = BallCellsGrid[0].Count - 1; j >= 0; j--)
            {
                for (int i = 0; i < BallCellsGrid.Count; i++)
                {
                    if (BallCellsGrid[i][j] == null) { continue; }
                    if (BallCellsGrid[i][j].BallsInTile.Count == 0) { continue; }
                    
                    return BallCellsGrid[i][j].GetWorldPosition().y;
                }
            }
            return 0f;
        }

        /// <summary>
        /// Collects the occupied tiles below the screen's top plus a tenth of the spacing, ordered
        /// row by row from the bottom and left to right within a row.
        /// </summary>
        public List<Tile> GetVisableTiles()
        {
            List<Tile> tiles = new List<Tile>();

            float ScreenHighestY = GridMovement.instance.GetScreenHighestY() + BallRadius * 0.1f;

            for (int j = 0; j < instance.BallCellsGrid[0].Count; j++)
            {
                for (int i = 0; i < instance.BallCellsGrid.Count; i++)
                {
                    if (instance.BallCellsGrid[i][j] == null) { continue; }
                    if (instance.BallCellsGrid[i][j].BallsInTile.Count == 0) { continue; }

                    Tile tile = instance.BallCellsGrid[i][j];
                    if (tile.GetWorldPosition().y < ScreenHighestY)
                    {
                        tiles.Add(tile);
                    }
                }
            }

            return tiles;
        }
        
        /// <summary>
        /// Every occupied tile, in the same bottom-up, left-to-right order, with no screen limit.
        /// </summary>
        public List<Tile> GetAllTilesForUnconnected()
        {
            List<Tile> tiles = new List<Tile>();
            for (int j = 0; j < instance.BallCellsGrid[0].Count; j++)
            {
                for (int i = 0; i < instance.BallCellsGrid.Count; i++)
                {
                    if (instance.BallCellsGrid[i][j] == null) { continue; }
                    if (instance.BallCellsGrid[i][j].BallsInTile.Count == 0) { continue; }

                    Tile tile = instance.BallCellsGrid[i][j];
                    tiles.Add(tile);
                }
            }
            return tiles;
        }
    }
}
