/*
 * Runs one bubble-shooter level, from loading the level JSON and building the board through
 * resolving each shot, scoring, and ending in a win or a loss. Start splits the random-number text
 * and calls Create, which reads the level rules, board and objectives and then builds the grid,
 * player, grid movement and GUI in that order. Each shot passes through OnBallShooted, then
 * CalculateBallShootData, then the LogicRoutine coroutine, which steps through landing, matching,
 * falling groups and move-finish listeners. Each step waits on a shared CounterByReferance before
 * the next one starts. OnMoveFinish then chooses a win, the no-moves panel, or nothing. Tile
 * searches mark visited tiles by comparing each tile's SearchCounter against
 * Tile.GlobalSearchCounter.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using System;
using System.Collections;

namespace BubbleShooter
{
    public class GameHandler : MonoBehaviour
    {
        /// <summary>
        /// Level data shared across scenes; ReadLevelJson reads it as is unless a new JSON string
        /// is passed in.
        /// </summary>
        public static JSONNode LevelJson;
        /// <summary>
        /// Each repeat takes three moves off the level's move count in handleRulesJson.
        /// </summary>
        public static int RepeatCount;
        public static int LevelNumber;
        public static int FileLevel;
        public static StartGameBoostData BoostData;
        /// <summary>
        /// Assigned in Awake; ShootBallOnEndC reads MaxColor through it.
        /// </summary>
        public static GameHandler instance;

        public event Action<bool, bool> OnGameOver;
        public event Action<BallBaseLogic.BallObjectColor> OnMatchedBallsNonBoosts;
        public event Action<CounterByReferance> OnMoveFinishEvent;
        public event Action ResetBoostsEvent;

        /// <summary>
        /// Filled by ReadLevelJson and handed to LevelObjectives at the end of Create.
        /// </summary>
        private List<ObjectiveData> objectives;
        public TextMesh MovesText;
        public TopPanel TopBar;
        public int MaxColor;
        public int MaxMoves;
       
        public int MovesUsed;
        /// <summary>
        /// Captured when the level is won, before AddBallsLeftScore uses up the remaining moves;
        /// OnGameWin reports this value as the moves used.
        /// </summary>
        public int MovesUsedBeforeEndMissles;
        public int TargetScore;
        public int ScoreMade;
        /// <summary>
        /// Set on a win; while it is true AddScore doubles every amount.
        /// </summary>
        public bool IsGameOver;
        /// <summary>
        /// Incremented once per shot in OnBallShooted.
        /// </summary>
        public int LogicHitPhase;
        /// <summary>
        /// Cleared at the start of every LogicRoutine; HandleUnconnectedBalls starts its search
        /// from these tiles.
        /// </summary>
        public List<Tile> ChangedTiles = new List<Tile>();
        public TextAsset randomNumbersText;
        private string[] randomNumbersArr;
        private int levelSeed;
        private int randomSeed;
        /// <summary>
        /// Index offset for GetNextNumber, advanced on every call so that repeated calls walk
        /// through the number table.
        /// </summary>
        private int counter;
        public GameOverData gameOverData;
        /// <summary>
        /// Passed to the no-moves panel as an index and incremented after each showing, so the
        /// second showing gets 1.
        /// </summary>
        private int noMoreMovesCount;

        /// <summary>
        /// Creates fresh game-over data for this level and publishes the instance before any Start
        /// method can read it.
        /// </summary>
        private void Awake()
        {
            gameOverData = new GameOverData();
            instance = this;
            if (AdmobAdsImp.instance != null)
            {
                AdmobAdsImp.instance.ShowBanner();
            }
        }
        /// <summary>
        /// Subscribes to purchase notifications for as long as the component is enabled; OnDisable
        /// removes the handler again.
        /// </summary>
        private void OnEnable()
        {
            if (IAPMobile.instance != null)
            {                
                IAPMobile.instance.IAP_BOUGHT_ID_EVENT += OnIapBought;
            }
        }

        private void OnDisable()
        {
            if (IAPMobile.instance != null)
            {                
                IAPMobile.instance.IAP_BOUGHT_ID_EVENT -= OnIapBought;
            }
        }
        /// <summary>
        /// The table must be split before Create, because GetNextNumber indexes randomNumbersArr.
        /// </summary>
        void Start()
        {
            randomNumbersArr = randomNumbersText.text.Split(',');
            Create();
        }
        /// <summary>
        /// Picks an entry by counter plus levelSeed plus randomSeed, wrapped with modulo, divides
        /// it by 1000 and scales it into [min, max) with truncation. For example, an entry of 500
        /// with min 0 and max 5 gives 0.5 * 5 = 2.5, which truncates to 2.
        /// </summary>
        public int GetNextNumber(int min, int max)
        {
            int index = counter + levelSeed + randomSeed;
            counter++;
            float random = float.Parse(randomNumbersArr[index % randomNumbersArr.Length]) / 1000;
            float range = max - min;
            int toReturn = (int)(range * random + min);
            return toReturn;
        }
        /// <summary>
        /// Taking a life happens before anything is built, so a life is spent as soon as the level
        /// loads.
        /// </summary>
        void Create()
        {
            if (Common.IsHeartsActive())
                LivesManager.TakeLive();
            RandomManager.Init(0, 10000, 0);

            // Must run before GameGrid.Create, because this call fills GameGrid.instance.TileDatas
            // and the objectives list.
            ReadLevelJson();

            PlayerHandler.instance.CreateShootingPos();
            GameGrid.instance.Create();
            PlayerHandler.instance.Create();
            GridMovement.instance.Create();
            GameGui.instance.Create();

            SetUpBars();

            UpdateMovesUI();

            // Boosts and objectives are set up last, after the board, player and panels exist.
            BoostsHandler.instance.ManagedStart();
            LevelObjectives.instance.Init(objectives);
        }
        /// <summary>
        /// Looks the panels up by fixed object names; if either object is missing from the scene,
        /// Find returns null and the chained call throws.
        /// </summary>
        private void SetUpBars()
        {
            TopPanel top = GameObject.Find("CanvasWorld").transform.Find("TopPanel_1").GetComponent<TopPanel>();
            top.Activate();

            BottomPanel bottom = GameObject.Find("Canvas").transform.Find("BottomPanel").GetComponent<BottomPanel>();
            bottom.Activate();
        }
        /// <summary>
        /// The string "null" works as the default marker: when it is left as is, the static
        /// LevelJson set elsewhere is used without parsing.
        /// </summary>
        public void ReadLevelJson(string leveljson ="null")
        {
            if (leveljson != "null")
            {
                LevelJson = JSONNode.Parse(leveljson);
            }
            levelSeed = FileLevel;
            // Integer Range excludes its upper bound, so the offset is 0, 100 or 200, which shifts
            // where GetNextNumber starts in the table.
            randomSeed = UnityEngine.Random.Range(0, 3) * 100;
            handleRulesJson(LevelJson["rules"]);
            GameGrid.instance.TileDatas = ConvertJsonToTileData(LevelJson["board"]);
            objectives = GetObjectivesDataFromLevelJson(LevelJson["objs"]);
        }

        /// <summary>
        /// Reads moves, score and colors from the rules node. MaxMoves loses three per RepeatCount,
        /// and the two event modes keep 70 percent of that, truncated: 30 moves with one repeat
        /// gives 27, and then 18 in an event mode. MovesUsed is reset to zero.
        /// </summary>
        private void handleRulesJson(JSONNode json)
        {
            float oldMoves = int.Parse(json["moves"].Value);
            float _moves = int.Parse(json["moves"].Value);
            int _score = int.Parse(json["score"].Value);

            float movesFixRatio = _moves / oldMoves;
            int newTargetScore = (int)(_score * movesFixRatio);
            MaxColor = int.Parse(json["colors"].Value);
            MaxMoves = (int)_moves - RepeatCount * 3;
            if (Common.GAME_MODE == Common.EGAME_MODE.HILL_EVENT || Common.GAME_MODE == Common.EGAME_MODE.TREE_EVENT)
                MaxMoves = (int)(MaxMoves * 0.7f);
            MovesUsed = 0;
            TargetScore = newTargetScore;
        }

        /// <summary>
        /// Builds one TileData per board entry. A tile counts as existing when its M or S value is
        /// positive; a positive B value alone leaves Exist false.
        /// </summary>
        public static List<TileData> ConvertJsonToTileData(JSONNode json)
        {
            List<TileData> _tileDatas = new List<TileData>();
            for (int i = 0; i < json.Count; i++)
            {
                TileData tile = new TileData();
                tile.X = int.Parse(json[i]["X"]);
                tile.Y = int.Parse(json[i]["Y"]);                                
                int mainObject = int.Parse(json[i]["M"]);
                int frontObject = int.Parse(json[i]["S"]);
                int backObject = int.Parse(json[i]["B"]);
                tile.Exist = mainObject > 0 || frontObject > 0;
                tile.MainPlayObject = mainObject;
                tile.FrontPlayObject = frontObject;
                tile.BackPlayObject = backObject;
                _tileDatas.Add(tile);               
            }
            return _tileDatas;
        }
        /// <summary>
        /// Turns each objective entry into a type and count pair, in the order of the JSON array.
        /// </summary>
        public static List<ObjectiveData> GetObjectivesDataFromLevelJson(JSONNode json)
        {
            List<ObjectiveData> _objectivesDatas = new List<ObjectiveData>();
            for (int i = 0; i < json.Count; i++)
            {
                ObjectiveData objective = new ObjectiveData();
                objective.type = int.Parse(json[i]["type"]);
                objective.count = int.Parse(json[i]["count"]);
                _objectivesDatas.Add(objective);
            }
            return _objectivesDatas;
        }

        /// <summary>
        /// Moving the ball under BallsParent makes it travel with the grid. Each shot spends one
        /// move and clears any selected boost type.
        /// </summary>
        public void OnBallShooted(BallBaseLogic ball)
        {
            ball.GetUI().transform.SetParent(GameGrid.instance.BallsParent);
            LogicHitPhase++;
            MovesUsed++;
            UpdateMovesUI();
            BoostsHandler.instance.BoostActive = BoostsHandler.BoostsTypes.Non;
            BoostsHandler.instance.InitBoostsUI();
        }
        /// <summary>
        /// Converts the path hit points into BallsParent local space and decides where the ball
        /// lands. closestCell starts as TopCell and is kept only when every ball in that cell is
        /// pass-through. Otherwise all of the cell's balls count as hit, and a free neighbour of a
        /// hit ball is chosen instead. Bot calls stop after filling data and start no coroutine.
        /// </summary>
        public void CalculateBallShootData(ShootBallData data, bool isBot)
        {
            PlayerHandler.instance.ShowBallPath(data);
            for (int i = 0; i < data.HitPoints.Count; i++)
            {
                data.HitPoints[i] = GameGrid.instance.BallsParent.InverseTransformPoint(data.HitPoints[i]);
            }
            // When TopCell is null, closestCell stays null unless the neighbour search below finds
            // a cell.
            data.closestCell = data.TopCell;            
            if (data.TopCell != null)
            {
                // A single solid ball is enough: every ball in the cell, pass-through ones too, is
                // added to BallsHitted.
                for (int i = 0; i < data.TopCell.BallsInTile.Count; i++)
                {
                    if (!data.TopCell.BallsInTile[i].GetIsPassThrough())
                    {
                        data.BallsHitted.AddRange(data.TopCell.BallsInTile);
                        data.DidHitBall = true;
                        data.closestCell = null;
                        break;
                    }                    
                }
            }
            if (data.DidHitBall && data.closestCell == null && data.BallsHitted.Count > 0)
            {
                float closestDistance = float.MaxValue;
                BallBaseLogic ballShooted = PlayerHandler.instance.ShootingBall;
                // A multi-color bomb takes on the color of the first ball it hit.
                if (ballShooted.MainType == BallBaseLogic.BallObjectType.MULTI_COLOR_BOMB)
                {
                    (ballShooted as MultiColorBombLogic).ColorToHit = data.BallsHitted[0].ColorType;
                }
                BallBaseLogic ballHitted = null;
                // The inner loop overwrites ballHitted, so the last ball that is neither
                // pass-through nor direction-changing, in the last tile that has one, becomes the
                // anchor.
                for (int i = 0; i < data.BallsHitted.Count; i++)
                {
                    Tile tile = data.BallsHitted[i].CurrentTile;
                    if (tile == null)
                        continue;
                    for (int j = 0; j < tile.BallsInTile.Count; j++)
                    {
                        if (tile.BallsInTile[j].GetIsPassThrough() || tile.BallsInTile[j].GetChangeDirection() != BallBaseLogic.ChangeDirectionType.NON)
                            continue;
                        ballHitted = tile.BallsInTile[j];
                    }
                }
                // Of the anchor's neighbours that accept a shooting ball, the one nearest
                // BallHitPosition wins, but only when it lies within BallRadius and holds no main
                // ball or only foam. If none qualifies, closestCell stays null.
                if(ballHitted != null)
                for (int i = 0; i < ballHitted.CurrentTile.Neighbors.Count; i++)
                {
                    if (ballHitted.CurrentTile.Neighbors[i] == null)
                        continue;
                    if (!ballHitted.CurrentTile.Neighbors[i].CanAddShootingBall())
                        continue;
                    float distance = Vector3.Distance(data.BallHitPosition, ballHitted.CurrentTile.Neighbors[i].GetWorldPosition());
                    if (distance < closestDistance && distance < GameGrid.instance.BallRadius)
                    {
                        if (ballHitted.CurrentTile.Neighbors[i].GetMainBall() == null || ballHitted.CurrentTile.Neighbors[i].GetMainBall().MainType == BallBaseLogic.BallObjectType.FOAM)
                        {
                            closestDistance = distance;
                            data.closestCell = ballHitted.CurrentTile.Neighbors[i];
                        }
                    }
                }
            }            
            if (!isBot)
            {
                StartCoroutine(LogicRoutine(data));
            }
        }
        /// <summary>
        /// Runs one shot to the end. Each phase hands the shared counter to the animations it
        /// starts, and the loop does not go on until the counter reports it is finished. The order
        /// is flight, placement, hit or match, falling groups, move-finish listeners, a second
        /// falling pass, and finally the next ball and grid movement.
        /// </summary>
        private IEnumerator LogicRoutine(ShootBallData data)
        {
            ChangedTiles.Clear();
            BallBaseLogic ballShooted = PlayerHandler.instance.ShootingBall;
            CounterByReferance counter = new CounterByReferance();
            CounterByReferance trackBallCounter = new CounterByReferance();
            BallsAnimations.instance.AnimateBallShoot(ballShooted, data, data.closestCell, counter,trackBallCounter);

            // The wait ends as soon as either the flight counter or the tracking counter finishes.
            while (!counter.IsFinish() && !trackBallCounter.IsFinish())
                yield return null;

            PositionBallAfterShot(ballShooted, data.closestCell, counter);
            while (!counter.IsFinish())
                yield return null;

            // A ball with no landing cell is destroyed, except for a fireball, which never takes a
            // cell in PositionBallAfterShot.
            if (data.closestCell == null && ballShooted.MainType != BallBaseLogic.BallObjectType.FIREBALL)
            {
                ballShooted.ForceDestroy(true,false);                
            }
            else
            {
                // If any neighbour of the landing cell holds a main ball that explodes bubbles on
                // hit, the shot ball is destroyed and no match is looked for.
                bool destroyBall = false;
                if(ballShooted.CurrentTile != null)
                for (int i = 0; i < ballShooted.CurrentTile.Neighbors.Count; i++)
                {
                        if (data.closestCell.Neighbors[i].GetMainBall() == null)
                            continue;
                        if (data.closestCell.Neighbors[i].GetMainBall().GetExplodeBubbleOnHit())
                        {
                            destroyBall = true;
                        }                    
                }
                if (destroyBall)
                {
                    ballShooted.ForceDestroy(true, false);
                }
                else
                {
                    bool matchMade = CalculateMatch(data, ballShooted, counter);
                    while (!counter.IsFinish())
                        yield return null;
                    // With no match, the ball plays its settle effect and every ball in the
                    // neighbouring tiles shakes away from it, and the counter tracks those shakes.
                    if (!matchMade)
                    {
                        ballShooted.GetUI().OnPositionNoMatch();
                        for (int i = 0; ballShooted.CurrentTile != null && i < ballShooted.CurrentTile.Neighbors.Count; i++)
                        {
                            for (int j = 0; j < ballShooted.CurrentTile.Neighbors[i].BallsInTile.Count; j++)
                            {
                                ballShooted.CurrentTile.Neighbors[i].BallsInTile[j].OnNearShake(ballShooted.GetUI().transform.position, counter);
                            }
                        }
                    }
                }
            }
            // Detaches and drops any groups that lost their hold after the hits.
            bool ballFallDown = HandleUnconnectedBalls(counter);
            while (!counter.IsFinish())
                yield return null;

            // Listeners may start animations on the counter, so the routine waits for it again.
            if (OnMoveFinishEvent != null)
                OnMoveFinishEvent(counter);
            while (!counter.IsFinish())
                yield return null;

            // A second pass also drops groups that became unconnected through anything the
            // move-finish listeners changed.
            bool ballFallDownT = HandleUnconnectedBalls(counter);
            while (!counter.IsFinish())
                yield return null;

            // The next ball is created only after all board changes have settled, and OnMoveFinish
            // runs last, so the win and loss checks see the final board.
            PlayerHandler.instance.CreateShootingBall();
            GridMovement.instance.CalculateMovementDown(null);
            if (PlayerHandler.instance.IsBoostActive)
            {
                PlayerHandler.instance.OnBoostFired();
            }
            OnMoveFinish();
        }
        /// <summary>
        /// Snaps the ball to the centre of the chosen cell, registers it on that tile and enables
        /// its collider so that later shots can hit it. Null cells and fireballs are left
        /// untouched.
        /// </summary>
        public void PositionBallAfterShot(BallBaseLogic shootingBall, Tile cell, CounterByReferance counter)
        {
            if (cell == null)
                return;
            if (shootingBall.MainType == BallBaseLogic.BallObjectType.FIREBALL)
                return;
            shootingBall.GetUI().transform.SetParent(GameGrid.instance.BallsParent, false);
            shootingBall.GetUI().transform.position = cell.GetWorldPosition();
            shootingBall.SetTile(cell);
            shootingBall.GetUI().GetComponent<CircleCollider2D>().enabled = true;
            var particles = PlayerHandler.instance.BallTrail.GetComponentsInChildren<ParticleSystem>();
            foreach(ParticleSystem particle in particles)
            {
                // StopEmitting lets particles already emitted finish their lifetime instead of
                // vanishing at once.
                particle.Stop(true, ParticleSystemStopBehavior.StopEmitting);
            }
        }

        /// <summary>
        /// Any purchase made during the level is recorded for the game-over report.
        /// </summary>
        private void OnIapBought(string id)
        {
            gameOverData.boughtCoins = true;
        }
        /// <summary>
        /// A win takes precedence over running out of moves. The moves left are then shot off
        /// through AddBallsLeftScore, and OnGameWin runs only after the last of those shots.
        /// </summary>
        private void OnMoveFinish()
        {
            if (LevelObjectives.instance.DidWin())
            {
                MovesUsedBeforeEndMissles = MovesUsed;
                IsGameOver = true;
                AddBallsLeftScore(OnGameWin);
            }
            else if (GetMovesLeft() <= 0)
            {
                NoMovesPanel.instnace.ShowWithIndex(noMoreMovesCount, LevelNumber);
                noMoreMovesCount++;
            }
            else
            {

            }
        }

        /// <summary>
        /// Saves win progress in PlayerPrefs and fills gameOverData for the panel. A reward is
        /// given when the level is a multiple of 3 and higher than the stored maximum: level 6 with
        /// "mlc" at 5 gives a reward, while replaying level 6 does not.
        /// </summary>
        public void OnGameWin()
        {
            if (OnGameOver != null)
                OnGameOver(true, true);

            int maxLevelCompleted = PlayerPrefs.GetInt("mlc");
            bool reward = LevelNumber % 3 == 0 && LevelNumber > maxLevelCompleted;
            if (maxLevelCompleted < LevelNumber)
                PlayerPrefs.SetInt("mlc", LevelNumber);

            int savedStars = PlayerPrefs.GetInt("lsta" + Common.GetCurrentGameModePrefix() + LevelNumber);
            int savedScore = PlayerPrefs.GetInt("lsco" + Common.GetCurrentGameModePrefix() + LevelNumber);
            // Only improvements count: with 1 star saved and 3 earned, the delta is 2 and 3 is
            // saved. Replaying for fewer stars leaves the delta at 0.
            int starsDelta = 0;
            if (savedStars < GetStarsCount())
            {
                starsDelta = GetStarsCount() - savedStars;
                PlayerPrefs.SetInt("lsta" + Common.GetCurrentGameModePrefix() + LevelNumber, GetStarsCount());
            }
            // Star-league progress is sent only from level 6 onward.
            if (starsDelta > 0 && LevelNumber > 5)
            {
                EventStarLeague.SendStarDelta(starsDelta);
                EventStarLeagueMapButton.STAR_DELTA = starsDelta;
            }
            if (Common.GAME_MODE == Common.EGAME_MODE.HILL_EVENT)
                EventHillManager.LastWinStarsDelta = starsDelta;
            if (Common.GAME_MODE == Common.EGAME_MODE.NORMAL)
                EventChestStars.LastWinStarsDelta = starsDelta;
            if (Common.GAME_MODE == Common.EGAME_MODE.NORMAL)
                EventChestStars.LastWinLevel = LevelNumber;
            if (savedScore < ScoreMade)
                PlayerPrefs.SetInt("lsco" + Common.GetCurrentGameModePrefix() + LevelNumber, ScoreMade);
            EventChestStars.AddProgress(starsDelta);

            gameOverData.win = true;
            gameOverData.reward = reward;
            gameOverData.score = ScoreMade;
            gameOverData.movesUsed = MovesUsedBeforeEndMissles;

            // The stored loss count applies only when the last loss was on this same level;
            // otherwise the report shows zero tries.
            int levelNum = PlayerPrefs.GetInt("looslvl" + Common.GetCurrentGameModePrefix());
            int losesCount = PlayerPrefs.GetInt("looscou" + Common.GetCurrentGameModePrefix());
            losesCount = (LevelNumber != levelNum) ? 0 : losesCount;
            gameOverData.trysToWin = losesCount;
            GameOverPanel.instnace.SetUp(gameOverData);
        }
        /// <summary>
        /// Giving back moves works by lowering MovesUsed, which raises GetMovesLeft by the same
        /// amount.
        /// </summary>
        public void OnMoreMoves(int amount)
        {
            MovesUsed -= amount;
            UpdateMovesUI();            
            gameOverData.boughtMoves = true;
        }
        /// <summary>
        /// Reports a loss and counts it in PlayerPrefs. Losing again on the same level adds one to
        /// the count, while a loss on a different level starts it again at 1.
        /// </summary>
        public void OnDidntGetMoreMoves()
        {
            if (OnGameOver != null)
                OnGameOver(false, true);

            int levelNum = PlayerPrefs.GetInt("looslvl" + Common.GetCurrentGameModePrefix());
            int losesCount = PlayerPrefs.GetInt("looscou" + Common.GetCurrentGameModePrefix());
            losesCount = (LevelNumber == levelNum) ? losesCount + 1 : 1;
            PlayerPrefs.SetInt("looslvl" + Common.GetCurrentGameModePrefix(), LevelNumber);
            PlayerPrefs.SetInt("looscou" + Common.GetCurrentGameModePrefix(), losesCount);
            GameOverPanel.instnace.SetUp(false, false, ScoreMade, MovesUsed, 0);
        }
        /// <summary>
        /// A restart counts as a loss only after at least 5 moves, using the same per-level counter
        /// as OnDidntGetMoreMoves.
        /// </summary>
        public void OnRestart()
        {
            if (MovesUsed < 5)
                return;
            int levelNum = PlayerPrefs.GetInt("looslvl" + Common.GetCurrentGameModePrefix());
            int losesCount = PlayerPrefs.GetInt("looscou" + Common.GetCurrentGameModePrefix());
            losesCount = (LevelNumber == levelNum) ? losesCount + 1 : 1;            
            PlayerPrefs.SetInt("looslvl" + Common.GetCurrentGameModePrefix(), LevelNumber);
            PlayerPrefs.SetInt("looscou" + Common.GetCurrentGameModePrefix(), losesCount);
        }
        /// <summary>
        /// Collects the tiles to hit and calls OnHit on each with the shared counter; the result is
        /// true when any tile was collected. Neighbours whose balls explode on hit are always
        /// included. A normal ball adds its same-color cluster only when the cluster has 3 or more
        /// tiles, for example itself and two touching reds. A boost ball adds its own tile and the
        /// tiles of every ball it hit.
        /// </summary>
        private bool CalculateMatch(ShootBallData data, BallBaseLogic ball, CounterByReferance counter)
        {
            List<Tile> tilesToClear = new List<Tile>();            
            List<Tile> tilesForMatch = new List<Tile>();
            for (int i = 0; ball.CurrentTile != null && i < ball.CurrentTile.Neighbors.Count; i++)
            {
                Tile tile = ball.CurrentTile.Neighbors[i];
                List<BallBaseLogic> balls = tile.BallsInTile;
                for (int j = 0; j < balls.Count; j++)
                {
                    if (balls[j].GetExplodeOnHit() && tilesToClear.Contains(tile) == false)
                    {
                        if (balls[j].MainType == BallBaseLogic.BallObjectType.MULTI_COLOR_BOMB)
                        {
                            (balls[j] as MultiColorBombLogic).ColorToHit = ball.ColorType;
                        }
                        tilesToClear.Add(tile);
                    }
                }
            }
            // Each tile in the cluster raises the matched-color event, even when the cluster is
            // too small to clear.
            if (!ball.GetIsBoost())
            {
                tilesForMatch.AddRange(GetNearTilesColorMatch(ball.CurrentTile));
                for (int i = 0; i < tilesForMatch.Count; i++)
                {
                    BallBaseLogic _ball = tilesForMatch[i].GetBallForColorMatch();
                    if (_ball != null && OnMatchedBallsNonBoosts != null)
                        OnMatchedBallsNonBoosts(_ball.ColorType);
                }
            }
            else
            {
                if (ball.CurrentTile != null && tilesToClear.Contains(ball.CurrentTile) == false)
                    tilesToClear.Add(ball.CurrentTile);
                for (int i = 0; i < data.BallsHitted.Count; i++)
                {
                    BallBaseLogic _ball = data.BallsHitted[i];
                    if (_ball == ball)
                        continue;
                    if (tilesToClear.Contains(_ball.CurrentTile) == false)
                        tilesToClear.Add(_ball.CurrentTile);
                }
            }
            // The cluster includes the shot ball's own tile, so a count of 3 means the shot ball
            // plus two others.
            if (!ball.GetIsBoost() && tilesForMatch.Count >= 3)
            {                
                for (int i = 0; i < tilesForMatch.Count; i++)
                {
                    if (tilesToClear.Contains(tilesForMatch[i]) == false)
                        tilesToClear.Add(tilesForMatch[i]);
                }                
            }
            BallBaseLogic shootBall = ball; 
            for (int i = 0; i < tilesToClear.Count; i++)
            {
                if(tilesToClear[i] != null)
                {
                    tilesToClear[i].OnHit(shootBall, counter);
                }
            }            
            return tilesToClear.Count > 0;
        }

        /// <summary>
        /// Incrementing the global counter marks every tile as unvisited without clearing any
        /// per-tile state.
        /// </summary>
        private List<Tile> GetNearTilesColorMatch(Tile source)
        {
            Tile.GlobalSearchCounter++;
            List<Tile> tiles = new List<Tile>();
            GetNearTilesColorMatchRecursive(source,tiles);
            return tiles;
        }
        /// <summary>
        /// Flood-fills from source. A tile is added when it has a main ball. A tile holding a chain
        /// lock is added but does not spread further. The search moves to a neighbour only when its
        /// color-match ball has the same color and source's main ball can be used for color
        /// matching.
        /// </summary>
        private void GetNearTilesColorMatchRecursive(Tile source, List<Tile> tiles)
        {
            if (source.SearchCounter == Tile.GlobalSearchCounter)
                return;
            source.SearchCounter = Tile.GlobalSearchCounter;
            BallBaseLogic colorBall = source.GetMainBall();
            if (colorBall == null)
                return;
            tiles.Add(source);
            for (int i = 0; i < source.BallsInTile.Count; i++)
            {
                if (source.BallsInTile[i].MainType == BallBaseLogic.BallObjectType.CHAIN_LOCK)
                    return;
            }
            for (int i = 0; i < source.Neighbors.Count; i++)
            {
                BallBaseLogic ball = source.Neighbors[i].GetBallForColorMatch();
                if (ball == null)
                    continue;
                if (colorBall.ColorType == ball.ColorType && colorBall.GetCanBeUsedForColorMatch())
                {                    
                    GetNearTilesColorMatchRecursive(source.Neighbors[i],tiles);
                }
            }
        }

        /// <summary>
        /// Finds every connected group among the grid's candidate tiles, drops the groups that
        /// contain a tile that blocks falling, and makes each remaining tile fall, passing along
        /// the group's lowest Y. Returns true when at least one group fell.
        /// </summary>
        private bool HandleUnconnectedBalls(CounterByReferance counter)
        {
            Tile.GlobalSearchCounter++;
            List<Tile> tilesFilled = new List<Tile>();
            // This walk shares the counter value set above; GetConnectedGroups then increments it
            // again, so its own search starts with no tile marked.
            for (int i = 0; i < ChangedTiles.Count; i++)
            {
                GetNonEmptyChangedNeighbors(ChangedTiles[i], tilesFilled);
                
            }            
            List<ConnectedGroupList> TilesFillGroups = GetConnectedGroups(GameGrid.instance.GetAllTilesForUnconnected());
            for (int i = TilesFillGroups.Count - 1; i >= 0; i--)
            {
                if (!TilesFillGroups[i].CanFallDown)
                {
                    TilesFillGroups.RemoveAt(i);
                }
            }
            for (int i = 0; i < TilesFillGroups.Count; i++)
            {
                // lowestY is the smallest Y in the group and is passed to every tile of that
                // group.
                int lowestY = int.MaxValue;
                for (int j = 0; j < TilesFillGroups[i].tilesList.Count; j++)
                {
                    lowestY = TilesFillGroups[i].tilesList[j].Y < lowestY ? TilesFillGroups[i].tilesList[j].Y : lowestY;
                }
                for (int j = 0; j < TilesFillGroups[i].tilesList.Count; j++)
                {
                    TilesFillGroups[i].tilesList[j].OnBallFall(counter, lowestY);
                }
            }
            return TilesFillGroups.Count > 0;
        }

        /// <summary>
        /// Starting from a changed tile, spreads through tiles that are empty for falling and
        /// collects the first non-empty tiles that border them. A non-empty neighbour is added only
        /// when it has a main ball.
        /// </summary>
        private void GetNonEmptyChangedNeighbors(Tile source, List<Tile> tiles)
        {
            if (source.SearchCounter == Tile.GlobalSearchCounter)
                return;
            source.SearchCounter = Tile.GlobalSearchCounter;
            if (!source.IsEmptyForFall())
            {
                tiles.Add(source);
                return;
            }
            for (int i = 0; i < source.Neighbors.Count; i++)
            {
                if (source.Neighbors[i].IsEmptyForFall())
                {
                    GetNonEmptyChangedNeighbors(source.Neighbors[i], tiles);
                }
                else
                {
                    if (source.Neighbors[i].SearchCounter == Tile.GlobalSearchCounter)
                        continue;
                    source.Neighbors[i].SearchCounter = Tile.GlobalSearchCounter;
                    BallBaseLogic ball = source.Neighbors[i].GetMainBall();
                    if (ball == null)
                        continue;
                    tiles.Add(source.Neighbors[i]);
                }
            }            
        }
        /// <summary>
        /// One counter increment covers the whole loop, so a tile already taken into a group is
        /// skipped by later starts. Each group is therefore a separate connected set of non-empty
        /// tiles, and a start on an empty tile gives an empty list, which is dropped.
        /// </summary>
        private List<ConnectedGroupList> GetConnectedGroups(List<Tile> tiles)
        {
            Tile.GlobalSearchCounter++;
            List<ConnectedGroupList> groups = new List<ConnectedGroupList>();
            for (int i = 0; i < tiles.Count; i++)
            {
                Tile Tile = tiles[i];
                ConnectedGroupList list = new ConnectedGroupList();
                GetConnectedGroupsRecursive(Tile, list);
                if (list.tilesList.Count > 0)
                {
                    groups.Add(list);
                }
            }
            return groups;
        }
        /// <summary>
        /// Depth-first walk; empty tiles are marked as visited but end the walk, so groups never
        /// connect through an empty gap.
        /// </summary>
        private void GetConnectedGroupsRecursive(Tile source, ConnectedGroupList list)
        {
            if (source.SearchCounter == Tile.GlobalSearchCounter)
                return;
            source.SearchCounter = Tile.GlobalSearchCounter;
            if (source.IsEmptyForFall())
                return;
            list.Add(source);
            for (int i = 0; i < source.Neighbors.Count; i++)
            {
                GetConnectedGroupsRecursive(source.Neighbors[i], list);
            }
        }

        /// <summary>
        /// Can go below zero if MovesUsed passes MaxMoves.
        /// </summary>
        private int GetMovesLeft()
        {
            return MaxMoves - MovesUsed;
        }
        public void UpdateMovesUI()
        {
            MovesText.text = GetMovesLeft().ToString();
        }
       
        /// <summary>
        /// Adds the score, fills the bar against 1.5 times the target score and animates each star
        /// whose threshold this gain crosses. With target 1000, star one sits at 300, so moving
        /// from 250 to 320 animates it.
        /// </summary>
        public void OnScoreMade(Vector3 worldPosition, int scoreAmount,bool ignoreEffect)
        {
            if (!ignoreEffect)
                CreateAddScoreText(worldPosition, scoreAmount);
            int scoreBefore = ScoreMade;
            ScoreMade += scoreAmount;
            TopBar.SetScoreBarFill(ScoreMade / (TargetScore* 1.5f));
            TopBar.ScoreText.text = ScoreMade.ToString();
            int[] starsScore = GetStarsScore();
            for (int i = 0; i < TopBar.StarsUI.Length; i++)
            {
                if (starsScore[i] >= scoreBefore && ScoreMade > starsScore[i])
                {
                    StartCoroutine(AnimateStars(TopBar.StarsUI[i]));
                }
            }
        }
        /// <summary>
        /// Counts the thresholds reached, inclusive: with target 1000, a score of 700 gives 2
        /// stars.
        /// </summary>
        public int GetStarsCount()
        {
            int toReturn = 0;
            int[] starsScore = GetStarsScore();
            for (int i = 0; i < starsScore.Length; i++)
            {
                if (starsScore[i] <= ScoreMade)
                    toReturn++;
            }
            return toReturn;
        }
        /// <summary>
        /// Over 0.8 seconds the scale grows to double during the first half and returns to the
        /// start scale during the second half.
        /// </summary>
        IEnumerator AnimateStars(Transform tran)
        {
            Vector3 startScale = tran.localScale;
            Vector3 targetScale = startScale * 2;
            float startTime = Time.time;
            float normalizeTime = 0;
            while (normalizeTime < 1)
            {
                normalizeTime = (Time.time - startTime) / 0.8f;
                if (normalizeTime < 0.5f)
                {
                    tran.localScale = Vector3.Lerp(startScale, targetScale, normalizeTime * 2);
                }
                else
                {
                    tran.localScale = Vector3.Lerp(targetScale, startScale, (normalizeTime - 0.5f) * 2);
                }
                yield return null;
            }
        }
        /// <summary>
        /// Star thresholds are 30, 70 and 120 percent of the target score, truncated; a target of
        /// 1000 gives 300, 700 and 1200.
        /// </summary>
        public int[] GetStarsScore()
        {
            return new int[] { (int)(TargetScore * 0.3f), (int)(TargetScore * 0.7f), (int)(TargetScore * 1.2f) };
        }

        /// <summary>
        /// OnScoreMade is told to skip its own popup, so the popup created here shows the amount
        /// after any doubling.
        /// </summary>
        public void AddScore(int scoreToAdd, Vector3 position, bool world)
        {            
            if (IsGameOver)
                scoreToAdd *= 2;
            OnScoreMade(position, scoreToAdd,true);
            CreateAddScoreText(position, scoreToAdd);
        }
        /// <summary>
        /// Rotates through the shared color list for score popups; the index is incremented before
        /// use, so with more than one color the first popup uses index 1.
        /// </summary>
        int mLastColorIndex;
        public void CreateAddScoreText(Vector3 position, int amount)
        {
            float scale = 0.1f;
            // The object comes from a reference pool and is only deactivated when its animation
            // ends, never destroyed.
            GameObject GO = ReferanceHandler.Get(ReferanceHandler.instance.ScoreText);
            GO.SetActive(true);
            position += Vector3.forward;
            GO.transform.position = position;
            GO.transform.localScale = Vector3.one * scale;
            TextMesh text = GO.GetComponent<TextMesh>();
            text.GetComponent<Renderer>().sortingOrder = 100;
            mLastColorIndex++;
            mLastColorIndex = mLastColorIndex == ReferanceHandler.instance.TextColor.Length ? 0 : mLastColorIndex;
            text.color = ReferanceHandler.instance.TextColor[mLastColorIndex];
            text.text = "+"+amount;
            StartCoroutine(CreateAddScoreTextC(text));
        }
        /// <summary>
        /// Grows the popup to double scale over 0.8 seconds and fades its alpha to zero during the
        /// second half, then hides it.
        /// </summary>
        private IEnumerator CreateAddScoreTextC(TextMesh text)
        {
            Vector3 startScale = text.transform.localScale;
            Vector3 targetScale = startScale * 2;
            float startTime = Time.time;
            float normalizeTime = 0;
            Color startColor = text.color;
            Color endColor = startColor;
            endColor.a = 0;
            while (normalizeTime < 1)
            {
                normalizeTime = (Time.time - startTime) / 0.8f;
                text.transform.localScale = Vector3.Lerp(startScale, targetScale, normalizeTime);
                if (normalizeTime > 0.5f)
                {
                    text.color = Color.Lerp(startColor,endColor, (normalizeTime - 0.5f) * 2);
                }
                yield return null;
            }

            text.gameObject.SetActive(false);
        }
        /// <summary>
        /// Uses up each remaining move as a scheduled end-of-level shot, with the delay growing by
        /// 0.05 seconds per shot. With 4 moves left, the delays are 0.05, 0.10, 0.15 and 0.20
        /// seconds. Only the final shot, at movesLeft 0, carries onFinish, and with no moves left
        /// onFinish runs at once.
        /// </summary>
        private void AddBallsLeftScore(Action onFinish)
        {
            int movesLeft = MaxMoves - MovesUsed;
            int maxMovesLeft = movesLeft;

            if (movesLeft > 0)
            {
                while (movesLeft > 0)
                {
                    MovesUsed++;
                    movesLeft = MaxMoves - MovesUsed;
                    if(movesLeft == 0)
                        ShootBallOnEnd(movesLeft, onFinish, maxMovesLeft);
                    else
                        ShootBallOnEnd(movesLeft, null, maxMovesLeft);
                }
            }
            else if (movesLeft <= 0)
            {
                onFinish();
            }
        }
        /// <summary>
        /// The delay is based on the shot's position in the sequence, so the shots start one after
        /// another.
        /// </summary>
        public void ShootBallOnEnd(int movesLeft, Action onFinish, int maxMovesLeft)
        {
            StartCoroutine(ShootBallOnEndC((maxMovesLeft - movesLeft) * 0.05f, onFinish,movesLeft));            
        }
        /// <summary>
        /// Creates a normal bubble at the shooting position with a random color offset by one and
        /// its collider off. It moves the bubble in a random direction toward the lowest shooting
        /// height, for a random distance of 3 to 8 units over 0.5 seconds, then force-destroys it.
        /// Only then does it call onFinish, if one was given.
        /// </summary>
        private IEnumerator ShootBallOnEndC(float delay,Action onFinish,int movesLeft)
        {
            yield return new WaitForSeconds(delay);
            UpdateMovesUI();
            BallBaseUI ball = GameGrid.CommonCreateBall(BallBaseLogic.BallObjectType.NORMAL_BUBBLE, (BallBaseLogic.BallObjectColor)(RandomManager.GetRandom(0,instance.MaxColor) + 1), null).GetUI();
            ball.transform.position = PlayerHandler.instance.ShootingBallPos.position;
            ball.GetComponent<CircleCollider2D>().enabled = false;
            float randomX = UnityEngine.Random.Range(-0.3f, 0.3f);
            Vector3 startPos = ball.transform.position;
            Vector3 directionPos = new Vector3(randomX, InputHandler.instance.GetLowestShootY(), ball.transform.position.z);
            Vector3 direction = (directionPos - startPos).normalized;
            Vector3 targetPos = startPos + direction * UnityEngine.Random.Range(3, 8);
            float startTime = Time.time;
            float normalizeTime = 0;
            while (normalizeTime < 1)
            {
                normalizeTime = (Time.time - startTime) / 0.5f;
                ball.transform.localPosition = Vector3.Lerp(startPos, targetPos, normalizeTime);
                yield return null;
            }
            ball.logicBase.ForceDestroy(true,false);
            if (onFinish != null)
            {
                onFinish();
            }
        }

        /// <summary>
        /// Lets listeners reset their boost state; nothing in this class raises it by itself.
        /// </summary>
        public void ResetBoosts()
        {
            if (ResetBoostsEvent != null)
                ResetBoostsEvent();
        }

        void Update()
        {

        }
    }
    /// <summary>
    /// A group of connected tiles gathered by GetConnectedGroupsRecursive; it remembers whether any
    /// of its tiles blocks falling.
    /// </summary>
    public class ConnectedGroupList
    {
        public bool CanFallDown;
        public List<Tile> tilesList;
        public ConnectedGroupList()
        {
            CanFallDown = true;
            tilesList = new List<Tile>();
        }
        /// <summary>
        /// Once a tile that blocks falling is added, CanFallDown stays false for the whole group,
        /// and HandleUnconnectedBalls leaves that group in place.
        /// </summary>
        public void Add(Tile tile)
        {
            if (CanFallDown && tile.GetIsBlockFallDown())                
                CanFallDown = false;
            tilesList.Add(tile);
        }
    }
}
