/*
 * Runs one level of a match-three board from loading to the result. It reads the level JSON into a
 * move limit, a target score and tile data, builds the board, and turns touch input into swaps. A
 * valid swap feeds StartLogic, which repeats DestroyAndMoveRecursive, StartDestroy and
 * StartMovmentNew until a pass finds no changed tile. The OnFallDownFinish listeners may then ask
 * for more passes before OnMoveFinish chooses between win, loss, shuffle or the next move. Nearly
 * every step is queued as a TasksManager task gated on a CounterByReferance, so the ++/-- pairs
 * around each action decide what may run next.
 */
using SimpleJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TileData = BlockBlastTwo.TileData;

namespace MatchThreeTwo
{
    /// <summary>
    /// Singleton MonoBehaviour reached through instance. The board, objectives, boosts and tiles
    /// call back into it through OnTileChanged, OnTileFree, OnPlayobjectDestroyed and OnScoreMade,
    /// and its events let other components hook into each move's start, its refill phases and its
    /// end. The static fields outlive the scene, so a caller sets them before the level scene loads
    /// and Create reads them again for every level.
    /// </summary>
    public class GameHandler : MonoBehaviour
    {
        /// <summary>
        /// Parsed level definition used by ReadLevelJson. Create passes the literal "null", which
        /// tells ReadLevelJson to keep this static as it is, so it must already hold the level
        /// before the scene starts.
        /// </summary>
        public static SimpleJSON.JSONClass LevelJson;
        /// <summary>
        /// Each repeat costs two moves: handleRulesJson subtracts 2 × RepeatCount from the level's
        /// moves, so a 30-move level with RepeatCount 2 gives MaxMoves 26.
        /// </summary>
        public static int RepeatCount = 0;
        /// <summary>
        /// Level index used in the per-mode PlayerPrefs keys, in the reward rule (multiples of 3),
        /// for the first-level tutorial finger, and in the easing thresholds of
        /// ManipulatefallingObjects.
        /// </summary>
        public static int LevelNumber = 0;
        /// <summary>
        /// Only passed to analytics when the level starts.
        /// </summary>
        public static int FileLevel = 0;
        public static StartGameBoostData BoostData;

        /// <summary>
        /// One transform per star. OnScoreMade reads GetStarsScore at the same index, and that
        /// method always returns three thresholds, so this array must hold no more than three
        /// entries.
        /// </summary>
        public Transform[] StarsUI;
        /// <summary>
        /// Shows MaxMoves - MovesUsed; UpdateMovesUI turns it red at five moves or fewer and back
        /// to MovesTextColorStart above that.
        /// </summary>
        public Text MovesText;
        public TopPanel TopBar;


        /// <summary>
        /// Moves left is always MaxMoves - MovesUsed. Bought moves (OnMoreMoves) lower MovesUsed
        /// instead of raising MaxMoves, and the end-game conversion raises MovesUsed once for each
        /// missile it launches.
        /// </summary>
        public int MaxMoves = 0;
        public int MovesUsed = 0;

        /// <summary>
        /// Copy of MovesUsed taken the first time a win is seen, before GameEndBoosts spends the
        /// remaining moves on missiles; this is the count reported in gameOverData.movesUsed.
        /// </summary>
        public int MovesUsedBeforeEndMissles = 0;
        /// <summary>
        /// Score goal after handleRulesJson scales it by the level's moves. Star thresholds are
        /// 30%, 70% and 120% of it, and the score bar fills against 150% of it.
        /// </summary>
        public int TargetScore = 0;
        public int ScoreMade = 0;
        /// <summary>
        /// Input gate. It is cleared at the start of every move, when a boost is applied and during
        /// the shuffle animation, and set again by OnMoveFinish when a move is possible, after a
        /// rejected swap, or at the end of a shuffle.
        /// </summary>
        public bool CanClick = false;
        /// <summary>
        /// When set, visual work is skipped (moves text, score popups, star animation, combine
        /// effects, near-boost effects, shuffle snapping) and OnMoveFinish returns on running out
        /// of moves without opening the no-moves panel or counting it.
        /// </summary>
        public bool OnlyLogic = false;
        /// <summary>
        /// When set, panels, hint animation, the tutorial, saved progress, loss counting and most
        /// effects are skipped. Create sets it to false at the start of every level.
        /// </summary>
        public bool BotActive = false;
        [HideInInspector]
        public float MoveDownSpeed = 0.08f;
        /// <summary>
        /// Set from the level's "Mease" field; true only when that field parses to 1.
        /// </summary>
        public bool EnableEaseAtLevel = false;
        /// <summary>
        /// 1, 0 or -1 from the level's "Hmode" letter e, m or h; handleRulesJson adds 3 moves per
        /// step, so "e" gives 3 extra moves and "h" 3 fewer.
        /// </summary>
        public int HardnessLevel = 0;
        /// <summary>
        /// Counts logic passes since Awake: each StartLogic call and each DestroyAndMoveRecursive
        /// pass that has changed tiles adds one.
        /// </summary>
        public static int LogicCount = 0;

        /// <summary>
        /// Number of colours in play; random colours are drawn from 1 to MaxColor. Set from the
        /// level's "colors" rule and raised to 6 once the level is won, so end-game refills may use
        /// all six.
        /// </summary>
        public int MaxColor = 4;

        /// <summary>
        /// Objective list parsed from the level's "objs" object; Create hands it to LevelObjectives
        /// after the board exists.
        /// </summary>
        private List<ObjectiveData> objectives;
        /// <summary>
        /// Set the first time OnMoveFinish sees a win. From then on OnScoreMade doubles every
        /// score, and later wins skip the message and call GameEndBoosts directly.
        /// </summary>
        private bool BeforeBoostsCall = false;
        /// <summary>
        /// Blocks item-collect event progress in OnPlayobjectDestroyed. It is set after a win and
        /// whenever a colour-changer combo turns tiles into new boosts, so boosts destroyed during
        /// those sequences are not counted as collected.
        /// </summary>
        private bool dontSendItemCollectEvent = false;

        /// <summary>
        /// Result data: purchase flags are set during play, and OnGameWin fills in the rest before
        /// handing it to GameOverPanel.
        /// </summary>
        public GameOverData gameOverData;

        /// <summary>
        /// Set in Awake; the most recently awakened handler is the one other components reach.
        /// </summary>
        public static GameHandler instance;

        /// <summary>
        /// Fired by every StartLogic call, including chained passes from fall-down listeners and
        /// the end-game boosts, not only by player moves.
        /// </summary>
        public event Action OnMoveStart;
        public event Action OnMoveFinishEvent;
        /// <summary>
        /// Fired when OnMoveFinish gives input back after a move.
        /// </summary>
        public event Action OnCanClick;
        /// <summary>
        /// Fired after the board, objectives and boosts are set up, before effects are cached and
        /// the start shuffle runs.
        /// </summary>
        public event Action OnCreateGameFinish;
        /// <summary>
        /// OnFallDownFinishRecursive and OnPhaseFinish fire after every refill wave has finished
        /// moving, just before the next cascade pass starts.
        /// </summary>
        public event Action OnFallDownFinishRecursive;
        public event Action OnPhaseFinish;
        public event Action OnPlayerMoveEvent;
        /// <summary>
        /// Raised with (true, false) when OnMoveFinish first sees a win, (false, true) when moves
        /// run out or the level is lost, and (true, true) from OnGameWin at the very end.
        /// </summary>
        public event Action<bool, bool> OnGameOver;

        /// <summary>
        /// Handlers run from priority 8 down to 0 whenever a play object is destroyed; a handler
        /// that sets fillConsumed on that object stops the rest and skips the item-collect event.
        /// </summary>
        public List<PlayobjectDestroyedEvent> OnPlayobjectDestroyedEvents = new List<PlayobjectDestroyedEvent>();
        [HideInInspector]
        public Dictionary<object, Func<CounterByReferance, bool, List<Tile>, bool>> OnFallDownFinish = new Dictionary<object, Func<CounterByReferance, bool, List<Tile>, bool>>();

        [HideInInspector]
        public List<Tile> FreeTiles = new List<Tile>();


        public Color MovesTextColorStart;
        /// <summary>
        /// Number of times the player ran out of moves on this level. It is passed to the no-moves
        /// panel and subtracted from the easing interval, so help arrives sooner after each
        /// purchase of moves.
        /// </summary>
        private int noMoreMovesCount = 0;


        public GameObject EndGameItemsParticels;

        public CheerText cheerText;
        /// <summary>
        /// Static, so the three-step cheer rotation (index modulo 3) carries over to the next level
        /// instead of starting again.
        /// </summary>
        private static int cheerTextIndex = 0;

        /// <summary>
        /// Per-move tallies used by the cheer condition; both are reset at the end of every
        /// OnMoveFinish and in OnMoreMoves.
        /// </summary>
        public int matchesMade = 0;
        public int objectiveAdvanced = 0;


        #region old regions

        /// <summary>
        /// Touch-down count compared with the value stored when a swap fires. While the two are
        /// equal, the current drag has already produced a move, so later movement and the release
        /// of that drag are ignored until a new touch-down.
        /// </summary>
        private int touchDownCounter = 0;
        private int lastTouchDownCounter = 0;
        /// <summary>
        /// Starts at -5 so the cheer's "more than 5 moves since last shown" test already passes
        /// after the first move: |1 - (-5)| = 6.
        /// </summary>
        private int lastShowenMove = -5;


        /// <summary>
        /// Tiles picked during the current drag. It becomes null when cleared and is rebuilt on the
        /// next pick.
        /// </summary>
        public List<Tile> SelectedTiles = new List<Tile>();
        /// <summary>
        /// Tiles whose content changed and must be searched for matches on the next
        /// DestroyAndMoveRecursive pass. Each pass copies and empties it, so changes made during
        /// that pass wait for the following pass.
        /// </summary>
        public List<Tile> ChangedTiles = new List<Tile>();

        /// <summary>
        /// Held open by StartLogic and released by the DestroyAndMoveRecursive pass that starts
        /// with no changed tiles; its release ends the cascade and lets the listener chain run.
        /// </summary>
        private CounterByReferance DestroyAndMoveRecursiveFinishCounter;

        private int hintCountIndex = 0;
        /// <summary>
        /// The hint the running ShowHint coroutine belongs to; clearing or replacing it makes that
        /// coroutine stop at its next check.
        /// </summary>
        private Hint activeHint = null;

        /// <summary>
        /// Caches each pooled score text's TextMesh so GetComponent runs only once per pooled
        /// object.
        /// </summary>
        private Dictionary<object, TextMesh> scoresTextMeshes = new Dictionary<object, TextMesh>();

        [SerializeField]
        private GameObject ShuffleMessage;

        /// <summary>
        /// Index into ReferanceHandler.instance.TextColor. It is advanced before use and wraps to 0
        /// at the array length, so the first score popup uses colour 1.
        /// </summary>
        private int mLastColorIndex = 0;

        /// <summary>
        /// Refill waves in the current move, reset by OnMoveFinish. From the fourth wave on, new
        /// cubes are recoloured so they cannot form matches, which stops long chains of refills.
        /// </summary>
        private int objectsFallDownTimes = 0;

        /// <summary>
        /// These four cache values from OverRideEvents and PlayerPrefs the first time easing runs;
        /// -2 marks "not read yet", and they are not read again during the level.
        /// </summary>
        private int cachedHardLevel = -2;
        private int cachedMaxLevel = -2;
        private int cachedlastLoseLevel = -2;
        private int cachedlastLoseCount = -2;

        /// <summary>
        /// MovesUsed at the last help of any kind and at the last boost help; the easing intervals
        /// are counted from these.
        /// </summary>
        private int lastEaseMove = 0;
        private int lastEaseBoostMove = 0;
        [SerializeField]
        private GameObject tutorialFinger;

        /// <summary>
        /// Particle effect attached to each boost that sits next to another boost. NearBoostEffects
        /// fills it after a move and DisableNearBoostEffects empties it when the next move starts.
        /// </summary>
        private Dictionary<PlayObjectBaseLogic, GameObject> nearBoostsEffect = new Dictionary<PlayObjectBaseLogic, GameObject>();

        public GameObject TapToSkipEndGameBoostButton;


        private void Awake()
        {
            // Fresh result data for each level. The time scale is reset because
            // TapToSkipEndGameBoostOnClick can leave it at 5 when the scene is left.
            gameOverData = new GameOverData();
            Time.timeScale = 1;
            LogicCount = 0;
            instance = this;
            // The banner is shown only when the ad singleton exists in the scene.
            if (AdmobAdsImp.instance != null)
                AdmobAdsImp.instance.ShowBanner();
        }

        private void OnEnable()
        {
            // Mirrors the removal in OnDisable, so the handler is attached only while this
            // component is enabled.
            if (IAPMobile.instance != null)
                IAPMobile.instance.IAP_BOUGHT_ID_EVENT += OnIapBought;
        }

        private void OnDisable()
        {
            if (IAPMobile.instance != null)
                IAPMobile.instance.IAP_BOUGHT_ID_EVENT -= OnIapBought;
        }

        /// <summary>
        /// Any purchase made during the level marks the result as having bought coins, whatever the
        /// product id.
        /// </summary>
        private void OnIapBought(string id)
        {
            gameOverData.boughtCoins = true;
        }

        private void Start()
        {
            // Create builds the board; OnMoveFinish then runs the normal end-of-move checks once,
            // which can shuffle a dead board and enables input.
            Create();
            OnMoveFinish();
            ColorDestroyEffect.CacheLightningEffect();
            if (!BotActive && !TutorialInGamePanel.instance.showed)
                UIStartObjectivesPanel.instance.Show(null);
        }

        /// <summary>
        /// Order matters: a life is taken first, the random source is initialised before any colour
        /// is drawn, and the level JSON is read before Board.Create because it fills
        /// Board.instance.TileDatas. Objectives and boosts are set up after the board exists, and
        /// ShuffleOnStart runs last so the first board has no ready-made match and at least one
        /// hint.
        /// </summary>
        private void Create()
        {
            if (Common.IsHeartsActive())
                LivesManager.TakeLive();

            RandomManager.Init(0, 10000, 0);
            SetUpBars();
            ReadLevelJson("null");
            UpdateMovesUI();
            Board.instance.Create();
            LevelObjectives.instance.Init(objectives);
            BoostsHandler.instance.ManagedStart();

            if (OnCreateGameFinish != null)
                OnCreateGameFinish();

            CacheEffects();

            if (AnalyticsHandler.instance != null)
                AnalyticsHandler.instance.OnLevelStarted(FileLevel);

            ShuffleOnStart();
            StartHint();
        }

        /// <summary>
        /// Shuffles silently when any shufflable tile already forms a match-three; otherwise it
        /// shuffles only when no hint exists. Shuffle recolours matches away itself, so one call
        /// covers both cases.
        /// </summary>
        private void ShuffleOnStart()
        {
            for (int x = 0; x < 9; x++)
            {
                for (int y = 0; y < 9; y++)
                {
                    Tile tile = Board.instance.BoardTiles[x][y];
                    if (tile.CanUseForShuffle() && tile.IsMatchThree() != null)
                    {
                        Shuffle(false);
                        return;
                    }
                }
            }

            if (GetHint(true) == null)
                Shuffle(false);
        }

        /// <summary>
        /// Takes 30 explosion effects from ReferanceHandler and keeps them all active while taking
        /// them, then turns them off, so the effect instances exist before the first match.
        /// </summary>
        private void CacheEffects()
        {
            List<GameObject> cachedEffects = new List<GameObject>();
            for (int i = 0; i < 30; i++)
            {
                GameObject effect = ReferanceHandler.Get(ReferanceHandler.instance.ItemExplodePartical);
                effect.transform.position = transform.position;
                effect.SetActive(true);
                cachedEffects.Add(effect);
            }
            for (int i = 0; i < cachedEffects.Count; i++)
                cachedEffects[i].SetActive(false);
        }

        /// <summary>
        /// Places the top bar on the canvas's top edge and the bottom bar on its bottom edge using
        /// half the canvas height: with a 1920-unit canvas they sit at y = 960 and y = -960.
        /// </summary>
        private void SetUpBars()
        {
            RectTransform canvas = GameObject.Find("Canvas").GetComponent<RectTransform>();

            GameObject topBar = Instantiate(UICreator.GetTopBar());
            topBar.transform.SetParent(canvas);
            topBar.transform.localScale = Vector3.one;
            topBar.transform.localPosition = new Vector3(0, canvas.sizeDelta.y * 0.5f, 0);

            GameObject bottomBar = Instantiate(UICreator.GetBottomBar());
            bottomBar.transform.SetParent(canvas);
            bottomBar.transform.localScale = Vector3.one;
            bottomBar.transform.localPosition = new Vector3(0, -canvas.sizeDelta.y * 0.5f, 0);

            topBar.AddComponent<TopPanel>().Activate();
            bottomBar.AddComponent<BottomPanel>().Activate();
        }

        public PlayObjectBaseLogic.PlayObjectColor GetRandomColor()
        {
            // GetRandom's upper bound is exclusive, as its use as a list index below shows, so
            // this yields colours 1 to MaxColor: with MaxColor 4 the result is 1, 2, 3 or 4, never
            // 0.
            return (PlayObjectBaseLogic.PlayObjectColor)(RandomManager.GetRandom(0, MaxColor) + 1);
        }

        /// <summary>
        /// Collects the distinct colours of normal cubes on the board, stopping once MaxColor
        /// colours have been seen, and returns one of them at random. A board without normal cubes
        /// falls back to any random colour.
        /// </summary>
        public PlayObjectBaseLogic.PlayObjectColor GetRandomColorExsiting()
        {
            List<PlayObjectBaseLogic.PlayObjectColor> existingColors = new List<PlayObjectBaseLogic.PlayObjectColor>();
            for (int i = 0; i < Board.instance.BoardTiles.Count; i++)
            {
                for (int j = 0; j < Board.instance.BoardTiles[i].Count; j++)
                {
                    PlayObjectBaseLogic playObject = Board.instance.BoardTiles[i][j].GetMainObject();
                    if (playObject != null && playObject.MainType == PlayObjectBaseLogic.PlayObjectType.NORMAL_CUBE)
                    {
                        if (existingColors.Contains(playObject.SubType) == false)
                            existingColors.Add(playObject.SubType);
                        // This break leaves only the inner loop; the same check after it ends the
                        // outer one.
                        if (existingColors.Count >= MaxColor)
                            break;
                    }
                }
                if (existingColors.Count >= MaxColor)
                    break;
            }

            if (existingColors.Count == 0)
                existingColors.Add(GetRandomColor());

            return existingColors[RandomManager.GetRandom(0, existingColors.Count)];
        }

        /// <summary>
        /// An objective may ask for a particular object to be spawned; otherwise a normal cube of a
        /// random colour is created.
        /// </summary>
        public PlayObjectBaseLogic SpawnNewPlayObject(Tile tile)
        {
            MainAndSub toCreate = LevelObjectives.instance.GetObjectiveObjectToCreate();
            if (toCreate == null)
            {
                toCreate = new MainAndSub();
                toCreate.Main = PlayObjectBaseLogic.PlayObjectType.NORMAL_CUBE;
                toCreate.Sub = GetRandomColor();
            }

            // Everything except normal cubes, boxes and toys is created as a special object.
            bool isSpecialObject = toCreate.Main != PlayObjectBaseLogic.PlayObjectType.NORMAL_CUBE
                && toCreate.Main != PlayObjectBaseLogic.PlayObjectType.BOX
                && toCreate.Main != PlayObjectBaseLogic.PlayObjectType.TOY;
            return Board.instance.CommonCreateNewPlayObject(tile, toCreate.Main, toCreate.Sub, false, isSpecialObject, 0, false);
        }

        public void OnTouchDownTileOld(Tile tile)
        {
        }
        public void OnTouchUpTileOld(Tile tile)
        {
            if (CanClick == false || tile == null || MenuPanel.CurrentlyIn != null)
            {
                MatchThree2Bot.Log("OnTouchUpTile a");
                return;
            }

            if (CanClick == true && BoostsHandler.instance.BoostActive != BoostsHandler.BoostsTypes.Non)
            {
                CanClick = false;// dosnt let other clicks happen durin boost boost
                BoostsHandler.instance.UseBoost(tile);
                MatchThree2Bot.Log("OnTouchUpTile b");
                return;
            }

            if (tile.GetTouchableObject(true) == null)
            {
                MatchThree2Bot.Log("OnTouchUpTile c");
                return;
            }

            List<Tile> connectedTiles = GetConnectedTiles(tile);
            if (connectedTiles.Count == 0)
            {
                MatchThree2Bot.Log("OnTouchUpTile d");
                return;
            }


            // checking for sending collect event
            int count = connectedTiles.Count;
            for (int i = 0; i < connectedTiles.Count; i++)
            {
                if (connectedTiles[i].IsJail())
                {
                    count--;
                }
            }
            bool canUse = (connectedTiles.Count >= 1 && connectedTiles[0].GetTouchableObject(false).GetIsBoost());
            bool canUse2 = (connectedTiles.Count >= 2 && count >= 2);
            if (canUse || canUse2)
            {
                dontSendItemCollectEvent = false;
            }
            else
            {
                Debug.Log("CANT CLICK");
                tile.OnCantClick(new CounterByReferance());
            }
        }

        private PlayObject.PlayObjectType GetCreateSpecialType(int tilesCount, bool ignore)
        {
            PlayObject.PlayObjectType result = PlayObject.PlayObjectType.Non;
            if (ignore)
                return result;

            result = tilesCount >= 5 ? PlayObject.PlayObjectType.Bomb : result;
            result = tilesCount >= 7 ? PlayObject.PlayObjectType.MissleSticky : result;
            result = tilesCount >= 9 ? PlayObject.PlayObjectType.MissleHorizontal : result;
            return result;
        }

        /// <summary>
        /// Flood-fills from the tile's touchable object. A fresh Tile.SearchIndex stamps the tiles
        /// already visited, so no tile is added twice and no reset pass over the board is needed.
        /// </summary>
        public List<Tile> GetConnectedTiles(Tile tile)
        {
            List<Tile> connectedTiles = new List<Tile>();

            PlayObjectBaseLogic playObjectRoot = tile.GetTouchableObject(false);
            if (playObjectRoot == null)
                return connectedTiles;

            SearchRecrusive(playObjectRoot, tile, connectedTiles, ++Tile.SearchIndex);
            return connectedTiles;
        }

        /// <summary>
        /// A tile already stamped with the current search index is skipped.
        /// </summary>
        private void SearchRecrusive(PlayObjectBaseLogic playObjectRoot, Tile tileToSearch, List<Tile> connectedTiles, int searchIndex)
        {
            if (tileToSearch.RecursiveSearchCounter == Tile.SearchIndex)
                return;
            tileToSearch.RecursiveSearchCounter = Tile.SearchIndex;




            bool isSameColor = false;
            PlayObjectBaseLogic playObject = tileToSearch.GetTouchableObject(false);
            if (playObject != null)
            {
                bool isOnBoost = playObjectRoot.GetIsBoost() || playObject.GetIsBoost();
                bool isOnBothBoost = playObjectRoot.GetIsBoost() && playObject.GetIsBoost();
                bool isOnSameColor = playObjectRoot.SubType == playObject.SubType;

                // Boosts join only boosts, and coloured objects join by colour only when neither
                // is a boost: a red cube next to a red boost stays out of the boost's group.
                isSameColor = isOnBothBoost || (isOnSameColor && isOnBoost == false);
            }
            if (isSameColor)
            {
                connectedTiles.Add(tileToSearch);

                // Jailed tiles join the group but do not carry the search on to their neighbours.
                if (tileToSearch.IsJail())
                    return;

                for (int i = 0; i < tileToSearch.Neighbors.Count; i++)
                    SearchRecrusive(playObjectRoot, tileToSearch.Neighbors[i], connectedTiles, searchIndex);
            }
        }

        /// <summary>
        /// Each press starts a new drag by advancing touchDownCounter, then selects the tile under
        /// the finger.
        /// </summary>
        public void OnTouchDownTile(Tile tile)
        {
            if (MenuPanel.CurrentlyIn != null)
                return;

            touchDownCounter++;

            OnTouchMoveTile(tile);
        }

        /// <summary>
        /// The selection grows only while input is enabled and no boost is armed. A tile without a
        /// touchable object, or any tile during a drag that already produced a move, is treated as
        /// null, which clears the selection.
        /// </summary>
        public void OnTouchMoveTile(Tile tile)
        {
            if (MenuPanel.CurrentlyIn != null)
                return;
            MatchThree2Bot.Log("OnTouchMoveTile a called + CanClick " + CanClick);
            if (CanClick && BoostsHandler.instance.BoostActive == BoostsHandler.BoostsTypes.Non)
            {
                if (tile == null || tile.GetTouchableObject(true) == null)
                {
                    tile = null;
                }

                if (touchDownCounter == lastTouchDownCounter)
                {
                    tile = null;
                }

                OnSelectedTilesChanged(tile, false);
            }
        }

        /// <summary>
        /// With a boost armed, the release applies the boost to this tile and blocks input until
        /// the boost logic finishes. Otherwise a release while input is enabled clears the
        /// selection.
        /// </summary>
        public void OnTouchUpTile(Tile tile)
        {
            if (tile == null || MenuPanel.CurrentlyIn != null)
                return;


            if (CanClick == true && BoostsHandler.instance.BoostActive != BoostsHandler.BoostsTypes.Non)
            {
                CanClick = false;// dosnt let other clicks happen durin boost boost
                BoostsHandler.instance.UseBoost(tile);
                return;
            }

            if (touchDownCounter == lastTouchDownCounter || tile.GetTouchableObject(true) == null)
            {
                tile = null;
            }



            if (CanClick)
                OnSelectedTilesChanged(null, true);
        }

        /// <summary>
        /// A null tile unselects everything. Otherwise the tile is added once; at two tiles a move
        /// fires if they are neighbours, and if not both are dropped, so the next pick starts a
        /// fresh pair.
        /// </summary>
        private void OnSelectedTilesChanged(Tile tile, bool mouseUp)
        {
            MatchThree2Bot.Log("OnSelectedTilesChanged called " + tile + " is null ? " + (tile == null));
            if (tile == null)
            {
                if (SelectedTiles != null)
                    for (int i = 0; i < SelectedTiles.Count; i++)
                    {
                        SelectedTiles[i].OnUnSelect();
                    }
                SelectedTiles = null;
            }
            else
            {


                if (SelectedTiles == null)
                    SelectedTiles = new List<Tile>();
                if (SelectedTiles.Contains(tile) == false)
                    SelectedTiles.Add(tile);

                if (SelectedTiles.Count == 2)
                {
                    if (SelectedTiles[0].Neighbors.Contains(SelectedTiles[1]))
                    {
                        OnPlayerMove();
                    }
                    else
                    {
                        OnSelectedTilesChanged(null, false);
                        MatchThree2Bot.Log("error b");
                    }
                }
                else
                {
                    MatchThree2Bot.Log("error c");
                }
            }
        }

        #endregion



        /// <summary>
        /// Turns a two-tile selection into a swap. The logic objects trade tiles at once; the
        /// animation, an optional swap-back and the follow-up run as tasks gated on matchCounter,
        /// which holds one count for each tween still running.
        /// </summary>
        private void OnPlayerMove()
        {
            if (OnPlayerMoveEvent != null)
                OnPlayerMoveEvent();

            MatchThree2Bot.Log("OnPlayerMove");
            CanClick = false;
            StopHint();

            // Copied before clearing, because clearing unselects the tiles and sets SelectedTiles
            // to null.
            List<Tile> selectedTiles = new List<Tile>();
            for (int i = 0; i < SelectedTiles.Count; i++)
                selectedTiles.Add(SelectedTiles[i]);
            OnSelectedTilesChanged(null, false);
            // Marks this drag as used, so the rest of the drag and its release are ignored.
            lastTouchDownCounter = touchDownCounter;

            PlayObjectBaseLogic objectClicked = null;
            PlayObjectBaseLogic objectTwo = null;
            Tile tileClicked = selectedTiles[0];
            Tile tileTwo = selectedTiles.Count == 2 ? selectedTiles[1] : null;



            objectClicked = selectedTiles[0].GetMainObject();
            if (selectedTiles.Count == 2)
                objectTwo = selectedTiles[1].GetMainObject();

            bool shouldSwitch = objectClicked != null && objectTwo != null && tileTwo.GetTouchableObject(true) != null;
            bool shouldDestroy = false;
            List<MatchResult> shapesMatches = new List<MatchResult>();

            if (shouldSwitch)
            {
                // Colour changers are COLOR_DESTROY and COLOR_SWITCH objects.
                System.Func<PlayObjectBaseLogic, bool> isColorChanger = (PlayObjectBaseLogic obj) =>
                {
                    return (obj != null && (obj.MainType == PlayObjectBaseLogic.PlayObjectType.COLOR_DESTROY || obj.MainType == PlayObjectBaseLogic.PlayObjectType.COLOR_SWITCH));
                };

                // X ends up as the non-changer of the pair and Y as the changer: if the clicked
                // object is a changer X takes the other object, and if the second object is not a
                // changer Y takes the clicked one. Both are read before the objects trade tiles.
                PlayObjectBaseLogic possibleColoChangerX = tileClicked.GetMainObject();
                possibleColoChangerX = isColorChanger(possibleColoChangerX) ? tileTwo.GetMainObject() : possibleColoChangerX;

                PlayObjectBaseLogic possibleColoChangerY = tileTwo.GetMainObject();
                possibleColoChangerY = isColorChanger(possibleColoChangerY) == false ? tileClicked.GetMainObject() : possibleColoChangerY;

                if (possibleColoChangerX != null && possibleColoChangerX.CanBeUsedForShapesMatch() && possibleColoChangerY != null && isColorChanger(possibleColoChangerY))
                {
                    // The changer takes the colour of the object it is swapped with; when both
                    // already share a colour, another colour present on the board is drawn until
                    // it differs, so the changer targets a different colour.
                    if (possibleColoChangerY.SubType == possibleColoChangerX.SubType)
                    {
                        PlayObjectBaseLogic.PlayObjectColor randomFromExisting = GetRandomColorExsiting();
                        while (randomFromExisting == possibleColoChangerY.SubType)
                        {
                            randomFromExisting = GetRandomColorExsiting();
                        }
                        possibleColoChangerY.HitSubType = randomFromExisting;
                    }
                    else
                    {
                        possibleColoChangerY.HitSubType = possibleColoChangerX.SubType;
                    }
                }

                // Emptied right before SetTile so the cascade searches only around the swapped
                // tiles.
                ChangedTiles.Clear();
                objectClicked.SetTile(tileTwo);
                objectTwo.SetTile(tileClicked);

                // Read after SetTile, so these are the swapped objects. Two boosts, or a swap
                // involving a COLOR_DESTROY, count as a valid move even without a colour match.
                if (tileClicked.GetMainObject().GetIsBoost() && tileTwo.GetMainObject().GetIsBoost())
                {
                    MatchResult result = new MatchResult();
                    result.starter = tileClicked;
                    result.members = new List<Tile>() { tileClicked, tileTwo };
                    shapesMatches.Add(result);
                }
                else if (possibleColoChangerY != null && possibleColoChangerY.MainType == PlayObjectBaseLogic.PlayObjectType.COLOR_DESTROY)
                {
                    possibleColoChangerY.hitByPlayerMove = true;
                    possibleColoChangerY.HitSubType = possibleColoChangerX.SubType;

                    MatchResult result = new MatchResult();
                    result.starter = tileClicked;
                    result.members = new List<Tile>() { tileClicked, tileTwo };
                    shapesMatches.Add(result);
                }
            }

            // Without a special pair, the swap is valid only if a shape match grows from either
            // swapped tile.
            if (shapesMatches.Count == 0)
            {
                for (int i = 0; i < selectedTiles.Count; i++)
                {
                    Tile tileSearchStarter = selectedTiles[i];

                    List<Tile> connectedTilesSearchStarterTile = new List<Tile>();
                    connectedTilesSearchStarterTile.Add(tileSearchStarter);

                    List<Tile> connectedTiles = new List<Tile>();
                    MatchLogic.FindNearTilesByColor(selectedTiles[i], selectedTiles[i], connectedTiles, ++MatchLogic.RecursiveSearchCounter, false);

                    shapesMatches.AddRange(MatchLogic.GetShapesMatchResults(connectedTilesSearchStarterTile, connectedTiles, false));
                }
            }

            // Two counts, one for each swapped object's tween; the end task waits until both have
            // landed.
            CounterByReferance matchCounter = new CounterByReferance();
            matchCounter.counter++; // start move action 
            matchCounter.counter++;
            shouldDestroy = shapesMatches.Count > 0;



            // start animate move switched pieces
            if (shouldSwitch)
            {
                // A separate counter for the forward tweens, so the swap-back task can wait for
                // them alone.
                CounterByReferance moveStartCounter = new CounterByReferance();
                moveStartCounter.counter++; // start move action 
                moveStartCounter.counter++;
                Task o = TasksManager.CreateTask(true, null);
                Action act = () =>
                {
                    objectClicked.GetUI().OnSwitch(true);
                    StartCoroutine(MoveObjectToTile(objectClicked.GetUI(), 0, new CounterByReferance(), () =>
                    {
                        objectClicked.GetUI().OnSwitch(false);
                        moveStartCounter.counter--;
                        matchCounter.counter--;
                    }));
                    StartCoroutine(MoveObjectToTile(objectTwo.GetUI(), 0, new CounterByReferance(), () =>
                    {
                        moveStartCounter.counter--;
                        matchCounter.counter--;
                    }));
                };
                o.AddAction(act);

                // stop animate move switched pieces
                if (shouldDestroy == false)
                {
                    // When nothing matches, two more counts hold the end task until the two
                    // swap-back tweens finish as well; the swap-back task is gated on
                    // moveStartCounter, so it starts only after the forward tweens land.
                    matchCounter.counter++; // control when invalid swip has finish
                    matchCounter.counter++; // controller of moving back
                    Task b = TasksManager.CreateTask(true, moveStartCounter);
                    Action c = () =>
                    {
                        objectClicked.GetUI().OnSwitch(true);

                        // The logic objects return to their tiles before the tweens start, because
                        // MoveObjectToTile reads CurrentTile for its target.
                        objectClicked.SetTile(tileClicked);
                        objectTwo.SetTile(tileTwo);
                        StartCoroutine(MoveObjectToTile(objectClicked.GetUI(), 0, new CounterByReferance(), () =>
                        {
                            objectClicked.GetUI().OnSwitch(false);
                            matchCounter.counter--;
                        }));
                        StartCoroutine(MoveObjectToTile(objectTwo.GetUI(), 0, new CounterByReferance(), () =>
                        {
                            matchCounter.counter--;
                        }));
                    };
                    b.AddAction(c);
                }
            }



            // Runs after every tween has finished: a valid swap starts the cascade, an invalid one
            // restarts the hint and gives input back without spending a move.
            Task endTask = TasksManager.CreateTask(true, matchCounter);
            Action endAct = () =>
            {
                if (shouldDestroy)
                {
                    StartLogic(shapesMatches, false);
                }
                else
                {
                    MatchThree2Bot.Log("OnPlayerMove error");
                    StartHint();
                    CanClick = true;
                }
            };
            endTask.AddAction(endAct);
        }


        /// <summary>
        /// One cascade pass. It finds matches around ChangedTiles, schedules StartDestroy, waits
        /// 0.1 seconds after the destroy finishes, then refills with StartMovmentNew, which calls
        /// this method again with true. The recursion ends when a pass starts with no changed
        /// tiles, which releases DestroyAndMoveRecursiveFinishCounter.
        /// </summary>
        private void DestroyAndMoveRecursive(bool ignoreCreationAndMove)
        {
            if (ChangedTiles.Count > 0)
            {
                LogicCount++;
                List<MatchResult> matchesResults = new List<MatchResult>();
                CounterByReferance GetMatchesResultsCounter = new CounterByReferance();

                // Two copies: the first is consumed by the search loop, the second keeps the full
                // set for the COLOR_SWITCH filter and the no-match fallback.
                List<Tile> ChangedTilesCopy = new List<Tile>(ChangedTiles);
                List<Tile> ChangedTilesCopyClone = new List<Tile>(ChangedTiles);
                ChangedTiles.Clear();

                // A player swap of two boosts becomes a single result with the second tile as
                // starter and the first as its only member, which StartDestroy recognises as a
                // boost combination.
                if (ignoreCreationAndMove == false && ChangedTilesCopy.Count == 2 && ChangedTilesCopy[0].GetMainObject().GetIsBoost() && ChangedTilesCopy[1].GetMainObject().GetIsBoost())
                {
                    MatchResult result = new MatchResult();
                    result.starter = ChangedTilesCopy[1];
                    result.members = new List<Tile>() { ChangedTilesCopy[0] };
                    matchesResults.Add(result);
                }
                else
                {
                    while (ChangedTilesCopy.Count > 0)
                    {
                        Tile tileSearchStarter = ChangedTilesCopy[0];
                        PlayObjectBaseLogic mainPlayObjectSearchStarter = tileSearchStarter.GetMainObject();
                        // Tiles without an object, or whose object neither joins shape matches nor
                        // acts alone on a swap, are dropped from the search.
                        if
                        (
                            mainPlayObjectSearchStarter == null ||
                            (mainPlayObjectSearchStarter.CanBeUsedForShapesMatch() == false && mainPlayObjectSearchStarter.GetIsOneTileSwitchBoost() == false)
                        )
                        {
                            ChangedTilesCopy.RemoveAt(0);
                            continue;
                        }

                        List<Tile> connectedTiles = new List<Tile>();
                        MatchLogic.FindNearTilesByColor(tileSearchStarter, tileSearchStarter, connectedTiles, ++MatchLogic.RecursiveSearchCounter, ignoreCreationAndMove);

                        if (connectedTiles.Count == 0)
                        {
                            ChangedTilesCopy.RemoveAt(0);

                            // A lone COLOR_DESTROY moved by the player still fires, as a result
                            // without members.
                            if (mainPlayObjectSearchStarter.MainType != PlayObjectBaseLogic.PlayObjectType.COLOR_DESTROY)
                                continue;

                            if (mainPlayObjectSearchStarter.hitByPlayerMove && mainPlayObjectSearchStarter.MainType == PlayObjectBaseLogic.PlayObjectType.COLOR_DESTROY) // for those which are not starter results thatmade match
                            {
                                MatchResult result = new MatchResult();
                                result.starter = mainPlayObjectSearchStarter.CurrentTile;
                                result.members = new List<Tile>();
                                matchesResults.Add(result);
                            }
                        }


                        // remove all the tiles which was checked
                        for (int i = 0; i < connectedTiles.Count; i++)
                        {
                            if (ChangedTilesCopy.Contains(connectedTiles[i]))
                                ChangedTilesCopy.Remove(connectedTiles[i]);
                        }


                        // remove all unsed switchers
                        List<Tile> connectedTilesCustom = new List<Tile>(connectedTiles);
                        // COLOR_SWITCH objects that did not themselves change are removed from the
                        // first list given to GetShapesMatchResults, while the full group is still
                        // given as the second list, so only a switch that was moved can start a
                        // match.
                        for (int i = connectedTilesCustom.Count - 1; i >= 0; i--) // MAIN KEY LOGIC
                        {
                            if (connectedTilesCustom[i].GetMainObject().MainType == PlayObjectBaseLogic.PlayObjectType.COLOR_SWITCH && ChangedTilesCopyClone.Contains(connectedTilesCustom[i]) == false)
                            {
                                connectedTilesCustom.RemoveAt(i);
                            }
                        }


                        List<MatchResult> results = MatchLogic.GetShapesMatchResults(connectedTilesCustom, connectedTiles, ignoreCreationAndMove);
                        matchesMade += results.Count;
                        matchesResults.AddRange(results);
                    }
                }

                // With no matches, objects marked hitByPlayerMove or forceHitOnFinishMatch among
                // the changed tiles, plus any object on the board marked forceHitOnFinishMatch,
                // become member-less results so they still go off; GameEndBoosts fires its boosts
                // this way.
                if (matchesResults.Count == 0)
                {
                    List<PlayObjectBaseLogic> excutionList = new List<PlayObjectBaseLogic>();
                    for (int i = ChangedTilesCopyClone.Count - 1; i >= 0; i--)
                    {
                        if (ChangedTilesCopyClone[i].GetMainObject() != null && (ChangedTilesCopyClone[i].GetMainObject().hitByPlayerMove || ChangedTilesCopyClone[i].GetMainObject().forceHitOnFinishMatch))
                        {
                            excutionList.Add(ChangedTilesCopyClone[i].GetMainObject());
                        }
                    }
                    for (int i = 0; i < 9; i++)
                    {
                        for (int j = 0; j < 9; j++)
                        {
                            Tile tile = Board.GetTile(i, j, false);
                            PlayObjectBaseLogic playObject = tile.GetMainObject();
                            if (playObject != null && playObject.forceHitOnFinishMatch && !excutionList.Contains(playObject))
                            {
                                excutionList.Add(playObject);
                            }
                        }
                    }

                    List<MatchResult> noMatchExcutorsResults = new List<MatchResult>();
                    for (int i = 0; i < excutionList.Count; i++)
                    {
                        MatchResult result = new MatchResult();
                        result.starter = excutionList[i].CurrentTile;
                        result.members = new List<Tile>();
                        noMatchExcutorsResults.Add(result);
                    }
                    matchesResults = noMatchExcutorsResults;
                }



                // One count keeps destroyCounter open until StartDestroy has been called and has
                // added its own count, so the delay task cannot start before the destroy does.
                CounterByReferance destroyCounter = new CounterByReferance();
                destroyCounter.counter++; //new wave

                {
                    Task destroyStart = TasksManager.CreateTask(false, null);
                    Action startDestroyAction = () =>
                    {
                        StartDestroy(matchesResults, destroyCounter, 0f, ignoreCreationAndMove);
                        destroyCounter.counter--; //new wave
                    };
                    destroyStart.AddAction(startDestroyAction);
                }

                {
                    CounterByReferance delayCounter = new CounterByReferance();
                    delayCounter.counter++;


                    // The timed task waits for the destroy to finish and then 0.1 seconds before
                    // the refill starts; the refill coroutine carries the cascade on by calling
                    // this method again.
                    TimedTask delay = TasksManager.CreateTimedTask(false, 0.1f, destroyCounter);
                    Action delayAction = () =>
                    {
                        delayCounter.counter--;
                    };
                    delay.AddAction(delayAction);


                    CounterByReferance movementCounter = new CounterByReferance();
                    movementCounter.counter++; //new wave

                    Task movment = TasksManager.CreateTask(false, delayCounter);
                    Action movementStart = () =>
                    {
                        StartCoroutine(StartMovmentNew(movementCounter));
                        movementCounter.counter--; //new wave
                    };
                    movment.AddAction(movementStart);
                }
            }
            else
            {
                // No changed tiles are left, so the cascade of this flow is over.
                DestroyAndMoveRecursiveFinishCounter.counter--;
            }
        }

        /// <summary>
        /// Starts one logic flow. A move is spent unless ignoreCreationAndMove is true, as in
        /// chained flows and end-game boosts. Matches are found again by DestroyAndMoveRecursive
        /// from ChangedTiles. After the cascade each OnFallDownFinish listener runs in turn; if any
        /// asks to repeat, the tiles they reported become member-less results and a new flow starts
        /// without spending a move, otherwise OnMoveFinish ends the move.
        /// </summary>
        public void StartLogic(List<MatchResult> shapesMatches, bool ignoreCreationAndMove = false)
        {
            MatchThree2Bot.Log("StartLogic");
            StopHint();

            LogicCount++;

            CanClick = false;
            if (!ignoreCreationAndMove)
                MovesUsed++;
            UpdateMovesUI();

            if (OnMoveStart != null)
                OnMoveStart();

            if (!ignoreCreationAndMove)
                OnMoveStartTutorial();


            if (!OnlyLogic)
            {
                // Near-boost highlights from the previous board state are faded out as the move
                // begins.
                TasksManager.CreateTask(true, null).AddAction(() => {
                    StartCoroutine(DisableNearBoostEffects());
                });
            }



            DestroyAndMoveRecursiveFinishCounter = new CounterByReferance();
            DestroyAndMoveRecursiveFinishCounter.counter++;
            DestroyAndMoveRecursive(ignoreCreationAndMove);
            // These are shared with the listener closures below and read by the final task once
            // the whole chain has finished.
            bool requireRepeatOfLogicFlow = false;
            List<Tile> repeatHitTiles = new List<Tile>();
            CounterByReferance fallFinishCounter = new CounterByReferance();
            fallFinishCounter.counter++; // let all OnFallDownFinish finish inorder to run recursive



            {
                Task waitClickGameIsNotFinish = TasksManager.CreateTask(false, DestroyAndMoveRecursiveFinishCounter);
                Action act = () =>
                {
                    CounterByReferance currentCounter = null;



                    // Listeners are copied first, so a listener that adds or removes one during
                    // the chain does not change this loop.
                    List<Func<CounterByReferance, bool, List<Tile>, bool>> FallDownFinishs = new List<Func<CounterByReferance, bool, List<Tile>, bool>>(OnFallDownFinish.Values);


                    // With no listeners the count is released at once and the move ends right
                    // after the cascade.
                    if (FallDownFinishs.Count == 0)
                        fallFinishCounter.counter--;
                    for (int k = 0; k < FallDownFinishs.Count; k++)
                    {
                        int listI = k;
                        int listCount = FallDownFinishs.Count;
                        Func<CounterByReferance, bool, List<Tile>, bool> listItem = FallDownFinishs[k];

                        bool shouldRepeat = false;
                        // Each listener's task waits on the previous listener's container counter
                        // (the first has none to wait on), so listeners run strictly one after
                        // another.
                        Task waitClickGameIsNotFinish2 = TasksManager.CreateTask(false, currentCounter);
                        CounterByReferance containerCounter = new CounterByReferance();
                        containerCounter.counter++;
                        Action lisenterAct = () =>
                        {
                            // The last listener receives fallFinishCounter itself, released by one
                            // just before the call, so the final task also waits for anything that
                            // listener holds open; earlier listeners receive their own container
                            // counter.
                            bool isLastInLoop = (listI == listCount - 1);
                            if (isLastInLoop)
                                fallFinishCounter.counter--;

                            shouldRepeat = listItem(isLastInLoop ? fallFinishCounter : containerCounter, ignoreCreationAndMove, repeatHitTiles);
                            if (shouldRepeat)
                                requireRepeatOfLogicFlow = true;
                            containerCounter.counter--;
                        };

                        waitClickGameIsNotFinish2.AddAction(lisenterAct);
                        currentCounter = containerCounter;
                    }
                };

                waitClickGameIsNotFinish.AddAction(act);

                Task waitForFall = TasksManager.CreateTask(false, fallFinishCounter);
                Action nextBoardLogicA = () =>
                {
                    // Each reported tile becomes a member-less result and a changed tile, and the
                    // new flow passes true so no move is spent.
                    if (requireRepeatOfLogicFlow)
                    {
                        List<MatchResult> matchesResults = new List<MatchResult>();
                        for (int i = 0; i < repeatHitTiles.Count; i++)
                        {
                            MatchResult result = new MatchResult();
                            result.starter = repeatHitTiles[i];
                            result.members = new List<Tile>();
                            matchesResults.Add(result);
                            if (ChangedTiles.Contains(repeatHitTiles[i]) == false)
                            {
                                ChangedTiles.Add(repeatHitTiles[i]);
                            }
                        }
                        StartLogic(matchesResults, true);
                    }
                    else
                    {
                        OnMoveFinish();
                    }
                };

                waitForFall.AddAction(nextBoardLogicA);
            }
        }

        /// <summary>
        /// Decides what follows a finished move, in order: win first, then out of moves, then
        /// whether any move is still possible. During the end game every flow ends here again, so a
        /// won level keeps calling GameEndBoosts until it reports the win. A board with neither a
        /// hint nor an adjacent boost pair is shuffled.
        /// </summary>
        public void OnMoveFinish()
        {
            objectsFallDownTimes = 0;
            // Adjacent boosts count as a playable move, so a board whose only move is swapping
            // such a pair is not shuffled.
            bool hadNearBoosts = NearBoostEffects();



            if (OnMoveFinishEvent != null) OnMoveFinishEvent();


            bool isGameOver = false;
            if (LevelObjectives.instance.DidWin())
            {
                if (OnGameOver != null)
                    OnGameOver(true, false);
                isGameOver = true;
                dontSendItemCollectEvent = true;
                // From the win on, refills may use all six colours.
                MaxColor = 6;
                if (BeforeBoostsCall == false)
                {
                    BeforeBoostsCall = true;
                    // Recorded before GameEndBoosts starts spending the remaining moves on
                    // missiles.
                    MovesUsedBeforeEndMissles = MovesUsed;

                    if (BotActive == false)
                    {
                        // The message runs first and its callback shows the skip button and starts
                        // the end-game sequence; with BotActive set the sequence starts at once.
                        BeforeBoostsMessage.instnace.Show(() =>
                        {
                            TapToSkipEndGameBoostButton.SetActive(true);
                            GameEndBoosts();
                        });
                        EndGameItemsParticels.SetActive(true);
                    }
                    else
                    {
                        GameEndBoosts();
                    }
                }
                else
                {
                    GameEndBoosts();
                }
            }
            else if (MovesUsed >= MaxMoves)
            {
                // Reached only when the objectives are not complete.
                if (OnGameOver != null)
                    OnGameOver(false, true);
                isGameOver = true;
                // With OnlyLogic or BotActive set, returns before the no-moves panel and before
                // the out-of-moves count rises.
                if (OnlyLogic || BotActive)
                    return;

                OnNoMoreMoves();

                ++noMoreMovesCount;
            }
            if (isGameOver)
            {
                MatchThree2Bot.Log("gameover 1");
                return;
            }

            // Shuffle rearranges the logic objects at once, so the second GetHint already sees the
            // shuffled board. If there is still no move, Shuffle has already called OnGameLose and
            // input stays off.
            Hint hint = GetHint(true);
            if (hint == null && !hadNearBoosts)
            {
                Shuffle(true);
            }
            hint = GetHint(true);
            if (hint == null && !hadNearBoosts)
            {
                isGameOver = true;
            }

            if (isGameOver)
            {
                Debug.LogError("GAME OVER SHUFFLE WONT HELP");
                MatchThree2Bot.Log("gameover 2");
                return;
            }

            CanClick = true;
            if (OnCanClick != null)
                OnCanClick();

            OnMoveFinishTutorial();
            StartHint();

            // The cheer needs at least 4 matches and one objective advance in this move, more than
            // 5 moves since the last cheer and more than 4 moves left: with MovesUsed 12, the last
            // cheer at move 6 and MaxMoves 20, 6 > 5 and 8 > 4, so it shows.
            if (matchesMade >= 4 && objectiveAdvanced >= 1 && Mathf.Abs(MovesUsed - lastShowenMove) > 5 && MaxMoves - MovesUsed > 4)
            {
                // Placed at the height of board tile (4, 6), centred horizontally.
                cheerText.transform.position = new Vector3(0, Board.GetTile(4, 6, false).GetPosition().y, 0);
                cheerText.Show((cheerTextIndex) % 3);
                cheerTextIndex++;
                lastShowenMove = MovesUsed;
            }
            matchesMade = 0;
            objectiveAdvanced = 0;
        }
        /// <summary>
        /// Saves the result and fills gameOverData, then raises OnGameOver(true, true). Every saved
        /// key is kept per game mode by appending Common.GetCurrentGameModePrefix().
        /// </summary>
        public void OnGameWin()
        {
            if (!BotActive)
            {
                bool reward;
                int lastLevel = PlayerPrefs.GetInt("mlc" + Common.GetCurrentGameModePrefix());
                // Only the first clear of a level moves the "mlc" value forward. The reward needs
                // a first clear of a level divisible by 3 in normal mode: with "mlc" at 8, winning
                // level 9 rewards, and replaying it later does not.
                bool currentToHigh = lastLevel < LevelNumber;
                reward = (LevelNumber % 3 == 0) && currentToHigh && Common.GAME_MODE == Common.EGAME_MODE.NORMAL;
                if (currentToHigh)
                    PlayerPrefs.SetInt("mlc" + Common.GetCurrentGameModePrefix(), LevelNumber);

                if (LevelNumber == 10)
                {
                    FirebaseImp.instance.LogEvent("finish_level_10");
                }
                AnalyticsHandler.instance.TrySendDay1Level10Event();
                #region stars and points
                int currentStars = PlayerPrefs.GetInt("lsta" + Common.GetCurrentGameModePrefix() + LevelNumber);
                int currentPoints = PlayerPrefs.GetInt("lsco" + Common.GetCurrentGameModePrefix() + LevelNumber);

                // Only an improvement is saved and reported: two stars before and three now gives
                // a delta of 1; a worse or equal result gives 0.
                int starsDelta = 0;
                if (currentStars < GetStarsCount())
                {
                    starsDelta = GetStarsCount() - currentStars;
                    PlayerPrefs.SetInt("lsta" + Common.GetCurrentGameModePrefix() + LevelNumber, GetStarsCount());
                }
                if (Common.GAME_MODE == Common.EGAME_MODE.HILL_EVENT)
                {
                    EventHillManager.LastWinStarsDelta = starsDelta;
                }
                if (Common.GAME_MODE == Common.EGAME_MODE.NORMAL)
                {
                    EventChestStars.LastWinStarsDelta = starsDelta;
                    EventChestStars.LastWinLevel = LevelNumber;
                    if (starsDelta > 0 && LevelNumber > 5)
                    {
                        EventStarLeague.SendStarDelta(starsDelta);
                        EventStarLeagueMapButton.STAR_DELTA = starsDelta;
                    }
                }
                // The best score for the level is kept; a lower score leaves the stored value
                // alone.
                if (currentPoints < ScoreMade)
                {
                    PlayerPrefs.SetInt("lsco" + Common.GetCurrentGameModePrefix() + LevelNumber, ScoreMade);
                }
                #endregion

                gameOverData.win = true;
                gameOverData.reward = reward;
                gameOverData.score = ScoreMade;
                gameOverData.movesUsed = MovesUsedBeforeEndMissles;

                // trysToWin is the stored loss count when the last loss was on this level, else 0;
                // the count is then reset for this level.
                int lastLoseLevel = PlayerPrefs.GetInt("looslvl" + Common.GetCurrentGameModePrefix());
                int lastLoseCount = PlayerPrefs.GetInt("looscou" + Common.GetCurrentGameModePrefix());
                lastLoseCount = LevelNumber != lastLoseLevel ? 0 : lastLoseCount;
                if (LevelNumber == lastLoseLevel)
                    PlayerPrefs.SetInt("looscou" + Common.GetCurrentGameModePrefix(), 0);
                gameOverData.trysToWin = lastLoseCount;

                GameOverPanel.instnace.SetUp(gameOverData);

                // Level-progress events advance only on a first clear; star events take the delta,
                // which is 0 on a replay without improvement.
                if (currentToHigh)
                {
                    EventStartLevelWithBoost.AddProgress(LevelNumber);
                    EventCompleteLevels.AddProgress(LevelNumber);
                }
                EventCollectStars.AddProgress(starsDelta);
                EventChestStars.AddProgress(starsDelta);
            }

            // Raised whether or not BotActive is set.
            if (OnGameOver != null)
                OnGameOver(true, true);
        }

        private void OnNoMoreMoves()
        {
            NoMovesPanel.instnace.ShowWithIndex(noMoreMovesCount, LevelNumber);
            Audio.instance.playSound("OutOfMoves", 0.15f);
        }

        /// <summary>
        /// Counts consecutive losses on one level: a loss on the same level as the last one adds
        /// one, a loss on another level starts again at 1. The four event progresses are reset on
        /// every loss.
        /// </summary>
        public void OnGameLose()
        {
            if (!BotActive)
            {
                int lastLoseLevel = PlayerPrefs.GetInt("looslvl" + Common.GetCurrentGameModePrefix());
                int lastLoseCount = PlayerPrefs.GetInt("looscou" + Common.GetCurrentGameModePrefix());
                lastLoseCount = LevelNumber == lastLoseLevel ? lastLoseCount + 1 : 1;
                PlayerPrefs.SetInt("looslvl" + Common.GetCurrentGameModePrefix(), LevelNumber);
                PlayerPrefs.SetInt("looscou" + Common.GetCurrentGameModePrefix(), lastLoseCount);
            }

            if (OnGameOver != null)
                OnGameOver(false, true);
            if (!OnlyLogic && !BotActive)
            {
                GameOverPanel.instnace.SetUp(false, false, ScoreMade, MovesUsed, 0);
            }

            EventCompleteLevels.ResetProgress();
            EventCollectStars.ResetProgress();
            EventCollectItems.ResetProgress();
            EventStartLevelWithBoost.ResetProgress();
        }

        /// <summary>
        /// A restart after fewer than 7 moves is not counted; from 7 moves on it is counted as a
        /// loss, the same way OnGameLose does.
        /// </summary>
        public void OnRestart()
        {
            if (MovesUsed < 7)
                return;

            int lastLoseLevel = PlayerPrefs.GetInt("looslvl" + Common.GetCurrentGameModePrefix());
            int lastLoseCount = PlayerPrefs.GetInt("looscou" + Common.GetCurrentGameModePrefix());
            lastLoseCount = LevelNumber == lastLoseLevel ? lastLoseCount + 1 : 1;
            PlayerPrefs.SetInt("looslvl" + Common.GetCurrentGameModePrefix(), LevelNumber);
            PlayerPrefs.SetInt("looscou" + Common.GetCurrentGameModePrefix(), lastLoseCount);
        }

        /// <summary>
        /// Bought moves lower MovesUsed: with MaxMoves 25, MovesUsed 25 and 5 bought, MovesUsed
        /// becomes 20 and 5 moves are left. OnMoveFinish then checks the board again and gives
        /// input back.
        /// </summary>
        public void OnMoreMoves(int amount)
        {
            matchesMade = 0;
            objectiveAdvanced = 0;
            gameOverData.boughtMoves = true;
            MovesUsed -= amount;
            UpdateMovesUI();
            OnMoveFinish();
        }

        /// <summary>
        /// Destroys one pass's results. It marks the hit objects, resolves a boost combination into
        /// the tiles to hit and the effect to play, turns tiles into new boosts for colour-changer
        /// combos, merges matched tiles into a created boost, then builds a hit tree and hits the
        /// tiles. Each stage is a task gated on the previous stage's counter, and counter stays
        /// raised by one until the final hit stage ends.
        /// </summary>
        private void StartDestroy(List<MatchResult> shapesMatches, CounterByReferance counter, float startDelay, bool ignoreCreation = false)
        {
            counter.counter++;

            List<Tile> tilesToHit = new List<Tile>();
            Tile tileClicked = shapesMatches.Count > 0 ? shapesMatches[0].starter : null;

            // A player pass with a single result of exactly one member is the boost-pair swap
            // built by DestroyAndMoveRecursive.
            bool clicked_on_boost = (ignoreCreation == false && shapesMatches.Count == 1 && shapesMatches[0].members.Count == 1);
            bool hasAllMatchesLine = false;
            Action actBoostEffect = null;
            bool forceBoost = false;

            List<Tile> allShapesTiles = new List<Tile>();
            // Results are walked from last to first; bombs that are members of a COLOR_DESTROY
            // result are marked as hit by the player.
            for (int i = shapesMatches.Count - 1; i >= 0; i--) // set bomb after color destroy
            {
                allShapesTiles.AddRange(shapesMatches[i].members);
                if (allShapesTiles.Contains(shapesMatches[i].starter) == false)
                    allShapesTiles.Add(shapesMatches[i].starter);

                if (shapesMatches[i].starter.GetMainObject().MainType == PlayObjectBaseLogic.PlayObjectType.COLOR_DESTROY)
                {
                    for (int j = 0; j < shapesMatches[i].members.Count; j++)
                    {
                        if (shapesMatches[i].members[j].GetMainObject().MainType == PlayObjectBaseLogic.PlayObjectType.BOMB)
                            shapesMatches[i].members[j].GetMainObject().hitByPlayerMove = true;
                    }
                }
            }

            // On a player pass every non-jailed object in the matched shapes is marked
            // hitByPlayerMove.
            for (int i = allShapesTiles.Count - 1; i >= 0 && !ignoreCreation; i--)
            {
                if (allShapesTiles[i].IsJail())
                    continue;

                PlayObjectBaseLogic playObject = allShapesTiles[i].GetMainObject();

                playObject.hitByPlayerMove = true;
            }



            CounterByReferance destroyStartCounter = new CounterByReferance();
            destroyStartCounter.counter++;

            {
                Task boomTask = TasksManager.CreateTask(false, null);
                Action mesageAction = () =>
                {
                    if (clicked_on_boost == false)
                    {
                        // Ordinary matches hit exactly the matched tiles.
                        tilesToHit = allShapesTiles;
                    }
                    else
                    {
                        // Counts each kind of boost in the combined pair and remembers where each
                        // kind sits.
                        int missleCount = 0;
                        int mineCount = 0;
                        int colorDestroyCount = 0;
                        int ColorSwitchCount = 0;
                        Tile colorDestroyTile = null;
                        Tile colorSwitchTile = null;
                        Tile colorObjectRefTile = null;
                        Tile missleRefTile = null;
                        Tile mineClickedRefTile = null;

                        for (int i = 0; i < allShapesTiles.Count; i++)
                        {
                            if (allShapesTiles[i].IsJail())
                                continue;
                            PlayObjectBaseLogic playObject = allShapesTiles[i].GetMainObject();

                            missleCount += (playObject.MainType == PlayObjectBaseLogic.PlayObjectType.MISSLE_HORIZONTAL || playObject.MainType == PlayObjectBaseLogic.PlayObjectType.MISSLE_VERTICAL) ? 1 : 0;
                            mineCount += (playObject.MainType == PlayObjectBaseLogic.PlayObjectType.BOMB) ? 1 : 0;
                            colorDestroyCount += (playObject.MainType == PlayObjectBaseLogic.PlayObjectType.COLOR_DESTROY) ? 1 : 0;
                            ColorSwitchCount += (playObject.MainType == PlayObjectBaseLogic.PlayObjectType.COLOR_SWITCH) ? 1 : 0;
                            if (playObject.MainType == PlayObjectBaseLogic.PlayObjectType.COLOR_DESTROY)
                            {
                                colorDestroyTile = allShapesTiles[i];
                                // The colour destroy targets the colour of the other tile of the
                                // pair: index 0 reads index 1, and any other index reads index 0.
                                colorDestroyTile.GetMainObject().HitSubType = i == 0 ? allShapesTiles[1].GetMainObject().SubType : allShapesTiles[0].GetMainObject().SubType;
                            }
                            else if (playObject.MainType == PlayObjectBaseLogic.PlayObjectType.COLOR_SWITCH)
                            {
                                colorSwitchTile = allShapesTiles[i];
                            }
                            else
                            {
                                colorObjectRefTile = allShapesTiles[i];
                                if (playObject.MainType == PlayObjectBaseLogic.PlayObjectType.MISSLE_HORIZONTAL || playObject.MainType == PlayObjectBaseLogic.PlayObjectType.MISSLE_VERTICAL)
                                {
                                    missleRefTile = allShapesTiles[i];
                                }
                            }

                            if (playObject.MainType == PlayObjectBaseLogic.PlayObjectType.BOMB && allShapesTiles[i] == tileClicked)
                            {
                                mineClickedRefTile = allShapesTiles[i];
                            }
                        }

                        // Combination rules: two or more missiles, missile with bomb, two bombs,
                        // missile or bomb with one colour destroy, two colour destroys, missile or
                        // bomb with one colour switch, two switches, and colour destroy with
                        // switch. Only the first six use the forced-boost hit tree.
                        bool missleBoost = missleCount > 1 && mineCount == 0 && colorDestroyCount == 0;
                        bool missleAndStickyBoost = missleCount > 0 && mineCount > 0 && colorDestroyCount == 0;
                        bool stickyBoost = mineCount > 1 && colorDestroyCount == 0;
                        bool missleTripleBoost = missleCount > 0 && mineCount == 0 && colorDestroyCount == 1;
                        bool missleDestroyTripleBoost = mineCount > 0 && colorDestroyCount == 1;
                        bool DestroyTripleBoost = colorDestroyCount > 1;
                        bool missleAndColorSwitch = missleCount > 0 && mineCount == 0 && ColorSwitchCount == 1;
                        bool mineAndColorSwitch = mineCount > 0 && ColorSwitchCount == 1;
                        bool DoubleColorSwitch = ColorSwitchCount > 1;
                        bool DestroyColorAndColorSwitch = colorDestroyCount > 0 && ColorSwitchCount > 0;

                        // Only in a bomb pair is the clicked bomb kept out of the destroy loop
                        // below.
                        if (!stickyBoost)
                        {
                            mineClickedRefTile = null;
                        }

                        forceBoost = missleBoost || missleAndStickyBoost || stickyBoost || missleTripleBoost || missleDestroyTripleBoost || DestroyTripleBoost;

                        PlayObjectBaseLogic.PlayObjectType colorDestroyCreateBoostType = PlayObjectBaseLogic.PlayObjectType.NON;

                        if (DestroyTripleBoost || DoubleColorSwitch || DestroyColorAndColorSwitch)
                        {
                            // Two colour destroys, two switches, or a colour destroy with a switch
                            // hit every tile of the board.
                            hasAllMatchesLine = true;

                            tilesToHit = Board.instance.GetAllTiles();
                            TasksManager.CreateTimedTask(true, 0.8f, null).AddAction(() => {
                                Audio.instance.playSound("BlockBlast2-2ColorDestroy", 0.05f);
                            });
                        }
                        else if (mineAndColorSwitch)
                        {
                            // Every tile of the switch's target colour becomes a bomb. If the
                            // player did not click the switch, the two objects trade tiles so the
                            // switch sits on tileClicked, and the switch's old tile, now holding
                            // the coloured object, is added to the hit list.
                            hasAllMatchesLine = true;

                            colorDestroyCreateBoostType = PlayObjectBaseLogic.PlayObjectType.BOMB;

                            PlayObjectBaseLogic.PlayObjectColor possibleMainTypeForColorTile = colorObjectRefTile.GetMainObject().SubType;
                            if (tileClicked.GetMainObject().MainType != PlayObjectBaseLogic.PlayObjectType.COLOR_SWITCH)
                            {
                                possibleMainTypeForColorTile = tileClicked.GetMainObject().SubType;
                                // switch possition of logics
                                PlayObjectBaseLogic playObjectTemp = tileClicked.GetMainObject();
                                PlayObjectBaseLogic playObjectTemp2 = colorSwitchTile.GetMainObject();
                                playObjectTemp2.SetTile(tileClicked);
                                playObjectTemp.SetTile(colorSwitchTile);
                                colorObjectRefTile = colorSwitchTile;
                            }

                            tilesToHit = Board.instance.GetTilesOfColor(tileClicked.GetMainObject().HitSubType);

                            if (tilesToHit.Contains(colorObjectRefTile) == false)
                            {
                                tilesToHit.Add(colorObjectRefTile);
                            }
                        }
                        else if (missleAndColorSwitch)
                        {
                            // Same as the bomb case above, but the new objects are missiles of
                            // random orientation.
                            hasAllMatchesLine = true;

                            colorDestroyCreateBoostType = PlayObjectBaseLogic.PlayObjectType.MISSLE_HORIZONTAL;

                            PlayObjectBaseLogic.PlayObjectColor possibleMainTypeForColorTile = colorObjectRefTile.GetMainObject().SubType;
                            if (tileClicked.GetMainObject().MainType != PlayObjectBaseLogic.PlayObjectType.COLOR_SWITCH)
                            {
                                possibleMainTypeForColorTile = tileClicked.GetMainObject().SubType;
                                // switch possition of logics
                                PlayObjectBaseLogic playObjectTemp = tileClicked.GetMainObject();
                                PlayObjectBaseLogic playObjectTemp2 = colorSwitchTile.GetMainObject();
                                playObjectTemp2.SetTile(tileClicked);
                                playObjectTemp.SetTile(colorSwitchTile);
                                colorObjectRefTile = colorSwitchTile;
                            }

                            tilesToHit = Board.instance.GetTilesOfColor(tileClicked.GetMainObject().HitSubType);
                            if (tilesToHit.Contains(colorObjectRefTile) == false)
                            {
                                tilesToHit.Add(colorObjectRefTile);
                            }
                        }
                        else if (missleDestroyTripleBoost)
                        {
                            // Bomb with colour destroy: every tile of the clicked object's colour
                            // (or the coloured object's, when the destroy was clicked) becomes a
                            // bomb; the colour destroy is moved onto tileClicked if it was not
                            // there.
                            hasAllMatchesLine = true;

                            colorDestroyCreateBoostType = PlayObjectBaseLogic.PlayObjectType.BOMB;

                            // switch possition of logics
                            PlayObjectBaseLogic.PlayObjectColor possibleMainTypeForColorTile = colorObjectRefTile.GetMainObject().SubType;
                            if (tileClicked.GetMainObject().MainType != PlayObjectBaseLogic.PlayObjectType.COLOR_DESTROY)
                            {
                                possibleMainTypeForColorTile = tileClicked.GetMainObject().SubType;

                                // switch possition of logics
                                PlayObjectBaseLogic playObjectTemp = tileClicked.GetMainObject();
                                PlayObjectBaseLogic playObjectTemp2 = colorDestroyTile.GetMainObject();
                                playObjectTemp2.SetTile(tileClicked);
                                playObjectTemp.SetTile(colorDestroyTile);
                            }
                            tilesToHit = Board.instance.GetTilesOfColor(possibleMainTypeForColorTile);
                        }
                        else if (missleTripleBoost)
                        {
                            // Missile with colour destroy: the same selection, turned into
                            // missiles instead of bombs.
                            hasAllMatchesLine = true;

                            colorDestroyCreateBoostType = PlayObjectBaseLogic.PlayObjectType.MISSLE_HORIZONTAL;

                            // switch possition of logics
                            PlayObjectBaseLogic.PlayObjectColor possibleMainTypeForColorTile = colorObjectRefTile.GetMainObject().SubType;
                            if (tileClicked.GetMainObject().MainType != PlayObjectBaseLogic.PlayObjectType.COLOR_DESTROY)
                            {
                                possibleMainTypeForColorTile = tileClicked.GetMainObject().SubType;

                                // switch possition of logics
                                PlayObjectBaseLogic playObjectTemp = tileClicked.GetMainObject();
                                PlayObjectBaseLogic playObjectTemp2 = colorDestroyTile.GetMainObject();
                                playObjectTemp2.SetTile(tileClicked);
                                playObjectTemp.SetTile(colorDestroyTile);
                            }
                            tilesToHit = Board.instance.GetTilesOfColor(possibleMainTypeForColorTile);
                        }
                        else if (stickyBoost)
                        {
                            // Two bombs hit everything GetAroundTiles returns for reach 2 around
                            // the clicked tile, with a wide shock wave and a creation effect.
                            hasAllMatchesLine = true;

                            tilesToHit = Board.instance.GetAroundTiles(tileClicked, 2);


                            actBoostEffect = () =>
                            {
                                ShockWaveCamera.instance.RunEffect(tileClicked.transform.position, 2f);
                                Audio.instance.playSound("BlockBlast-Bomb", 0.05f);
                                GameObject twoBombsCreationEffect = Instantiate(ReferanceHandler.instance.TwoBombsEffect, tileClicked.transform.position, ReferanceHandler.instance.TwoBombsEffect.transform.rotation);
                                twoBombsCreationEffect.SetActive(true);
                            };
                        }
                        else if (missleAndStickyBoost)
                        {
                            // Missile with bomb hits what GetRowX and GetRowY return with width 1
                            // through the clicked tile, shown as three horizontal and three
                            // vertical rocket stripes one tile apart.
                            hasAllMatchesLine = true;

                            tilesToHit = CombineTiles(tilesToHit, Board.instance.GetRowX(tileClicked.GetX(), 1));
                            tilesToHit = CombineTiles(tilesToHit, Board.instance.GetRowY(tileClicked.GetY(), 1));


                            actBoostEffect = () =>
                            {
                                Vector3 center = tileClicked.GetPosition();
                                ShockWaveCamera.instance.RunEffect(center, 1.3f);

                                float tileSize = Board.instance.GetWorldTileSize();

                                Sprite stripesSprite = ((MissleUI)missleRefTile.GetMainObject().GetUI()).MainSprite.sprite;

                                Vector3[] offsetsH = { center + new Vector3(-tileSize, 0, 0), center, center + new Vector3(tileSize, 0, 0) };
                                Vector3[] offsetsV = { center + new Vector3(0, -tileSize, 0), center, center + new Vector3(0, tileSize, 0) };
                                Action<GameObject, Sprite> swapRocketSprite = (GameObject obj, Sprite sprite) =>
                                {
                                    var sprites = obj.GetComponentsInChildren<SpriteRenderer>();
                                    for (int j = 0; j < sprites.Length; j++)
                                    {
                                        sprites[j].sprite = sprite;
                                    }
                                };

                                for (int j = 0; j < offsetsH.Length; j++)
                                {
                                    GameObject stripesH = ReferanceHandler.Get(ReferanceHandler.instance.RocketEffect);
                                    Color rocketStripeColor = Color.yellow;
                                    Color rocketOffColor = Color.white;


                                    stripesH.GetComponent<StripesEffect>().RunEffect(offsetsH[j], true, new CounterByReferance(), rocketStripeColor, rocketOffColor);
                                }

                                for (int j = 0; j < offsetsV.Length; j++)
                                {
                                    GameObject stripesV = ReferanceHandler.Get(ReferanceHandler.instance.RocketEffect);
                                    Color rocketStripeColor = Color.yellow;
                                    Color rocketOffColor = Color.white;

                                    stripesV.GetComponent<StripesEffect>().RunEffect(offsetsV[j], false, new CounterByReferance(), rocketStripeColor, rocketOffColor);
                                }

                                Audio.instance.playSound("Match3_stripes", 0.25f);
                            };
                        }
                        else if (missleBoost)
                        {
                            // Two missiles hit what GetRowX and GetRowY return with width 0
                            // through the clicked tile, shown as one stripe each way.
                            hasAllMatchesLine = true;

                            tilesToHit = CombineTiles(tilesToHit, Board.instance.GetRowX(tileClicked.GetX(), 0));
                            tilesToHit = CombineTiles(tilesToHit, Board.instance.GetRowY(tileClicked.GetY(), 0));




                            actBoostEffect = () =>
                            {
                                Vector3 center = tileClicked.GetPosition();
                                ShockWaveCamera.instance.RunEffect(center, 1f);

                                Sprite rocketMainSprite = ((MissleUI)missleRefTile.GetMainObject().GetUI()).MainSprite.sprite;
                                Action<GameObject, Sprite> swapRocketSprite = (GameObject obj, Sprite sprite) =>
                                {
                                    var sprites = obj.GetComponentsInChildren<SpriteRenderer>();
                                    for (int j = 0; j < sprites.Length; j++)
                                    {
                                        sprites[j].sprite = sprite;
                                    }
                                };

                                GameObject stripesH = ReferanceHandler.Get(ReferanceHandler.instance.RocketEffect);
                                Color rocketStripeColor = Color.yellow;
                                Color rocketOffColor = Color.white;
                                stripesH.GetComponent<StripesEffect>().RunEffect(center, false, new CounterByReferance(), rocketStripeColor, rocketOffColor);

                                GameObject stripesV = ReferanceHandler.Get(ReferanceHandler.instance.RocketEffect);
                                stripesV.GetComponent<StripesEffect>().RunEffect(center, true, new CounterByReferance(), rocketStripeColor, rocketOffColor);

                                Audio.instance.playSound("Match3_stripes", 0.25f);
                            };
                        }

                        // A lone colour destroy or colour switch that was clicked is kept out of
                        // the destroy loop; a lone switch stops the loop at once, so nothing in
                        // the pair is destroyed there.
                        bool isOneColorDestroy = tileClicked.GetMainObject().MainType == PlayObjectBaseLogic.PlayObjectType.COLOR_DESTROY && colorDestroyCount == 1 && !DestroyColorAndColorSwitch;
                        bool isOneColorSwitch = tileClicked.GetMainObject().MainType == PlayObjectBaseLogic.PlayObjectType.COLOR_SWITCH && ColorSwitchCount == 1 && !DestroyColorAndColorSwitch;
                        for (int i = 0; i < allShapesTiles.Count; i++)
                        {
                            if (isOneColorSwitch)
                                break; // do not break it

                            if (allShapesTiles[i].IsJail())
                                continue;

                            if (allShapesTiles[i] == mineClickedRefTile)
                                continue;

                            PlayObjectBaseLogic playObject = allShapesTiles[i].GetMainObject();
                            if (isOneColorDestroy)
                            {
                                if (allShapesTiles[i].GetMainObject().MainType == PlayObjectBaseLogic.PlayObjectType.COLOR_DESTROY && !DestroyColorAndColorSwitch)
                                    continue;
                            }
                            if (isOneColorSwitch)
                            {
                                if (allShapesTiles[i].GetMainObject().MainType == PlayObjectBaseLogic.PlayObjectType.COLOR_SWITCH && !DestroyColorAndColorSwitch)
                                    continue;
                            }

                            // The combining objects are removed here, ahead of the hit stage.
                            playObject.DestroySelfDisableEffect(false, false); // IMPORTANT LOGIC SWITCHER
                        }


                        // destroyStartBCounter is held until the combine effect reports done, or
                        // released at once when there is no effect; the conversion stage waits on
                        // it.
                        CounterByReferance destroyStartBCounter = new CounterByReferance();
                        destroyStartBCounter.counter++;
                        Task destroyTaskA = TasksManager.CreateTask(false, null);
                        Action destroyStartA = () =>
                        {
                            if (hasAllMatchesLine == true && OnlyLogic == false)
                            {
                                BoostCombineEffect.instance.SetTileClicked(tileClicked);
                                shapesMatches[0].starter.GetMainObject().OnBoostCombineEffect(shapesMatches[0].starter == tileClicked);
                                shapesMatches[0].members[0].GetMainObject().OnBoostCombineEffect(shapesMatches[0].members[0] == tileClicked);
                                BoostCombineEffect.instance.StartEffect(destroyStartBCounter, colorDestroyCount + ColorSwitchCount);
                                Audio.instance.playSound("BlockBlast2-EndGameProjectile", 0.05f);
                            }

                            destroyStartBCounter.counter--;
                        };
                        destroyTaskA.AddAction(destroyStartA);

                        // Keeps destroyStartCounter open until the conversion stage has run.
                        destroyStartCounter.counter++;
                        CounterByReferance destroyStartCCounter = new CounterByReferance();
                        destroyStartCCounter.counter++;
                        {
                            Task destroyTaskB = TasksManager.CreateTask(false, destroyStartBCounter);
                            Action destroyStartB = () =>
                            {
                                // Break effects are switched off on every tile about to be hit.
                                for (int i = 0; i < tilesToHit.Count; i++)
                                {
                                    PlayObjectBaseLogic playObject = tilesToHit[i].GetMainObject();
                                    if (playObject != null)
                                        playObject.disableBreakEffect = true;
                                }

                                // For colour-changer combos each hit tile's object is replaced by
                                // a new bomb or missile of the same colour, already marked as hit
                                // by the player; afterwards only tileClicked remains in the hit
                                // list.
                                if (colorDestroyCreateBoostType != PlayObjectBaseLogic.PlayObjectType.NON)
                                {
                                    for (int i = 0; i < tilesToHit.Count; i++)
                                    {
                                        PlayObjectBaseLogic.PlayObjectType createType = PlayObjectBaseLogic.PlayObjectType.BOMB;
                                        if (colorDestroyCreateBoostType == PlayObjectBaseLogic.PlayObjectType.MISSLE_HORIZONTAL)
                                        {
                                            bool isHorizontal = RandomManager.GetRandom(0, 2) == 1;
                                            createType = isHorizontal ? PlayObjectBaseLogic.PlayObjectType.MISSLE_HORIZONTAL : PlayObjectBaseLogic.PlayObjectType.MISSLE_VERTICAL;
                                        }

                                        PlayObjectBaseLogic playObject = tilesToHit[i].GetMainObject();
                                        playObject.DestroySelfDisableEffect(true, true);
                                        PlayObjectBaseLogic newPlayObject = Board.instance.CommonCreateNewPlayObject(tilesToHit[i], createType, playObject.SubType, false, true, 0, false);
                                        newPlayObject.OnShowCreationEffect(counter);
                                        newPlayObject.hitByPlayerMove = true;

                                        if (isOneColorDestroy)
                                            newPlayObject.flagForColorDestroy = tileClicked.GetMainObject();

                                        if (isOneColorSwitch && tilesToHit[i] != colorObjectRefTile)
                                            newPlayObject.DestroySelfDisableEffect(false, true);

                                        dontSendItemCollectEvent = true;
                                    }




                                    tilesToHit = new List<Tile>()
                                    {
                                        tileClicked
                                    };
                                }
                                destroyStartCCounter.counter--;
                                destroyStartCounter.counter--;
                            };
                            destroyTaskB.AddAction(destroyStartB);
                        }
                    }
                    destroyStartCounter.counter--;
                };
                boomTask.AddAction(mesageAction);
            }

            Action CreateBoostFunc = null;
            // tilesToHit is reassigned inside the task actions above, which run after this line,
            // so the hit stage must read it again later.
            List<Tile> myTilesToHit = tilesToHit;

            CounterByReferance destroyStartDCounter = new CounterByReferance();
            destroyStartDCounter.counter++;
            Task destroyTask = TasksManager.CreateTask(false, destroyStartCounter);
            Action destroyStartD = () =>
            {
                if (actBoostEffect != null && !OnlyLogic)
                    actBoostEffect();
                destroyStartDCounter.counter--;
            };
            destroyTask.AddAction(destroyStartD);

            CounterByReferance destroyStartECounter = new CounterByReferance();
            destroyStartECounter.counter++;
            Task destroyTaskC = TasksManager.CreateTask(false, destroyStartDCounter);
            Action destroyStartE = () =>
            {
                // Read again here because the earlier task actions may have reassigned tilesToHit
                // after the method returned.
                myTilesToHit = tilesToHit;
                int tilesHitCount = myTilesToHit.Count;
                for (int i = 0; i < myTilesToHit.Count; i++)
                {
                    if (myTilesToHit[i].IsJail())
                        tilesHitCount--;
                }

                // ChangeOnlyStarter results are matches that create a new object on their starter
                // tile.
                bool hasMerge = false;
                for (int i = 0; i < shapesMatches.Count; i++)
                {
                    if (shapesMatches[i].actionType == MatchResult.EActionType.ChangeOnlyStarter)
                    {
                        hasMerge = true;
                        break;
                    }
                }

                if (hasMerge)
                {
                    CounterByReferance destroyStartFCounter = new CounterByReferance();
                    destroyStartFCounter.counter++;
                    Task destroyTaskD = TasksManager.CreateTask(false, null);

                    Action destroyStartF = () =>
                    {
                        for (int i = 0; i < shapesMatches.Count; i++)
                        {
                            MatchResult match = shapesMatches[i];
                            if (match.actionType != MatchResult.EActionType.ChangeOnlyStarter)
                                continue;

                            List<Tile> selectedTilesCopy = new List<Tile>(match.members);

                            bool hit_boost = false;
                            // A merge that includes a boost is skipped, and its tiles are only
                            // hit.
                            for (int j = 0; j < selectedTilesCopy.Count && !hit_boost; j++)
                            {
                                if (selectedTilesCopy[j].GetMainObject().GetIsBoost())
                                {
                                    hit_boost = true;
                                    break;
                                }
                            }
                            if (hit_boost)
                                continue;

                            if (selectedTilesCopy.Contains(match.starter) == false)
                                selectedTilesCopy.Add(match.starter);

                            for (int j = 0; j < selectedTilesCopy.Count; j++)
                            {
                                if (selectedTilesCopy[j].IsJail())
                                    continue;
                                // Each non-jailed tile slides to the starter; destroyStartFCounter
                                // waits for all of them.
                                selectedTilesCopy[j].OnMoveToCenter(match.starter.GetPosition(), destroyStartFCounter, ignoreCreation);
                            }
                        }
                        destroyStartFCounter.counter--;
                    };

                    destroyTaskD.AddAction(destroyStartF);

                    destroyStartECounter.counter++;
                    CounterByReferance destroyStartGCounter = new CounterByReferance();
                    destroyStartGCounter.counter++;
                    Task destroyTaskE = TasksManager.CreateTask(false, destroyStartFCounter);
                    Action destroyStartG = () =>
                    {
                        // The creation is stored and called one stage later, after the merge
                        // animation has finished.
                        CreateBoostFunc = () =>
                        {
                            for (int i = 0; i < shapesMatches.Count; i++)
                            {
                                MatchResult match = shapesMatches[i];
                                if (match.actionType != MatchResult.EActionType.ChangeOnlyStarter)
                                    continue;

                                Tile tileForBoostObject = match.starter;
                                // If the starter holds a boost, a random member is tried instead,
                                // up to 100 times, so an existing boost is not replaced.
                                for (int o = 0; o < 100 && tileForBoostObject.GetMainObject().GetIsBoost(); o++)
                                    tileForBoostObject = match.members[RandomManager.GetRandom(0, match.members.Count)];

                                // The object on that tile is removed before the new one is
                                // created; a CUBE_CHANGE_COLOR object passes false as the second
                                // argument.
                                tileForBoostObject.GetMainObject().DestroySelfDisableEffect(true, (tileForBoostObject.GetMainObject().MainType == PlayObjectBaseLogic.PlayObjectType.CUBE_CHANGE_COLOR ? false : true));
                                PlayObjectBaseLogic matchResultPlayObject = Board.instance.CommonCreateNewPlayObject(tileForBoostObject, match.changeMain, match.changeSub, false, true, 0, false);
                                matchResultPlayObject.OnShowCreationEffect(counter);
                                matchResultPlayObject.SetLogicHitCountOnTile(tileForBoostObject);
                            }
                        };

                        destroyStartGCounter.counter--;
                        destroyStartECounter.counter--;
                    };
                    destroyTaskE.AddAction(destroyStartG);
                }
                destroyStartECounter.counter--;
            };
            destroyTaskC.AddAction(destroyStartE);

            CounterByReferance destroyStartICounter = new CounterByReferance();
            destroyStartICounter.counter++;
            Task destroyTaskF = TasksManager.CreateTask(false, destroyStartECounter);
            Action destroyStartI = () =>
            {
                CreateBoostFunc?.Invoke();
                destroyStartICounter.counter--;
            };
            destroyTaskF.AddAction(destroyStartI);


            CounterByReferance destroyStartHCounter = new CounterByReferance();
            destroyStartHCounter.counter++;
            Task finalCallback = TasksManager.CreateTask(false, destroyStartICounter);
            Action posting = () =>
            {
                // The hit tiles become a hit tree; on a boost pair the top-level delays are
                // replaced in SetHitTilesData by distance from the clicked tile.
                HitTreeData root = new HitTreeData();
                HitTreeData.CreateWithList(root, myTilesToHit, forceBoost);

                List<Tile> hittedTiles = new List<Tile>();
                SetHitTilesData(root, counter, hittedTiles, clicked_on_boost, tileClicked);

                for (int i = 0; i < hittedTiles.Count; i++)
                {
                    // Every tile hit directly or through the tree acts once; destroyStartHCounter
                    // waits for all of them before counter is released.
                    hittedTiles[i].ActHitTilesData(destroyStartHCounter, ignoreCreation);
                }

                destroyStartHCounter.counter--;
            };
            finalCallback.AddAction(posting);



            Task doneTask = TasksManager.CreateTask(false, destroyStartHCounter);
            Action done = () =>
            {
                counter.counter--;
            };
            doneTask.AddAction(done);
        }

        /// <summary>
        /// Walks the hit tree depth first. A child whose SetDirectHitData returns true is recorded
        /// once and its own children are walked; a false return ends that branch. With
        /// overrideDelay the top-level delay is 0.05 seconds per tile of distance from the clicked
        /// tile: from (4,4) to (7,8) is 5 tiles, so 0.25 seconds. Deeper levels keep their own
        /// delays.
        /// </summary>
        private void SetHitTilesData(HitTreeData root, CounterByReferance counter, List<Tile> hittedTiles, bool overrideDelay, Tile tileClicked)
        {
            for (int i = 0; i < root.childrens.Count; i++)
            {
                HitData hitData = root.childrens[i].hitData;
                Tile tile = hitData.tile;
                float delay = root.childrens[i].GetDelay();

                if (overrideDelay == true)
                {
                    delay = Vector3.Distance(new Vector3(tile.GetX(), tile.GetY()), new Vector3(tileClicked.GetX(), tileClicked.GetY())) * 0.05f;
                }

                bool hit = tile.SetDirectHitData(root.childrens[i], delay);
                if (hit)
                {
                    if (hittedTiles.Contains(tile) == false)
                        hittedTiles.Add(tile);

                    SetHitTilesData(root.childrens[i], counter, hittedTiles, false, null);
                }
            }
        }

        /// <summary>
        /// Runs the destroyed-object handlers from priority 8 down to 0, newest first within a
        /// priority, and stops once one marks the object's fill as consumed. Otherwise missiles,
        /// bombs and colour destroys count as collected items 0, 1 and 2, but only when collect
        /// events are not blocked and this level is above the saved "mlc" value.
        /// </summary>
        public void OnPlayobjectDestroyed(PlayObjectBaseLogic playobject)
        {
            for (int i = 8; i >= 0; i--)
            {
                for (int j = OnPlayobjectDestroyedEvents.Count - 1; j >= 0; j--)
                {
                    if (OnPlayobjectDestroyedEvents[j].getPriotiy() == i)
                    {
                        OnPlayobjectDestroyedEvents[j].action(playobject);
                        if (playobject.fillConsumed)
                            return;
                    }
                }
            }



            int itemID = -1;
            switch (playobject.MainType)
            {
                case PlayObjectBaseLogic.PlayObjectType.MISSLE_HORIZONTAL:
                case PlayObjectBaseLogic.PlayObjectType.MISSLE_VERTICAL:
                    itemID = 0;
                    break;
                case PlayObjectBaseLogic.PlayObjectType.BOMB:
                    itemID = 1;
                    break;
                case PlayObjectBaseLogic.PlayObjectType.COLOR_DESTROY:
                    itemID = 2;
                    break;
            }

            int lastLevel = PlayerPrefs.GetInt("mlc" + Common.GetCurrentGameModePrefix());
            bool willWinRightNow = lastLevel < LevelNumber;

            if (itemID != -1 && dontSendItemCollectEvent == false && willWinRightNow == true)
            {
                EventCollectItems.AddProgress(itemID);
            }
        }




        /// <summary>
        /// Tweens a UI object to its logic tile. The duration starts at 2 × MoveDownSpeed per tile
        /// of distance and shrinks by 8% each frame, so the move speeds up: with 0.08 it starts at
        /// 0.16 seconds per tile. Distances under 0.01 finish at once, and OnFinish runs before the
        /// counter is released.
        /// </summary>
        public IEnumerator MoveObjectToTile(PlayObjectBaseUI playObject, int delayIndex, CounterByReferance counter, Action OnFinish = null)
        {
            counter.counter++;
            float startTime = Time.time;
            float normalize = 0;


            Vector3 fromPos = playObject.transform.localPosition;
            Vector3 toPos = GraphicHelper.GetPositionInBoardLocal(playObject.objectLogic.CurrentTile.GetX(), playObject.objectLogic.CurrentTile.GetY());
            float distance = Vector3.Distance(fromPos, toPos);
            float tilesDistance = Vector3.Distance(fromPos, toPos) / Board.instance.GetTileSize();

            float startSpeed = MoveDownSpeed * 2;
            while (normalize < 1 && distance > 0.01f)
            {
                normalize = (Time.time - startTime) / (startSpeed * tilesDistance);
                startSpeed *= 0.92f;
                normalize = normalize > 1 ? 1 : normalize;
                playObject.transform.localPosition = Vector3.Lerp(fromPos, toPos, normalize);
                if (normalize < 1) yield return null;
            }
            if (OnFinish != null)
                OnFinish();
            counter.counter--;
        }

        /// <summary>
        /// Records a changed tile once, for the next cascade pass.
        /// </summary>
        public void OnTileChanged(Tile tile)
        {
            if (ChangedTiles.Contains(tile) == false)
                ChangedTiles.Add(tile);
        }



        /// <summary>
        /// Refills the board in waves. Each wave pulls objects straight down, then diagonally from
        /// the sides, then spawns new ones at creation spots, recording one move phase per object.
        /// When nothing more moves every object plays its phases, and once all have landed the next
        /// cascade pass starts with DestroyAndMoveRecursive(true).
        /// </summary>
        private IEnumerator StartMovmentNew(CounterByReferance counter)
        {
            counter.counter++;

            CounterByReferance movementCounter = new CounterByReferance();


            Dictionary<int, Tile> lowestTilesByX = new Dictionary<int, Tile>();
            List<Tile> lowestTiles = new List<Tile>();
            List<PlayObjectBaseLogic> playObjectsToMoveDown = new List<PlayObjectBaseLogic>();
            Dictionary<PlayObjectBaseLogic, List<PlayObjectMovePhase>> moveActions = new Dictionary<PlayObjectBaseLogic, List<PlayObjectMovePhase>>();
            int movesCounter = 0;
            bool anythingMoved = false;
            bool tookFromSides = false;
            List<PlayObjectBaseLogic> newPlayObjectsForManipulate = new List<PlayObjectBaseLogic>();
            do
            {
                anythingMoved = false;
                playObjectsToMoveDown.Clear();
                List<Tile> creationToRefill = new List<Tile>();

                // take free tiles from above
                do
                {
                    List<Tile> tilesForSides = new List<Tile>();
                    lowestTilesByX.Clear();
                    lowestTiles.Clear();
                    tookFromSides = false;
                    // Keeps one tile per column: the first FreeTiles entry seen for a column is
                    // taken as it is, and later entries replace it only when they are free and
                    // lower.
                    for (int i = 0; i < FreeTiles.Count; i++)
                    {
                        if (lowestTilesByX.ContainsKey(FreeTiles[i].GetX()) == false)
                            lowestTilesByX.Add(FreeTiles[i].GetX(), FreeTiles[i]);
                        if (lowestTilesByX[FreeTiles[i].GetX()].GetY() > FreeTiles[i].GetY() && FreeTiles[i].IsFree())
                            lowestTilesByX[FreeTiles[i].GetX()] = FreeTiles[i];
                    }
                    foreach (Tile tile in lowestTilesByX.Values)
                    {
                        lowestTiles.Add(tile);
                    }
                    for (int i = 0; i < lowestTiles.Count; i++)
                    {
                        int x = lowestTiles[i].GetX();
                        Tile tileAbove = null;
                        Tile freeTile = null;
                        // Walks up the column from the lowest free tile; at each row j the tile at
                        // j - 1 is the target and the tile above it the source.
                        for (int j = lowestTiles[i].GetY(); j < Board.instance.BoardTiles[x].Count; j++)
                        {
                            PlayObjectBaseLogic playObject = null;
                            freeTile = Board.GetTile(x, j - 1, false);
                            bool wasFreeTile = false;
                            if (freeTile == null)
                                continue;
                            tileAbove = (freeTile.TileAbove == null) ? freeTile : freeTile.TileAbove;
                            // A free creation spot is queued to receive a new object. When the
                            // creation spot is occupied, its object is pulled down and the row is
                            // checked again (wasFreeTile leads to j--).
                            if (tileAbove.IsCreationSpot)
                            {
                                if (tileAbove.IsFree())
                                {
                                    freeTile = tileAbove;

                                    if (freeTile.IsExist() == false)
                                        continue;
                                    if (creationToRefill.Contains(freeTile) == false) creationToRefill.Add(freeTile);
                                }
                                else
                                {
                                    wasFreeTile = true;
                                }
                            }

                            if (freeTile.IsExist() == false)
                                continue;
                            if (freeTile.IsFree() == false)
                                continue;

                            playObject = ((playObject == null) ? tileAbove.GetFallDownObject() : playObject);
                            // A free target with nothing above to fall into it goes to the
                            // side-fill list.
                            if (playObject == null)
                            {
                                if (tilesForSides.Contains(freeTile) == false)
                                    tilesForSides.Add(freeTile);
                            }
                            else
                            {
                                if (playObject == null)
                                    continue;
                                // An object moves at most once per wave.
                                if (playObjectsToMoveDown.Contains(playObject) == false)
                                    playObjectsToMoveDown.Add(playObject);
                                else
                                    continue;

                                playObject.SetTile(freeTile);
                                if (wasFreeTile)
                                    j--;
                                anythingMoved = true;
                            }
                        }
                    }

                    // Bubble-sorts the side-fill targets by Y in descending order, so higher
                    // targets are filled first.
                    if (tilesForSides.Count > 1)
                    {
                        bool hasCompleteSort = false;
                        do
                        {
                            hasCompleteSort = false;
                            for (int i = tilesForSides.Count - 2; i >= 0; i--)
                            {
                                Tile itemLeft = tilesForSides[i + 1];
                                Tile itemRight = tilesForSides[i];

                                if (itemLeft.GetY() > itemRight.GetY())
                                {
                                    tilesForSides[i + 1] = itemRight;
                                    tilesForSides[i] = itemLeft;
                                    hasCompleteSort = true;
                                }
                            }
                        } while (hasCompleteSort);
                    }

                    for (int i = 0; i < tilesForSides.Count; i++)
                    {
                        Tile tileToRefillFromR = tilesForSides[i];
                        PlayObjectBaseLogic playObject = null;
                        bool flagA = false;
                        bool flagB = false;
                        // A target is skipped when something straight above can still reach it:
                        // the walk upward stops at a fall-down object (flagA), a blocked tile, or
                        // a free existing creation spot (flagD).
                        bool flagC = tileToRefillFromR.AboveHaveFromSides();

                        bool flagD = tileToRefillFromR.IsCreationSpot;
                        Tile forAboveCheck = tileToRefillFromR;
                        while (forAboveCheck.IsCreationSpot == false && flagC)
                        {
                            forAboveCheck = forAboveCheck.TileAbove;
                            flagA = forAboveCheck.GetFallDownObject() != null;
                            flagB = forAboveCheck.IsBlocked();
                            flagD = forAboveCheck.IsExist() && forAboveCheck.IsFree() && forAboveCheck.IsCreationSpot;
                            if (flagA || flagB)
                                break;
                            if (flagD)
                                break;
                        }

                        if (flagA || flagD)
                            continue;

                        // Otherwise one of the two upper diagonal neighbours, chosen at random,
                        // gives up its object; if the first choice has none the other is tried.
                        Tile diagonalLeft = Board.GetTile(tileToRefillFromR.GetX() - 1, tileToRefillFromR.GetY() + 1, true);
                        Tile diagonalRight = Board.GetTile(tileToRefillFromR.GetX() + 1, tileToRefillFromR.GetY() + 1, true);
                        PlayObjectBaseLogic playObjectDiagonalLeft = (diagonalLeft != null) ? diagonalLeft.GetFallDownObjectForSides() : null;
                        PlayObjectBaseLogic playObjectDiagonalRight = (diagonalRight != null) ? diagonalRight.GetFallDownObjectForSides() : null;

                        List<PlayObjectBaseLogic> posibles = new List<PlayObjectBaseLogic>() { playObjectDiagonalLeft, playObjectDiagonalRight };

                        PlayObjectBaseLogic selectedPosible = null;
                        do
                        {
                            int randomIndex = RandomManager.GetRandom(0, posibles.Count);
                            selectedPosible = posibles[randomIndex];
                            posibles.RemoveAt(randomIndex);
                        } while (posibles.Count > 0 && selectedPosible == null);

                        if (selectedPosible != null)
                            playObject = selectedPosible;

                        if (playObject == null)
                            continue;
                        if (playObjectsToMoveDown.Contains(playObject) == false)
                            playObjectsToMoveDown.Add(playObject);
                        else
                            continue;

                        playObject.SetTile(tileToRefillFromR);
                        tookFromSides = true;
                    }
                }
                while (tookFromSides);

                // And from top
                for (int i = 0; i < creationToRefill.Count; i++)
                {
                    // Each queued creation spot gets a new object; new normal cubes are kept for
                    // the easing step.
                    Tile tileC = creationToRefill[i];
                    PlayObjectBaseLogic playObject = SpawnNewPlayObject(tileC);
                    if (playObject.MainType == PlayObjectBaseLogic.PlayObjectType.NORMAL_CUBE)
                    {
                        newPlayObjectsForManipulate.Add(playObject);
                    }

                    if (playObjectsToMoveDown.Contains(playObject) == false)
                        playObjectsToMoveDown.Add(playObject);
                    else
                        continue;

                    playObject.SetTile(tileC);
                    anythingMoved = true;
                }
                // move where is movable

                for (int i = 0; i < playObjectsToMoveDown.Count; i++)
                {
                    // Every object moved in this wave gets a move phase to its current tile. An
                    // object seen for the first time is first padded with hide phases for the
                    // waves it missed, so phase i of every object belongs to wave i: an object
                    // first moving in the third wave gets two hide phases and then a move.
                    if (moveActions.ContainsKey(playObjectsToMoveDown[i]) == false)
                    {
                        moveActions.Add(playObjectsToMoveDown[i], new List<PlayObjectMovePhase>());

                        for (int j = 0; j < movesCounter; j++) // pad for new playObjects
                        {
                            PlayObjectMovePhase phase = new PlayObjectMovePhase();
                            phase.type = PlayObjectMovePhase.ActionType.hide;
                            moveActions[playObjectsToMoveDown[i]].Add(phase);
                        }
                    }
                    PlayObjectMovePhase act = new PlayObjectMovePhase();
                    act.type = PlayObjectMovePhase.ActionType.move;
                    act.pos = playObjectsToMoveDown[i].CurrentTile.GetLocalPositionForPlayObject();
                    moveActions[playObjectsToMoveDown[i]].Add(act);
                }
                movesCounter++;

                // keep every one pad correct
                List<PlayObjectBaseLogic> resortPadList = new List<PlayObjectBaseLogic>(moveActions.Keys);
                // Objects that did not move this wave get a hide phase, so every list keeps the
                // same length.
                for (int j = 0; j < resortPadList.Count; j++)
                {
                    PlayObjectBaseLogic playObject = resortPadList[j];
                    List<PlayObjectMovePhase> actions = moveActions[playObject];
                    while (actions.Count < movesCounter)
                    {
                        PlayObjectMovePhase phase = new PlayObjectMovePhase();
                        phase.type = PlayObjectMovePhase.ActionType.hide;
                        actions.Add(phase);
                    }
                }
            } while (lowestTiles.Count > 0 && (anythingMoved || tookFromSides));

            // Waves continue while some column had a free tile and something moved. From the
            // fourth refill of a move, new cubes are recoloured to avoid matches; before that the
            // easing logic may recolour them to help the player.
            objectsFallDownTimes++;
            ManipulatefallingObjects(newPlayObjectsForManipulate, objectsFallDownTimes >= 4);
            List<PlayObjectBaseLogic> movePlayObjects = new List<PlayObjectBaseLogic>(moveActions.Keys);
            // Per-column count of new objects, used to stack them above the board before they
            // fall.
            Dictionary<int, int> raiseX = new Dictionary<int, int>();
            raiseX.Add(0, 0);
            raiseX.Add(1, 0);
            raiseX.Add(2, 0);
            raiseX.Add(3, 0);
            raiseX.Add(4, 0);
            raiseX.Add(5, 0);
            raiseX.Add(6, 0);
            raiseX.Add(7, 0);
            raiseX.Add(8, 0);
            for (int i = 0; i < movePlayObjects.Count; i++)
            {
                StartCoroutine(MoveObjectToTiles(movePlayObjects[i], moveActions[movePlayObjects[i]], movementCounter, raiseX));
            }

            while (movementCounter.IsFinish() == false)
            {
                yield return null;
            }

            counter.counter--;

            if (OnFallDownFinishRecursive != null)
                OnFallDownFinishRecursive();

            if (OnPhaseFinish != null)
                OnPhaseFinish();

            DestroyAndMoveRecursive(true);
        }

        private IEnumerator MoveObjectToTiles(PlayObjectBaseLogic playObject, List<PlayObjectMovePhase> actions, CounterByReferance counter, Dictionary<int, int> raiseX)
        {
            counter.counter++;
            bool firstMove = false;
            PlayObjectBaseUI ui = playObject.GetUI();
            if (ui == null)
            {
                ui = playObject.CreatePlayObjectUI();
                ui.OnCreate(playObject);
                ui.Init();
                ui.gameObject.SetActive(false);
                for (int i = 0; i < actions.Count; i++)
                {
                    if (actions[i].type != PlayObjectMovePhase.ActionType.move)
                        continue;
                    // A new object starts above its first target, raised by 1 + 0.5 × n tiles for
                    // the n-th new object in that column: 1.5, then 2, then 2.5, so spawns don't
                    // overlap.
                    ui.transform.localPosition = actions[i].pos + Vector3.up * Board.instance.GetTileSize() * (1f + 0.5f * (++raiseX[ui.objectLogic.CurrentTile.GetX()]));
                    break;
                }
            }



            // Plays the phases in order. A hide phase waits 0.07 seconds without moving and marks
            // the next move as a first move; a move phase takes 0.07 seconds per tile of distance.
            // The object becomes visible on its first move.
            for (int i = 0; i < actions.Count; i++)
            {
                bool canMultiplyDistance = true;
                if (firstMove == false && actions[i].type == PlayObjectMovePhase.ActionType.move)
                {
                    firstMove = true;
                    if (ui.gameObject.activeSelf == false) ui.gameObject.SetActive(true);
                }
                if (actions[i].type == PlayObjectMovePhase.ActionType.hide)
                {
                    firstMove = false;
                    canMultiplyDistance = false;
                }

                float duration = 0.07f;

                float startTime = Time.time;
                float normalize = 0;
                Vector3 fromPos = ui.transform.localPosition;
                Vector3 toPos = actions[i].pos;
                toPos.z = fromPos.z;
                float multiplyDistance = canMultiplyDistance ? Vector3.Distance(fromPos, toPos) / Board.instance.GetTileSize() : 1;
                while (normalize < 1)
                {
                    normalize = (Time.time - startTime) / (duration * multiplyDistance);
                    normalize = normalize > 1 ? 1 : normalize;

                    if (actions[i].type != PlayObjectMovePhase.ActionType.hide)
                    {
                        ui.transform.localPosition = Vector3.Lerp(fromPos, toPos, normalize);
                    }
                    if (normalize < 1)
                        yield return new WaitForFixedUpdate();
                }

                // Landing callbacks fire at the end of each run of moves: on a move that is last,
                // or that is followed by a hide.
                bool playEndMovmentEvent = (actions.Count - 1 == i && actions[i].type == PlayObjectMovePhase.ActionType.move) || (actions.Count - 1 > i && actions[i + 1].type == PlayObjectMovePhase.ActionType.hide && actions[i].type == PlayObjectMovePhase.ActionType.move);
                if (playEndMovmentEvent)
                {
                    playObject.OnMoveDownFinish();
                    ui.StartCoroutine(ui.OnFinishFallDown());
                }

            }

            counter.counter--;
        }

        #region LEVELS JSON
        /// <summary>
        /// The literal "null" keeps the static LevelJson. "Hmode" is read before the rules because
        /// handleRulesJson uses HardnessLevel; a letter other than e, m or h leaves HardnessLevel
        /// as it was.
        /// </summary>
        public void ReadLevelJson(string leveljson = "null")
        {
            if (leveljson != "null")
            {

                LevelJson = SimpleJSON.JSONNode.Parse(leveljson).AsObject;
            }
            EnableEaseAtLevel = int.Parse(LevelJson["Mease"].Value) == 1;
            if (LevelJson["Hmode"].Value == "e")
                HardnessLevel = 1;
            if (LevelJson["Hmode"].Value == "m")
                HardnessLevel = 0;
            if (LevelJson["Hmode"].Value == "h")
                HardnessLevel = -1;

            handleRulesJson(LevelJson["rules"].AsObject);
            Board.instance.TileDatas = ConvertJsonToTileData(LevelJson["board"].AsObject);
            objectives = GetObjectivesDataFromLevelJson(LevelJson["objs"].AsObject);
        }

        /// <summary>
        /// Example: 30 moves with Hmode "e" gives 33; a score of 5000 × 33/50 gives target 3300;
        /// RepeatCount 1 gives MaxMoves 31, and in the hill or tree event modes 31 × 0.7 is
        /// truncated to 21.
        /// </summary>
        private void handleRulesJson(JSONClass json)
        {
            float movesNormalized = 50;
            float currentMoves = int.Parse(json["moves"].Value) + HardnessLevel * 3;
            int currentScore = int.Parse(json["score"].Value);
            float normalFactor = currentMoves / movesNormalized;
            int newScore = (int)(currentScore * normalFactor);
            MaxColor = int.Parse(json["colors"].Value);
            MaxMoves = (int)currentMoves - 2 * RepeatCount;
            if (Common.GAME_MODE == Common.EGAME_MODE.HILL_EVENT || Common.GAME_MODE == Common.EGAME_MODE.TREE_EVENT)
                MaxMoves = (int)(MaxMoves * 0.7f);

            MovesUsed = 0;
            TargetScore = newScore;
        }

        /// <summary>
        /// Reads each entry's "type" and "count"; int.Parse throws on a missing or non-numeric
        /// value.
        /// </summary>
        public static List<ObjectiveData> GetObjectivesDataFromLevelJson(JSONClass json)
        {
            List<ObjectiveData> result = new List<ObjectiveData>();
            for (int i = 0; i < json.Count; i++)
            {
                ObjectiveData objectiveData = new ObjectiveData();
                objectiveData.type = int.Parse((string)json[i]["type"]);
                objectiveData.count = int.Parse((string)json[i]["count"]);
                result.Add(objectiveData);
            }
            return result;
        }

        public static PlayObjectBaseLogic.PlayObjectType ConvertMainType(PlayObject.PlayObjectType oldType)
        {
            return (PlayObjectBaseLogic.PlayObjectType)oldType;
        }

        /// <summary>
        /// Values above 10000 become type 1; other values are cast unchanged.
        /// </summary>
        public static PlayObjectBaseLogic.PlayObjectType ConvertMainType(int oldType)
        {
            if (oldType > 10000)
                oldType = 1;
            return (PlayObjectBaseLogic.PlayObjectType)oldType;
        }

        /// <summary>
        /// Colours above 5 are clamped to 5: 7 becomes 5.
        /// </summary>
        public static PlayObjectBaseLogic.PlayObjectColor ConvertSubType(PlayObject.PlayObjectColor oldType)
        {
            return (PlayObjectBaseLogic.PlayObjectColor)((int)oldType > 5 ? 5 : (int)oldType);
        }

        /// <summary>
        /// "B" is optional and defaults to 0. A tile exists when its "M" or "S" value is positive.
        /// </summary>
        public static List<TileData> ConvertJsonToTileData(JSONClass json)
        {
            List<TileData> result = new List<TileData>();
            for (int i = 0; i < json.Count; i++)
            {
                TileData tile = new TileData();

                tile.X = int.Parse((string)json[i]["X"]);
                tile.Y = int.Parse((string)json[i]["Y"]);
                int main = int.Parse((string)json[i]["M"]);
                int front = int.Parse((string)json[i]["S"]);
                int back = (json[i]["B"].Value == null || string.IsNullOrEmpty(json[i]["B"].Value)) ? 0 : int.Parse((string)json[i]["B"]);

                tile.Exist = main > 0 || front > 0;
                tile.MainPlayObject = main;
                tile.FrontPlayObject = front;
                tile.BackPlayObject = back;

                result.Add(tile);
            }
            return result;
        }

        #endregion

        #region hint
        /// <summary>
        /// Picks a random hint from the best tier and, unless BotActive is set, starts its
        /// animation; the coroutine stops once activeHint no longer equals it.
        /// </summary>
        private void StartHint()
        {
            activeHint = GetHint(true);
            if (BotActive == false)
                StartCoroutine(ShowHint(activeHint));
        }

        private void StopHint()
        {
            activeHint = null;
        }

        /// <summary>
        /// After 5 seconds it nudges the hint's move object toward its center: out to 30% of the
        /// way in 0.15 seconds, then between 30% and 20% four times at 0.1 seconds each, then back
        /// in 0.15 seconds, 0.7 seconds in all. If the hint is still active it starts again, so the
        /// nudge repeats about every 5.7 seconds. A stored "hntdis" value of 1 turns hints off.
        /// </summary>
        private IEnumerator ShowHint(Hint hint)
        {
            if (PlayerPrefs.GetInt("hntdis") == 1)
                yield break;

            Hint current = hint;
            yield return new WaitForSeconds(5);


            // The hint is dropped if it was stopped or replaced during the wait, or its object is
            // gone.
            if (activeHint != hint || hint == null || hint.move == null || hint.move.GetMainObject() == null)
            {
                yield break;
            }

            PlayObjectBaseUI playObject = hint.move.GetMainObject().GetUI();
            playObject.OnSwitch(true);


            Vector3 startPos = playObject.transform.position;

            Vector3 direction = hint.center.transform.position - startPos;
            direction.z = 0;
            Vector3 targetPosA = startPos + (direction * 0.3f);
            Vector3 targetPosB = startPos + (direction * 0.2f);

            float durationA = 0.15f;
            float durationB = 0.1f;


            float startTime = Time.time;
            float normalize = 0;
            while (normalize < 1 && activeHint == hint && playObject != null)
            {
                normalize = (Time.time - startTime) / durationA;

                playObject.transform.position = Vector3.Lerp(startPos, targetPosA, normalize);
                yield return null;
            }
            startTime = Time.time;
            normalize = 0;
            while (normalize < 1 && activeHint == hint && playObject != null)
            {
                normalize = (Time.time - startTime) / durationB;
                playObject.transform.position = Vector3.Lerp(targetPosA, targetPosB, normalize);
                yield return null;
            }
            startTime = Time.time;
            normalize = 0;
            while (normalize < 1 && activeHint == hint && playObject != null)
            {
                normalize = (Time.time - startTime) / durationB;
                playObject.transform.position = Vector3.Lerp(targetPosB, targetPosA, normalize);
                yield return null;
            }
            startTime = Time.time;
            normalize = 0;
            while (normalize < 1 && activeHint == hint && playObject != null)
            {
                normalize = (Time.time - startTime) / durationB;
                playObject.transform.position = Vector3.Lerp(targetPosA, targetPosB, normalize);
                yield return null;
            }
            startTime = Time.time;
            normalize = 0;
            while (normalize < 1 && activeHint == hint && playObject != null)
            {
                normalize = (Time.time - startTime) / durationB;
                playObject.transform.position = Vector3.Lerp(targetPosB, targetPosA, normalize);
                yield return null;
            }
            startTime = Time.time;
            normalize = 0;
            while (normalize < 1 && activeHint == hint && playObject != null)
            {
                normalize = (Time.time - startTime) / durationA;
                playObject.transform.position = Vector3.Lerp(targetPosA, startPos, normalize);
                yield return null;
            }
            // Position and switch state are restored even when the animation was cut short.
            if (playObject != null)
            {
                playObject.transform.position = startPos;
                playObject.OnSwitch(false);
            }
            if (activeHint == hint)
                StartHint();
        }

        private IEnumerator ShowHint(List<Tile> hintTiles)
        {
            if (PlayerPrefs.GetInt("hntdis") == 1)
                yield break;

            int myIndex = ++hintCountIndex;
            yield return new WaitForSeconds(7);
            while (hintCountIndex == myIndex && CanClick && hintTiles[0].GetMainObject() != null)
            {
                yield return new WaitForSeconds(3);
                if (hintCountIndex != myIndex || CanClick == false || hintTiles[0].GetMainObject() == null)
                    yield break;

                float milliseconds = 0.3f;
                float startTime = Time.time;
                float normalize = 0;
                Vector3 startScale = hintTiles[0].GetMainObject().GetUI().transform.localScale;

                while (normalize < 1 && hintCountIndex == myIndex && CanClick)
                {
                    normalize = (Time.time - startTime) / milliseconds;
                    normalize = normalize > 1 ? 1 : normalize;
                    if (normalize < 0.5f)
                    {
                        for (int i = 0; i < hintTiles.Count; i++)
                        {
                            Transform playObject = hintTiles[i].GetMainObject().GetUI().transform;
                            playObject.localScale = Vector3.Lerp(startScale, startScale * 1.1f, normalize * 2);
                        }
                    }
                    else
                    {
                        for (int i = 0; i < hintTiles.Count; i++)
                        {
                            Transform playObject = hintTiles[i].GetMainObject().GetUI().transform;
                            playObject.localScale = Vector3.Lerp(startScale * 1.1f, startScale, (normalize - 0.5f) * 2);
                        }
                    }
                    yield return null;
                }
                startTime = Time.time;
                normalize = 0;
                while (normalize < 1 && hintCountIndex == myIndex && CanClick)
                {
                    normalize = (Time.time - startTime) / milliseconds;
                    normalize = normalize > 1 ? 1 : normalize;
                    if (normalize < 0.5f)
                    {
                        for (int i = 0; i < hintTiles.Count; i++)
                        {
                            Transform playObject = hintTiles[i].GetMainObject().GetUI().transform;
                            playObject.localScale = Vector3.Lerp(startScale, startScale * 1.1f, normalize * 2);
                        }
                    }
                    else
                    {
                        for (int i = 0; i < hintTiles.Count; i++)
                        {
                            Transform playObject = hintTiles[i].GetMainObject().GetUI().transform;
                            playObject.localScale = Vector3.Lerp(startScale * 1.1f, startScale, (normalize - 0.5f) * 2);
                        }
                    }
                    yield return null;
                }
                for (int i = 0; i < hintTiles.Count; i++)
                {
                    if (hintTiles[i].GetMainObject() != null)
                        hintTiles[i].GetMainObject().GetUI().transform.localScale = startScale;
                }
            }
        }

        #endregion

        /// <summary>
        /// Makes the board playable without ready-made matches. Shufflable tiles in a match-three
        /// are recoloured with board colours until none match. If no hint exists then, objects are
        /// swapped in pairs of different colours; the swaps are kept only if they give a hint and
        /// no match, otherwise undone and tried again. On success the layout is shown (animated if
        /// visual) and OnMoveFinish runs; on failure the level is lost.
        /// </summary>
        private void Shuffle(bool visual)
        {

            // A budget of 500 steps shared by the outer loop and the recolour loop.
            int hasWhile = 500;

            List<Tile> allUsabelTiles = new List<Tile>();
            List<Tile> matchThreeTiles = new List<Tile>();

            List<ShuffleReferance> replacementList = new List<ShuffleReferance>();

            Hint myHint = null;
            while (true)
            {
                hasWhile--;if(hasWhile<0)
                {
                    Debug.LogError(" start break ");
                    break;
                }
                allUsabelTiles.Clear();
                matchThreeTiles.Clear();

                for (int x = 0; x < 9; x++)
                {
                    for (int y = 0; y < 9; y++)
                    {
                        Tile tile = Board.instance.BoardTiles[x][y];
                        if (tile.CanUseForShuffle())
                        {
                            allUsabelTiles.Add(tile);
                            List<Tile> isInMatch = tile.IsMatchThree();
                            if (isInMatch != null)
                            {
                                for (int i = 0; i < isInMatch.Count; i++)
                                {
                                    if (matchThreeTiles.Contains(isInMatch[i]) == false)
                                        matchThreeTiles.Add(isInMatch[i]);
                                }
                            }
                        }
                    }
                }

                while (matchThreeTiles.Count > 0)
                {
                    hasWhile--;
                    if (hasWhile < 0)
                    {
                        Debug.LogError(" (matchThreeTiles.Count > 0) break " + (matchThreeTiles.Count > 0));
                        break;
                    }

                    for (int i = 0; i < matchThreeTiles.Count; i++)
                    {
                        Tile tile = matchThreeTiles[i];

                        PlayObjectBaseLogic playObject = tile.GetMainObject();
                        if (playObject != null)
                        {
                            PlayObjectBaseLogic.PlayObjectColor color = GetRandomColorExsiting();
                            playObject.SubType = color;
                        }
                    }
                    for (int i = matchThreeTiles.Count - 1; i >= 0; i--)
                    {
                        List<Tile> isInMatch = matchThreeTiles[i].IsMatchThree();
                        if (isInMatch == null)
                            matchThreeTiles.RemoveAt(i);
                    }
                }
                myHint = GetHint(false);
                if (myHint == null)
                {
                    replacementList.Clear();
                    List<Tile> clone = new List<Tile>(allUsabelTiles);
                    while (clone.Count > 1)
                    {
                        PlayObjectBaseLogic playObjectA = clone[0].GetMainObject();
                        int replacementSwitchIndex = 0;



                        // B starts as A itself, so the loop always draws at least once and the
                        // index is at least 1; after 100 draws a same-coloured partner is
                        // accepted.
                        PlayObjectBaseLogic playObjectB = clone[replacementSwitchIndex].GetMainObject();
                        int localLimitCounter = 100;
                        while (playObjectA.SubType == playObjectB.SubType)
                        {
                            if ((localLimitCounter--) == 0)
                                break;
                            replacementSwitchIndex = RandomManager.GetRandom(1, clone.Count);
                            playObjectB = clone[replacementSwitchIndex].GetMainObject();
                        }



                        replacementList.Add(new ShuffleReferance() { A = playObjectA, B = playObjectB });
                        // The higher index is removed first so that index 0 still points at A.
                        clone.RemoveAt(replacementSwitchIndex);
                        clone.RemoveAt(0);
                    }

                    for (int i = 0; i < replacementList.Count; i++)
                    {
                        Tile tileA = replacementList[i].A.CurrentTile;
                        Tile tileB = replacementList[i].B.CurrentTile;

                        replacementList[i].A.SetTile(tileB);
                        replacementList[i].B.SetTile(tileA);
                    }
                    myHint = GetHint(false);


                    //Make sure no auto matches are done

                    bool tempStopper = false;
                    for (int i = 0; i < allUsabelTiles.Count; i++)
                    {
                        if (allUsabelTiles[i].IsMatchThree() != null)
                        {
                            tempStopper = true;
                            break;
                        }
                    }

                    if (myHint != null && tempStopper == false)
                        break;
                    else
                    {
                        // Swaps are undone before the next attempt, so every attempt starts from
                        // the recoloured board.
                        for (int i = 0; i < replacementList.Count; i++)
                        {
                            Tile tileA = replacementList[i].A.CurrentTile;
                            Tile tileB = replacementList[i].B.CurrentTile;

                            replacementList[i].A.SetTile(tileB);
                            replacementList[i].B.SetTile(tileA);
                        }
                    }
                }
                else
                {
                    // The recoloured board already has a hint; it is kept only if no match-three
                    // has formed.
                    bool madeTempMatch = false;
                    for (int i = 0; i < allUsabelTiles.Count; i++)
                    {
                        if (allUsabelTiles[i].IsMatchThree() != null)
                        {
                            madeTempMatch = true;
                            break;
                        }
                    }

                    if (madeTempMatch == true)
                        continue;

                    break;
                }
            }



            if (myHint != null)
            {
                CounterByReferance shuffleVisualCounter = new CounterByReferance();
                if (visual && BotActive == false)
                {
                    shuffleVisualCounter.counter++;
                    Task shuffleTask = TasksManager.CreateTask(true, null);
                    Action shuffleAction = () =>
                    {
                        StartCoroutine(ShuffleVisualEffectC(allUsabelTiles, shuffleVisualCounter));
                    };
                    shuffleTask.AddAction(shuffleAction);
                }

                // The end task waits for the animation when there is one, then snaps every object
                // to its tile, refreshes its graphic, runs OnMoveFinish and gives input back.
                Task viualEffectEnd = TasksManager.CreateTask(true, shuffleVisualCounter);
                Action EndAction = () =>
                {
                    if (OnlyLogic == false)
                    {
                        for (int i = allUsabelTiles.Count - 1; i >= 0; i--)
                        {
                            PlayObjectBaseLogic playObject = allUsabelTiles[i].GetMainObject();
                            playObject.GetUI().transform.localPosition = playObject.CurrentTile.GetLocalPositionForPlayObject();
                            playObject.GetUI().SetGraphic();
                        }
                    }
                    OnMoveFinish();
                    StartHint();
                    CanClick = true;

                    ShuffleVisualEffectC(allUsabelTiles, shuffleVisualCounter);
                };
                viualEffectEnd.AddAction(EndAction);
            }
            else
            {
                OnGameLose();
            }
        }

        /// <summary>
        /// Animates the shuffle over 1.5 seconds. Each tile starts at a staggered time of up to
        /// half the run (i / count × 0.5); in the first half it jitters up and down by a tenth of a
        /// tile, switching every 0.075 of its own progress, and in the second half it eases to its
        /// new tile. Input and hints stay off every frame.
        /// </summary>
        private IEnumerator ShuffleVisualEffectC(List<Tile> allUsabelTiles, CounterByReferance shuffleVisualCounter)
        {

            float startTime = Time.time;
            float normalize = 0;

            ShuffleMessage.SetActive(true);
            while (normalize < 1)
            {
                StopHint();
                CanClick = false;


                normalize = (Time.time - startTime) / 1.5f;

                for (int i = allUsabelTiles.Count - 1; i >= 0; i--)
                {
                    PlayObjectBaseLogic playObject = allUsabelTiles[i].GetMainObject();
                    float individualNormalize = ((float)i / (float)allUsabelTiles.Count) * (0.5f);

                    if (normalize > individualNormalize)
                    {
                        float dl = (normalize - individualNormalize) / (1 - individualNormalize);
                        Vector3 initpos = playObject.GetUI().transform.localPosition;
                        Vector3 pos = playObject.CurrentTile.GetLocalPositionForPlayObject();
                        Vector3 posu = initpos + Vector3.up * Board.instance.GetTileSize() * 0.1f;
                        Vector3 posd = initpos - Vector3.up * Board.instance.GetTileSize() * 0.1f;
                        if (normalize < 0.5f)
                        {
                            if ((dl / 0.075f) % 2 < 1)
                                playObject.GetUI().transform.localPosition = Vector3.Lerp(playObject.GetUI().transform.localPosition, posu, dl);
                            else
                                playObject.GetUI().transform.localPosition = Vector3.Lerp(playObject.GetUI().transform.localPosition, posd, dl);
                        }
                        else
                        {
                            playObject.GetUI().transform.localPosition = Vector3.Lerp(playObject.GetUI().transform.localPosition, pos, normalize * 2 - 1);
                        }
                    }
                }

                yield return null;
            }
            ShuffleMessage.SetActive(false);
            shuffleVisualCounter.counter--;
        }

        private IEnumerator DELETE()
        {
            yield return new WaitForSeconds(3);

            Dictionary<int, List<Hint>> allHints = GetAllHints();
            foreach (int hintCount in allHints.Keys)
            {
                foreach (Hint hint in allHints[hintCount])
                {
                    foreach (Tile tile in hint.members)
                    {
                        tile.TileImage.color = Color.white;
                    }
                    hint.center.TileImage.color = Color.cyan;
                    hint.move.TileImage.color = Color.yellow;
                    yield return new WaitForSeconds(2);
                    foreach (Tile tile in hint.members)
                    {
                        tile.TileImage.color = Color.black;
                    }
                    hint.center.TileImage.color = Color.black;
                    hint.move.TileImage.color = Color.black;
                }
            }
        }

        /// <summary>
        /// Returns a hint from the highest tier found (GetHintForTile uses tiers 3 to 7), random
        /// within that tier or its first entry; null when no tile has a hint.
        /// </summary>
        private Hint GetHint(bool random)
        {
            Dictionary<int, List<Hint>> allHints = GetAllHints();

            int maxHits = 0;
            foreach (int hitCount in allHints.Keys)
            {
                if (hitCount > maxHits)
                    maxHits = hitCount;
            }
            if (maxHits == 0)
                return null;

            // With random false the result is repeatable, which Shuffle relies on when it tests
            // layouts.
            int index = random == true ? RandomManager.GetRandom(0, allHints[maxHits].Count) : 0;
            return allHints[maxHits][index];
        }

        /// <summary>
        /// Groups every touchable tile's hint by tier.
        /// </summary>
        public Dictionary<int, List<Hint>> GetAllHints()
        {
            Dictionary<int, List<Hint>> result = new Dictionary<int, List<Hint>>();
            List<Tile> allUsabelTiles = new List<Tile>();

            for (int i = 0; i < 9; i++)
            {
                for (int j = 0; j < 9; j++)
                {
                    Tile tile = Board.instance.BoardTiles[i][j];
                    PlayObjectBaseLogic playObject = tile.GetTouchableObject(true);
                    if (playObject != null)
                    {
                        allUsabelTiles.Add(tile);
                    }
                }
            }

            for (int i = 0; i < allUsabelTiles.Count; i++)
            {
                Tile hintMoveTile = allUsabelTiles[i];

                int hintIndex = 0;
                Hint hint = GetHintForTile(hintMoveTile, out hintIndex);
                if (hint == null)
                    continue;
                if (result.ContainsKey(hintIndex) == false)
                    result.Add(hintIndex, new List<Hint>());
                result[hintIndex].Add(hint);
            }

            return result;
        }

        /// <summary>
        /// Rates moving an object onto this tile. It reads up to two objects in each direction, the
        /// second counting only when it shares the first's colour, finds the most common colour
        /// among them, and looks for a neighbour of that colour not joined to another of them: that
        /// is the object to move. The tier rises with how many share the colour and how few colours
        /// appear, from 3 up to 7.
        /// </summary>
        private Hint GetHintForTile(Tile tile, out int hintIndex)
        {
            int x = tile.GetX();
            int y = tile.GetY();
            Vector2Int up1 = new Vector2Int(x, y + 1);
            PlayObjectBaseLogic tile_u_1 = Board.GetTile(up1.x, up1.y, true) == null ? null : Board.GetTile(up1.x, up1.y, true).GetObjectForHint(false);
            Vector2Int up2 = new Vector2Int(x, y + 2);
            PlayObjectBaseLogic tile_u_2 = (tile_u_1 == null || Board.GetTile(up2.x, up2.y, true) == null) ? null : Board.GetTile(up2.x, up2.y, true).GetObjectForHint(false);
            tile_u_2 = (tile_u_2 != null && tile_u_2.SubType == tile_u_1.SubType) ? tile_u_2 : null;
            Vector2Int down1 = new Vector2Int(x, y - 1);
            PlayObjectBaseLogic tile_d_1 = Board.GetTile(down1.x, down1.y, true) == null ? null : Board.GetTile(down1.x, down1.y, true).GetObjectForHint(false);
            Vector2Int down2 = new Vector2Int(x, y - 2);
            PlayObjectBaseLogic tile_d_2 = (tile_d_1 == null || Board.GetTile(down2.x, down2.y, true) == null) ? null : Board.GetTile(down2.x, down2.y, true).GetObjectForHint(false);
            tile_d_2 = (tile_d_2 != null && tile_d_2.SubType == tile_d_1.SubType) ? tile_d_2 : null;
            Vector2Int left1 = new Vector2Int(x - 1, y);
            PlayObjectBaseLogic tile_l_1 = Board.GetTile(left1.x, left1.y, true) == null ? null : Board.GetTile(left1.x, left1.y, true).GetObjectForHint(false);
            Vector2Int left2 = new Vector2Int(x - 2, y);
            PlayObjectBaseLogic tile_l_2 = (tile_l_1 == null || Board.GetTile(left2.x, left2.y, true) == null) ? null : Board.GetTile(left2.x, left2.y, true).GetObjectForHint(false);
            tile_l_2 = (tile_l_2 != null && tile_l_2.SubType == tile_l_1.SubType) ? tile_l_2 : null;
            Vector2Int right1 = new Vector2Int(x + 1, y);
            PlayObjectBaseLogic tile_r_1 = Board.GetTile(right1.x, right1.y, true) == null ? null : Board.GetTile(right1.x, right1.y, true).GetObjectForHint(false);
            Vector2Int right2 = new Vector2Int(x + 2, y);
            PlayObjectBaseLogic tile_r_2 = (tile_r_1 == null || Board.GetTile(right2.x, right2.y, true) == null) ? null : Board.GetTile(right2.x, right2.y, true).GetObjectForHint(false);
            tile_r_2 = (tile_r_2 != null && tile_r_2.SubType == tile_r_1.SubType) ? tile_r_2 : null;

            PlayObjectBaseLogic.PlayObjectColor PreferbaleColor = PlayObjectBaseLogic.PlayObjectColor.NON;
            int PreferbaleColorAmount = 0;
            Dictionary<PlayObjectBaseLogic.PlayObjectColor, int> colorsAmounts = new Dictionary<PlayObjectBaseLogic.PlayObjectColor, int>();

            List<PlayObjectBaseLogic> cross1 = new List<PlayObjectBaseLogic>() { tile_u_1, tile_u_2, tile_d_1, tile_d_2, tile_l_1, tile_l_2, tile_r_1, tile_r_2 };
            // Ties go to the colour that first reaches the count while walking right, left, down,
            // then up.
            for (int i = cross1.Count - 1; i >= 0; i--)
            {
                if (cross1[i] == null)
                    cross1.RemoveAt(i);
                else
                {
                    if (colorsAmounts.ContainsKey(cross1[i].SubType) == false)
                        colorsAmounts.Add(cross1[i].SubType, 0);
                    colorsAmounts[cross1[i].SubType]++;

                    if (colorsAmounts[cross1[i].SubType] > PreferbaleColorAmount)
                    {
                        PreferbaleColor = cross1[i].SubType;
                        PreferbaleColorAmount = colorsAmounts[cross1[i].SubType];
                    }
                }
            }
            int colorKinds = colorsAmounts.Keys.Count;

            List<Tile> crossPref = new List<Tile>();
            List<Tile> IsolatedPref = new List<Tile>();

            Dictionary<int, int> countX = new Dictionary<int, int>();
            Dictionary<int, int> countY = new Dictionary<int, int>();

            int max_countX = 0;
            int max_countY = 0;

            // Only the chosen colour stays; countX and countY record how many of those objects
            // share each column and row.
            for (int i = cross1.Count - 1; i >= 0; i--)
            {
                if (cross1[i].SubType != PreferbaleColor)
                    cross1.RemoveAt(i);
                else
                {
                    if (countX.ContainsKey(cross1[i].CurrentTile.GetX()) == false)
                        countX.Add(cross1[i].CurrentTile.GetX(), 0);
                    countX[cross1[i].CurrentTile.GetX()]++;

                    if (countY.ContainsKey(cross1[i].CurrentTile.GetY()) == false)
                        countY.Add(cross1[i].CurrentTile.GetY(), 0);
                    countY[cross1[i].CurrentTile.GetY()]++;

                    if (countY[cross1[i].CurrentTile.GetY()] > max_countY)
                        max_countY = countY[cross1[i].CurrentTile.GetY()];

                    if (countX[cross1[i].CurrentTile.GetX()] > max_countX)
                        max_countX = countX[cross1[i].CurrentTile.GetX()];


                    crossPref.Add(cross1[i].CurrentTile);
                }
            }

            // Candidates are the chosen-colour objects right next to this tile that have no
            // neighbour among the other chosen-colour objects.
            for (int i = crossPref.Count - 1; i >= 0; i--)
            {
                const float powerReach = 1f;
                bool isJail = true;

                float distanceFromMain = Vector2.Distance(new Vector2(crossPref[i].GetX(), crossPref[i].GetY()), new Vector2(x, y));
                if (distanceFromMain <= powerReach && isJail)
                {
                    List<Tile> foundMatches = new List<Tile>();
                    MatchLogic.FindNearTilesByColor(crossPref[i], crossPref[i], foundMatches, ++MatchLogic.RecursiveSearchCounter, false);
                    for (int j = foundMatches.Count - 1; j >= 0; j--)
                    {
                        if (crossPref.Contains(foundMatches[j]) == false)
                            foundMatches.RemoveAt(j);
                    }
                    for (int j = foundMatches.Count - 1; j >= 0; j--)
                    {
                        if (crossPref[i].Neighbors.Contains(foundMatches[j]) == false)
                            foundMatches.RemoveAt(j);
                    }
                    if (foundMatches.Count == 0)
                        IsolatedPref.Add(crossPref[i]);
                }
            }

            // With exactly four of the colour and no candidate, any adjacent one usable for hints
            // is taken.
            if (IsolatedPref.Count == 0 && crossPref.Count == 4)
            {
                for (int i = crossPref.Count - 1; i >= 0; i--)
                {
                    const float powerReach = 1f;

                    float distanceFromMain = Vector2.Distance(new Vector2(crossPref[i].GetX(), crossPref[i].GetY()), new Vector2(x, y));
                    bool canClick = crossPref[i].CanUseForHint();
                    if (distanceFromMain <= powerReach && canClick)
                    {
                        IsolatedPref.Add(crossPref[i]);
                    }
                }
            }

            Tile IsolatedPrefHittable = null;
            int isolatedMinScore = int.MaxValue;
            int isolatedMaxScore = int.MinValue;
            // Scores each candidate by how many others share its column or row, the larger of the
            // two counts, and keeps the lowest and highest score.
            for (int i = 0; i < IsolatedPref.Count; i++)
            {
                Tile fromIso = IsolatedPref[i];
                int FromIso_x = 0;
                int FromIso_y = 0;
                for (int j = 0; j < cross1.Count; j++)
                {
                    Tile fromCross = cross1[j].CurrentTile;
                    if (fromIso == fromCross)
                        continue;
                    if (fromIso.GetX() == fromCross.GetX())
                        FromIso_x++;
                    if (fromIso.GetY() == fromCross.GetY())
                        FromIso_y++;
                }

                if (Math.Max(FromIso_x, FromIso_y) >= isolatedMaxScore)
                {
                    isolatedMaxScore = Math.Max(FromIso_x, FromIso_y);
                }
                if (Math.Max(FromIso_x, FromIso_y) <= isolatedMinScore)
                {
                    isolatedMinScore = Math.Max(FromIso_x, FromIso_y);
                }
            }

            for (int i = 0; i < IsolatedPref.Count; i++)
            {
                Tile fromIso = IsolatedPref[i];
                int FromIso_x = 0;
                int FromIso_y = 0;
                for (int j = 0; j < cross1.Count; j++)
                {
                    Tile fromCross = cross1[j].CurrentTile;
                    if (fromIso == fromCross)
                        continue;
                    if (fromIso.GetX() == fromCross.GetX())
                        FromIso_x++;
                    if (fromIso.GetY() == fromCross.GetY())
                        FromIso_y++;
                }

                // With at most two colours and exactly five of the chosen colour, the best-aligned
                // candidate is taken; otherwise the least aligned.
                if (colorKinds <= 2 && PreferbaleColorAmount == 5)
                {
                    if (Math.Max(FromIso_x, FromIso_y) >= isolatedMaxScore && fromIso.CanUseForHint())
                    {
                        IsolatedPrefHittable = fromIso;
                    }
                }
                else
                {
                    if (Math.Max(FromIso_x, FromIso_y) <= isolatedMinScore && fromIso.CanUseForHint())
                    {
                        IsolatedPrefHittable = fromIso;
                    }
                }
            }


            // All eight objects share the colour, so the object above is used.
            if (PreferbaleColorAmount == 8)
            {
                IsolatedPrefHittable = tile_u_1.CurrentTile;
            }


            if (IsolatedPrefHittable == null)
            {
                hintIndex = -1;
                return null;
            }


            // sameX and sameY tell whether the remaining chosen-colour tiles all share one column
            // or one row.
            bool sameX = true;
            bool sameY = true;
            List<Tile> crossSurrounding = new List<Tile>(crossPref);
            crossSurrounding.Remove(IsolatedPrefHittable);
            for (int i = 0; i < crossSurrounding.Count - 1; i++)
            {
                if (crossSurrounding[i].GetX() != crossSurrounding[i + 1].GetX())
                    sameX = false;
                if (crossSurrounding[i].GetY() != crossSurrounding[i + 1].GetY())
                    sameY = false;
            }

            // Tier examples: five of one colour, two colours in all and the other four in one line
            // gives 6; three of one colour among at most three colours gives 3.
            if (PreferbaleColorAmount >= 7)
            {
                hintIndex = 7;
                return new Hint(tile, IsolatedPrefHittable, crossPref);
            }
            else if ((PreferbaleColorAmount >= 6 && colorsAmounts.Keys.Count <= 2) || (PreferbaleColorAmount >= 5 && colorsAmounts.Keys.Count <= 2 && (sameX || sameY)))
            {
                hintIndex = 6;
                return new Hint(tile, IsolatedPrefHittable, crossPref);
            }
            else if (PreferbaleColorAmount >= 5 && colorsAmounts.Keys.Count <= 2)
            {
                hintIndex = 5;
                return new Hint(tile, IsolatedPrefHittable, crossPref);
            }
            else if (PreferbaleColorAmount >= 4 && colorsAmounts.Keys.Count <= 2)
            {
                if (max_countX >= 3 || max_countY >= 3)
                {
                    hintIndex = 4;
                    return new Hint(tile, IsolatedPrefHittable, crossPref);
                }
            }

            if (PreferbaleColorAmount >= 3 && colorsAmounts.Keys.Count <= 3)
            {
                hintIndex = 3;
                return new Hint(tile, IsolatedPrefHittable, crossPref);
            }
            hintIndex = -1;
            return null;
        }

        private int GetMovesLeft()
        {
            return MaxMoves - MovesUsed;
        }

        /// <summary>
        /// Applied through a task; the text turns red at 5 moves left or fewer.
        /// </summary>
        public void UpdateMovesUI()
        {
            if (OnlyLogic)
                return;
            TasksManager.CreateTask(true, null).AddAction(() =>
            {
                MovesText.text = GetMovesLeft().ToString();
                MovesText.color = GetMovesLeft() <= 5 ? Color.red : MovesTextColorStart;

            });

        }

        /// <summary>
        /// After the win every score counts double. The bar fills to ScoreMade / (1.5 × target), so
        /// 1500 against a target of 1000 fills it. A star animates when the score crosses its
        /// threshold: with target 1000 the thresholds are 300, 700 and 1200, and going from 650 to
        /// 750 animates the second star.
        /// </summary>
        public void OnScoreMade(Vector3 worldPosition, int scoreAmount, bool ignoreEffect = false)
        {
            if (BeforeBoostsCall == true)
            {
                scoreAmount *= 2;
            }

            if (ignoreEffect == false && OnlyLogic == false)
                CreateAddScoreText(worldPosition, scoreAmount);

            int scoreLastMade = ScoreMade;
            ScoreMade += scoreAmount;
            if (!OnlyLogic)
            {
                TopBar.SetScoreBarFill(ScoreMade / (TargetScore * 1.5f));
                int[] starsScore = GetStarsScore();
                for (int i = 0; i < StarsUI.Length; i++)
                {
                    if (starsScore[i] >= scoreLastMade && ScoreMade > starsScore[i])
                    {
                        StartCoroutine(AnimateStars(StarsUI[i]));
                    }
                }
            }
        }

        /// <summary>
        /// Counts thresholds reached: 750 against 300, 700 and 1200 gives 2.
        /// </summary>
        public int GetStarsCount()
        {
            int count = 0;
            int[] scores = GetStarsScore();
            for (int i = 0; i < scores.Length; i++)
            {
                if (scores[i] <= ScoreMade)
                    count++;
            }
            return count;
        }

        /// <summary>
        /// Scales up to twice its size over the first 0.4 seconds and back over the next 0.4; the
        /// clamped lerp on the last frame lands on the starting scale.
        /// </summary>
        private IEnumerator AnimateStars(Transform tran)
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
        /// Thresholds at 30%, 70% and 120% of the target, truncated: target 1000 gives 300, 700 and
        /// 1200.
        /// </summary>
        public int[] GetStarsScore()
        {
            return new int[] { (int)(TargetScore * 0.3f), (int)(TargetScore * 0.7f), (int)(TargetScore * 1.2f) };
        }

        /// <summary>
        /// Score popups come from the pool, sit in front of the board and cycle through the
        /// configured text colours.
        /// </summary>
        public void CreateAddScoreText(Vector3 position, int amount)
        {
            float textSize = 0.1f;
            position += Vector3.forward;
            GameObject textObj = ReferanceHandler.Get(ReferanceHandler.instance.ScoreText);
            textObj.SetActive(true);
            textObj.transform.position = position;
            textObj.transform.localScale = Vector3.one * textSize;

            if (scoresTextMeshes.ContainsKey(textObj) == false)
                scoresTextMeshes.Add(textObj, textObj.GetComponent<TextMesh>());
            TextMesh textMesh = scoresTextMeshes[textObj];

            textMesh.GetComponent<Renderer>().sortingOrder = 100;
            mLastColorIndex++;
            mLastColorIndex = mLastColorIndex == ReferanceHandler.instance.TextColor.Length ? 0 : mLastColorIndex;
            textMesh.text = "+" + amount.ToString();
            textMesh.color = ReferanceHandler.instance.TextColor[mLastColorIndex];
            StartCoroutine(CreateAddScoreTextC(textMesh));
        }

        /// <summary>
        /// Grows to twice its size over 0.8 seconds while fading out in the second half, then turns
        /// off so the pooled object can be reused.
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
                    text.color = Color.Lerp(startColor, endColor, (normalizeTime - 0.5f) * 2);
                }
                yield return null;
            }

            text.gameObject.SetActive(false);
        }


        #region Shape matching logic
        /// <summary>
        /// Help is given only to a human player on a level not yet won.
        /// </summary>
        private bool CanEase()
        {
            if (instance.BotActive)
                return false;
            if (LevelObjectives.instance.DidWin() == true)
                return false;
            return true;
        }
        /// <summary>
        /// Recolours the cubes a refill just created. From the fourth refill on, any new cube in a
        /// match is stepped through the colours until it no longer matches. Otherwise, once enough
        /// moves have passed since the last help, it tries colours on touching pairs of new cubes
        /// and picks, in order: jailed-objective progress, a strong hint from one cube, a boost, or
        /// hidden-objective progress. If nothing fits, the original colours stay.
        /// </summary>
        private void ManipulatefallingObjects(List<PlayObjectBaseLogic> newNormalCubesList, bool forceNoMatch)
        {
            if (forceNoMatch)
            {
                for (int i = 0; i < newNormalCubesList.Count; i++)
                {
                    List<Tile> connectedTilesForColor = GetConnectedTiles(newNormalCubesList[i].CurrentTile);
                    List<MatchResult> resultTest = MatchLogic.GetShapesMatchResults(connectedTilesForColor, connectedTilesForColor, true);
                    if (resultTest.Count > 0)
                    {
                        for (int j = 1; j <= MaxColor; j++)
                        {
                            // Steps to the next colour with wrap-around: with MaxColor 4, colour 2
                            // becomes 3 and colour 4 becomes 1.
                            int index = (int)newNormalCubesList[i].SubType - 1;
                            int resultIndex = (index + 1) % MaxColor + 1;
                            newNormalCubesList[i].SubType = (PlayObjectBaseLogic.PlayObjectColor)resultIndex;

                            connectedTilesForColor = GetConnectedTiles(newNormalCubesList[i].CurrentTile);
                            resultTest = MatchLogic.GetShapesMatchResults(connectedTilesForColor, connectedTilesForColor, true);
                            if (resultTest.Count == 0)
                                break;
                        }
                    }
                }
                return;
            }


            // Moves between helps: 0 up to level 5, 2 above it, 3 above level 15, 4 or 5 for hard
            // level index 1 or 2, and at most 3 up to level 30.
            int MovesInRowsToDo = 0;
            if (LevelNumber > 5) MovesInRowsToDo = 2;
            if (LevelNumber > 15) MovesInRowsToDo = 3;
            if (cachedHardLevel == -2) cachedHardLevel = OverRideEvents.instance.GetHardLevelIndex(LevelNumber);
            if (cachedHardLevel == 1) MovesInRowsToDo = 4;
            if (cachedHardLevel == 2) MovesInRowsToDo = 5;
            if (LevelNumber <= 30)
                MovesInRowsToDo = Mathf.Min(MovesInRowsToDo, 3);
            //get stat
            if (cachedMaxLevel == -2) cachedMaxLevel = PlayerPrefs.GetInt("mlc" + Common.GetCurrentGameModePrefix());
            if (cachedlastLoseLevel == -2) cachedlastLoseLevel = PlayerPrefs.GetInt("looslvl" + Common.GetCurrentGameModePrefix());
            if (cachedlastLoseCount == -2) cachedlastLoseCount = PlayerPrefs.GetInt("looscou" + Common.GetCurrentGameModePrefix());
            // On the newest level, after losing on it last time, each stored loss shortens the
            // interval, and each time the player ran out of moves shortens it again, never below
            // 1: an interval of 4 with two losses becomes 2, and one out-of-moves makes it 1.
            bool LastLost = LevelNumber == cachedlastLoseLevel;
            bool MaxReached = LevelNumber == (cachedMaxLevel + 1);

            if (MaxReached && LastLost && MovesInRowsToDo > 1)
            {
                MovesInRowsToDo = Mathf.Max(1, MovesInRowsToDo - cachedlastLoseCount);
            }

            MovesInRowsToDo = Mathf.Max(1, MovesInRowsToDo - noMoreMovesCount); //maybe sets too high

            // Help is given only when at least MovesInRowsToDo moves have passed since the last
            // help: with lastEaseMove 10 and an interval of 3, move 13 qualifies.
            if ((MovesUsed - lastEaseMove) < MovesInRowsToDo)
                return;


            // EASE LOGIC  NEWPLAYOBJECTSLIST

            if (newNormalCubesList.Count > 30)
                return;
            // An empty refill has nothing to recolour.
            if (newNormalCubesList.Count == 0)
                return;

            if (!CanEase())
                return;




            // Every new cube's colour is stored so any trial can be undone by ResetAction.
            Dictionary<PlayObjectBaseLogic, PlayObjectBaseLogic.PlayObjectColor> origionalColorsDic = new Dictionary<PlayObjectBaseLogic, PlayObjectBaseLogic.PlayObjectColor>();
            List<PlayObjectBaseLogic.PlayObjectColor> hasBoosts = new List<PlayObjectBaseLogic.PlayObjectColor>();
            Dictionary<PlayObjectBaseLogic.PlayObjectColor, List<List<PlayObjectBaseLogic>>> possible_boosts = new Dictionary<PlayObjectBaseLogic.PlayObjectColor, List<List<PlayObjectBaseLogic>>>();
            Dictionary<int, Dictionary<PlayObjectBaseLogic.PlayObjectColor, List<List<PlayObjectBaseLogic>>>> possible_jailed_area_match = new Dictionary<int, Dictionary<PlayObjectBaseLogic.PlayObjectColor, List<List<PlayObjectBaseLogic>>>>();
            Dictionary<int, Dictionary<PlayObjectBaseLogic.PlayObjectColor, List<List<PlayObjectBaseLogic>>>> possible_once_hidden = new Dictionary<int, Dictionary<PlayObjectBaseLogic.PlayObjectColor, List<List<PlayObjectBaseLogic>>>>();

            Action ResetAction = () =>
            {
                foreach (PlayObjectBaseLogic playObject in origionalColorsDic.Keys)
                {
                    playObject.SubType = origionalColorsDic[playObject];
                }
            };



            for (int i = 0; i < newNormalCubesList.Count; i++)
            {
                origionalColorsDic.Add(newNormalCubesList[i], newNormalCubesList[i].SubType);
            }

            // Collects each pair of new cubes that touch, including diagonally (distance 1 or
            // about 1.41); removing index i after its pass records each pair only once.
            List<List<PlayObjectBaseLogic>> alreadyUnittedPairs = new List<List<PlayObjectBaseLogic>>();
            List<PlayObjectBaseLogic> unittedPairs = new List<PlayObjectBaseLogic>(newNormalCubesList);
            for (int i = unittedPairs.Count - 1; i >= 0; i--)
            {
                PlayObjectBaseLogic currentMainPlayObject = unittedPairs[i];
                for (int j = unittedPairs.Count - 1; j >= 0; j--)
                {
                    if (i == j)
                        continue;

                    PlayObjectBaseLogic secondPlayObject = unittedPairs[j];
                    float distance = Vector2.Distance(new Vector2(currentMainPlayObject.CurrentTile.GetX(), currentMainPlayObject.CurrentTile.GetY()), new Vector2(secondPlayObject.CurrentTile.GetX(), secondPlayObject.CurrentTile.GetY()));
                    if (distance > 0 && distance < 2)
                    {
                        alreadyUnittedPairs.Add(new List<PlayObjectBaseLogic>() { secondPlayObject, currentMainPlayObject });

                    }
                }
                unittedPairs.RemoveAt(i);
            }







            int areaMatchesPlayerObjectCount = 0;
            int onceHiddenCount = 0;
            PlayObjectBaseLogic.PlayObjectColor preferredBoostColor = PlayObjectBaseLogic.PlayObjectColor.NON;

            // Tries every colour on every pair and undoes it afterwards.
            for (int l = 1; l <= MaxColor; l++)
            {
                PlayObjectBaseLogic.PlayObjectColor i = (PlayObjectBaseLogic.PlayObjectColor)l;
                for (int j = 0; j < alreadyUnittedPairs.Count; j++)
                {
                    for (int k = 0; k < alreadyUnittedPairs[j].Count; k++)
                    {
                        alreadyUnittedPairs[j][k].SubType = i;
                    }

                    List<Tile> hitTiles = GetConnectedTiles(alreadyUnittedPairs[j][0].CurrentTile);
                    List<MatchResult> matches = MatchLogic.GetShapesMatchResults(hitTiles, hitTiles, true);
                    for (int k = 0; k < matches.Count; k++)
                    {
                        // Counts new cubes among the match members; a match that needs more than
                        // one of them is not used.
                        int memberMustState = 0;
                        foreach (Tile fromMembers in matches[k].members)
                        {
                            PlayObjectBaseLogic playObject = fromMembers.GetMainObject();
                            if (newNormalCubesList.Contains(playObject))
                            {
                                memberMustState++;
                            }
                        }
                        // hit by player move blocking this
                        if (memberMustState > 1)
                        {
                            ResetAction();
                            continue;
                        }

                        // The tiles this match would hit, plus the tiles they hit in turn through
                        // GetHitableTiles, are gathered under a fresh search index so none is
                        // counted twice.
                        Tile.SearchIndex++;
                        List<Tile> hittedOnce_hittedByMatch = new List<Tile>();
                        hittedOnce_hittedByMatch.Add(matches[k].starter);
                        hittedOnce_hittedByMatch.AddRange(matches[k].members);

                        for (int m = 0; m < hittedOnce_hittedByMatch.Count; m++)
                            hittedOnce_hittedByMatch[m].RecursiveSearchCounter = Tile.SearchIndex;

                        for (int m = 0; m < hittedOnce_hittedByMatch.Count; m++)
                        {
                            Tile currentTile = hittedOnce_hittedByMatch[m];
                            List<Tile> hitTilesCheck = currentTile.GetHitableTiles(currentTile.lowestParentDelay);
                            for (int n = 0; n < hitTilesCheck.Count; n++)
                            {
                                if (hitTilesCheck[n].RecursiveSearchCounter == Tile.SearchIndex)
                                    continue;
                                hitTilesCheck[n].RecursiveSearchCounter = Tile.SearchIndex;
                                hittedOnce_hittedByMatch.Add(hitTilesCheck[n]);
                            }
                        }

                        PlayObjectBaseLogic.FakeHitCount++;

                        // Each tile reports objective progress as two numbers: the first adds to
                        // jailProgress, the second to onceHidden. The pair is filed under each sum
                        // and the colour, and the largest sums are kept.
                        int jailProgress = 0;
                        int onceHidden = 0;
                        foreach (Tile tile in hittedOnce_hittedByMatch)
                        {
                            int[] objectiveProgress = tile.GetIsProgressObjectiveCompletion();
                            jailProgress += objectiveProgress[0];
                            onceHidden += objectiveProgress[1];
                        }

                        if (jailProgress > 0)
                        {
                            areaMatchesPlayerObjectCount = jailProgress > areaMatchesPlayerObjectCount ? jailProgress : areaMatchesPlayerObjectCount;
                            if (possible_jailed_area_match.ContainsKey(jailProgress) == false) possible_jailed_area_match.Add(jailProgress, new Dictionary<PlayObjectBaseLogic.PlayObjectColor, List<List<PlayObjectBaseLogic>>>());
                            if (possible_jailed_area_match[jailProgress].ContainsKey(i) == false) possible_jailed_area_match[jailProgress].Add(i, new List<List<PlayObjectBaseLogic>>());
                            possible_jailed_area_match[jailProgress][i].Add(alreadyUnittedPairs[j]);
                        }
                        if (onceHidden > 0)
                        {
                            onceHiddenCount = onceHidden > onceHiddenCount ? onceHidden : onceHiddenCount;
                            if (possible_once_hidden.ContainsKey(onceHidden) == false) possible_once_hidden.Add(onceHidden, new Dictionary<PlayObjectBaseLogic.PlayObjectColor, List<List<PlayObjectBaseLogic>>>());
                            if (possible_once_hidden[onceHidden].ContainsKey(i) == false) possible_once_hidden[onceHidden].Add(i, new List<List<PlayObjectBaseLogic>>());
                            possible_once_hidden[onceHidden][i].Add(alreadyUnittedPairs[j]);
                        }



                        // A match that creates something (above Three) is a possible boost, and
                        // FiveNotLine or higher makes its colour the preferred one. The first such
                        // match ends the search for this pair.
                        if (matches[k].matchType > MatchResult.EMatchType.Three)
                        {
                            if (matches[k].matchType >= MatchResult.EMatchType.FiveNotLine)
                            {
                                preferredBoostColor = i;
                            }
                            hasBoosts.Add(i);
                            if (possible_boosts.ContainsKey(i) == false) possible_boosts.Add(i, new List<List<PlayObjectBaseLogic>>());
                            possible_boosts[i].Add(alreadyUnittedPairs[j]);
                            break;
                        }
                    }

                    ResetAction();
                }
            }

            int onlyOnce_Count = 0;
            Dictionary<int, Dictionary<PlayObjectBaseLogic.PlayObjectColor, List<PlayObjectBaseLogic>>> possible_onlyOnce = new Dictionary<int, Dictionary<PlayObjectBaseLogic.PlayObjectColor, List<PlayObjectBaseLogic>>>();
            // For each new cube and colour that makes no immediate match-three, checks the hints
            // of its four neighbours; tiers above 3 are recorded.
            for (int j = newNormalCubesList.Count - 1; j >= 0; j--)
            {
                PlayObjectBaseLogic playObject = newNormalCubesList[j];
                int x = playObject.CurrentTile.GetX();
                int y = playObject.CurrentTile.GetY();
                List<Tile> tilesAreound = new List<Tile>() { Board.GetTile(x + 1, y, true), Board.GetTile(x - 1, y, true), Board.GetTile(x, y + 1, true), Board.GetTile(x, y - 1, true) };
                for (int k = 1; k <= MaxColor; k++)
                {
                    PlayObjectBaseLogic.PlayObjectColor colorContext = (PlayObjectBaseLogic.PlayObjectColor)k;
                    PlayObjectBaseLogic.PlayObjectColor oldContext = playObject.SubType;

                    playObject.SubType = colorContext;
                    if (playObject.CurrentTile.IsMatchThree() != null)
                    {
                        playObject.SubType = oldContext;
                        continue;
                    }


                    for (int i = 0; i < tilesAreound.Count; i++)
                    {
                        if (tilesAreound[i] == null)
                            continue;
                        Hint hint = GetHintForTile(tilesAreound[i], out int hintIndex);
                        if (hint == null)
                            continue;
                        if (hintIndex <= 3)
                            continue;

                        if (possible_onlyOnce.ContainsKey(hintIndex) == false) possible_onlyOnce.Add(hintIndex, new Dictionary<PlayObjectBaseLogic.PlayObjectColor, List<PlayObjectBaseLogic>>());
                        if (possible_onlyOnce[hintIndex].ContainsKey(colorContext) == false) possible_onlyOnce[hintIndex].Add(colorContext, new List<PlayObjectBaseLogic>());
                        possible_onlyOnce[hintIndex][colorContext].Add(playObject);
                    }
                    playObject.SubType = oldContext;
                }
            }


            foreach (int hintIndex in possible_onlyOnce.Keys)
            {
                onlyOnce_Count = onlyOnce_Count < hintIndex ? hintIndex : onlyOnce_Count;
            }



            if (areaMatchesPlayerObjectCount > 0)
            {
                // The highest jailed progress wins. A colour is taken at random from that level,
                // by its position in the dictionary's enumeration, and a random pair of that
                // colour is recoloured.
                lastEaseMove = MovesUsed;

                int random = UnityEngine.Random.Range(0, possible_jailed_area_match[areaMatchesPlayerObjectCount].Count);
                PlayObjectBaseLogic.PlayObjectColor selectedColor = PlayObjectBaseLogic.PlayObjectColor.NON;
                foreach (PlayObjectBaseLogic.PlayObjectColor temp_color in possible_jailed_area_match[areaMatchesPlayerObjectCount].Keys)
                {
                    if (random == 0)
                    {
                        selectedColor = temp_color;
                    }
                    random--;
                }

                random = UnityEngine.Random.Range(0, possible_jailed_area_match[areaMatchesPlayerObjectCount][selectedColor].Count);
                for (int i = 0; i < possible_jailed_area_match[areaMatchesPlayerObjectCount][selectedColor][random].Count; i++)
                {
                    possible_jailed_area_match[areaMatchesPlayerObjectCount][selectedColor][random][i].SubType = selectedColor;
                }

            }
            else if (onlyOnce_Count > 0 && preferredBoostColor == PlayObjectBaseLogic.PlayObjectColor.NON)
            {
                // One cube is recoloured toward the strongest hint, unless a preferred boost
                // colour was found.
                lastEaseMove = MovesUsed;

                int random = UnityEngine.Random.Range(0, possible_onlyOnce[onlyOnce_Count].Count);
                PlayObjectBaseLogic.PlayObjectColor selectedColor = PlayObjectBaseLogic.PlayObjectColor.NON;
                foreach (PlayObjectBaseLogic.PlayObjectColor temp_color in possible_onlyOnce[onlyOnce_Count].Keys)
                {
                    if (random == 0)
                    {
                        selectedColor = temp_color;
                    }
                    random--;
                }

                int random2 = UnityEngine.Random.Range(0, possible_onlyOnce[onlyOnce_Count][selectedColor].Count);
                possible_onlyOnce[onlyOnce_Count][selectedColor][random2].SubType = selectedColor;
            }
            else if ((hasBoosts.Count > 0 && MovesUsed >= (lastEaseBoostMove + 2)) || preferredBoostColor != PlayObjectBaseLogic.PlayObjectColor.NON)
            {
                // Boost help comes at most every 2 moves unless a preferred colour exists. The
                // pair is recoloured, the best match from it is found, and every other new cube
                // reverts, so only tiles of that match keep the change.
                lastEaseBoostMove = MovesUsed;
                lastEaseMove = MovesUsed;

                int random = RandomManager.GetRandom(0, hasBoosts.Count);
                PlayObjectBaseLogic.PlayObjectColor selectedColor = preferredBoostColor == PlayObjectBaseLogic.PlayObjectColor.NON ? hasBoosts[random] : preferredBoostColor;
                random = UnityEngine.Random.Range(0, possible_boosts[selectedColor].Count);

                for (int i = 0; i < possible_boosts[selectedColor][random].Count; i++)
                {
                    possible_boosts[selectedColor][random][i].SubType = selectedColor;
                }
                List<Tile> hitTiles = GetConnectedTiles((possible_boosts[selectedColor][random][0]).CurrentTile);
                List<MatchResult> matches = MatchLogic.GetShapesMatchResults(hitTiles, hitTiles, true);

                List<Tile> tilesBoosted = new List<Tile>();
                MatchResult bestMatchResult = null;
                for (int i = 0; i < matches.Count; i++)
                {
                    if (bestMatchResult == null)
                        bestMatchResult = matches[i];
                    if (matches[i].matchType > bestMatchResult.matchType)
                        bestMatchResult = matches[i];
                }
                if (bestMatchResult != null)
                {
                    tilesBoosted.Add(bestMatchResult.starter);
                    tilesBoosted.AddRange(bestMatchResult.members);
                }

                for (int i = 0; i < newNormalCubesList.Count; i++)
                {
                    if (tilesBoosted.Contains(newNormalCubesList[i].CurrentTile) == false)
                    {
                        newNormalCubesList[i].SubType = origionalColorsDic[newNormalCubesList[i]];
                    }
                }
            }
            else if (onceHiddenCount > 0)
            {
                // Revealing hidden objectives sets lastEaseMove two moves back, so the next help
                // may come two moves sooner.
                lastEaseMove = MovesUsed - 2;

                int random = UnityEngine.Random.Range(0, possible_once_hidden[onceHiddenCount].Count);
                PlayObjectBaseLogic.PlayObjectColor selectedColor = PlayObjectBaseLogic.PlayObjectColor.NON;
                foreach (PlayObjectBaseLogic.PlayObjectColor temp_color in possible_once_hidden[onceHiddenCount].Keys)
                {
                    if (random == 0)
                    {
                        selectedColor = temp_color;
                    }
                    random--;
                }

                random = UnityEngine.Random.Range(0, possible_once_hidden[onceHiddenCount][selectedColor].Count);
                for (int i = 0; i < possible_once_hidden[onceHiddenCount][selectedColor][random].Count; i++)
                {
                    possible_once_hidden[onceHiddenCount][selectedColor][random][i].SubType = selectedColor;
                }

            }
            else
            {
                // No useful option, so every trial colour is undone.
                ResetAction();
            }



        }
        #endregion

        /// <summary>
        /// On level 1 before the first move, the tutorial finger points at tile (4, 3).
        /// </summary>
        private void OnMoveFinishTutorial()
        {
            if (BotActive || !Common.CanShowTutorial())
                return;
            if (TutorialInGamePanel.instance == null)
                Invoke("OnMoveFinishTutorial", 0);

            if (LevelNumber == 1 && MovesUsed == 0)
            {
                tutorialFinger.SetActive(true);
                Vector3 center = Board.GetTile(4, 3, false).GetPosition();
                tutorialFinger.transform.position = center;
            }
        }

        private void OnMoveStartTutorial()
        {
            // The finger is hidden as soon as a move starts.
            if (!BotActive)
                tutorialFinger.SetActive(false);
        }

        /// <summary>
        /// Stops every near-boost particle and forgets it, then after 1 second turns each one off
        /// unless NearBoostEffects has attached it again in the meantime.
        /// </summary>
        private IEnumerator DisableNearBoostEffects()
        {
            List<PlayObjectBaseLogic> removeList = new List<PlayObjectBaseLogic>();
            List<GameObject> removeListObjects = new List<GameObject>();

            foreach (PlayObjectBaseLogic key in nearBoostsEffect.Keys)
            {
                nearBoostsEffect[key].GetComponent<ParticleSystem>().Stop(true);
                removeList.Add(key);
            }
            for (int i = 0; i < removeList.Count; i++)
            {
                removeListObjects.Add(nearBoostsEffect[removeList[i]]);
                nearBoostsEffect.Remove(removeList[i]);
            }

            yield return new WaitForSeconds(1f);

            for (int i = 0; i < removeListObjects.Count; i++)
            {
                if (nearBoostsEffect.ContainsValue(removeListObjects[i]) == false)
                {
                    removeListObjects[i].SetActive(false);
                }
            }

        }

        /// <summary>
        /// Attaches an effect to every non-jailed boost that has a non-jailed boost neighbour and
        /// returns whether any such pair exists; each pair is seen from both sides.
        /// </summary>
        private bool NearBoostEffects()
        {
            int match = 0;
            for (int i = 0; i < Board.instance.BoardTiles.Count; i++)
            {
                for (int j = 0; j < Board.instance.BoardTiles[i].Count; j++)
                {
                    Tile tile = Board.instance.BoardTiles[i][j];

                    if (tile.IsJail())
                        continue;

                    PlayObjectBaseLogic playObject = tile.GetMainObject();
                    if (playObject != null && playObject.GetIsBoost())
                    {
                        for (int k = 0; k < tile.Neighbors.Count; k++)
                        {
                            if (tile.Neighbors[k].IsJail())
                                continue;

                            PlayObjectBaseLogic nebhor = tile.Neighbors[k].GetMainObject();
                            if (nebhor != null && nebhor.GetIsBoost())
                            {
                                if (nearBoostsEffect.ContainsKey(playObject) == false)
                                {
                                    nearBoostsEffect.Add(playObject, ReferanceHandler.Get(ReferanceHandler.instance.BoostsNearEffect));
                                    nearBoostsEffect[playObject].SetActive(true);
                                }
                                nearBoostsEffect[playObject].transform.position = playObject.CurrentTile.transform.position;

                                if (nearBoostsEffect.ContainsKey(nebhor) == false)
                                {
                                    nearBoostsEffect.Add(nebhor, ReferanceHandler.Get(ReferanceHandler.instance.BoostsNearEffect));
                                    nearBoostsEffect[nebhor].SetActive(true);
                                }
                                nearBoostsEffect[nebhor].transform.position = nebhor.CurrentTile.transform.position;

                                match++;
                            }
                        }
                    }
                }
            }
            return match > 0;
        }

        /// <summary>
        /// Plays out a won level, one stage per call. While boosts remain, one at random is forced
        /// off through StartLogic. When none remain and moves are left, each remaining move turns a
        /// random coloured tile into a missile and the last one is forced off. With neither left,
        /// OnGameWin runs. Every StartLogic ends in OnMoveFinish, which sees the win and calls this
        /// again.
        /// </summary>
        private void GameEndBoosts()
        {
            List<Tile> tilesOfBoosts = Board.instance.GetTilesAllBoosts();
            Dictionary<Tile, PlayObjectBaseLogic.PlayObjectType> tileAndType = new Dictionary<Tile, PlayObjectBaseLogic.PlayObjectType>();

            if (tilesOfBoosts.Count > 0)
            {
                Tile tileToExcute = tilesOfBoosts[RandomManager.GetRandom(0, tilesOfBoosts.Count)];

                ChangedTiles.Clear();
                ChangedTiles.Add(tileToExcute);
                // Fired through the no-match path of DestroyAndMoveRecursive; StartLogic with true
                // spends no move.
                tileToExcute.GetMainObject().forceHitOnFinishMatch = true;

                StartLogic(null, true); // ignore clicked tile

                return;
            }
            else if (MovesUsed < MaxMoves)
            {
                CounterByReferance boostACounter = new CounterByReferance();
                boostACounter.counter++;
                Task boostTaskA = TasksManager.CreateTask(false, null);
                Action boostActionA = () =>
                {
                    // Waits MoveDownSpeed × 10, 0.8 seconds at 0.08, before the missiles start.
                    TasksManager.CreateTimedTask(false, MoveDownSpeed * 10, null).AddAction(() =>
                    {
                        boostACounter.counter--;
                    });
                };
                boostTaskA.AddAction(boostActionA);



                int currentMoves = MaxMoves - MovesUsed;

                List<Tile> allColors = Board.instance.GetTilesAllColors(true);
                List<Tile> allChanged = new List<Tile>();
                Tile MissleTile = null;

                CounterByReferance boostBCounter = new CounterByReferance();
                boostBCounter.counter++;
                Task boostTaskB = TasksManager.CreateTask(false, boostACounter);
                Action boostActionB = () =>
                {
                    // One missile per remaining move, each on a different random tile, launched
                    // 0.15 seconds apart: with 3 moves left they launch at 0.15, 0.3 and 0.45
                    // seconds.
                    for (int i = 0; i < currentMoves; i++)
                    {
                        if (allColors.Count == 0)
                            break;

                        int index = RandomManager.GetRandom(0, allColors.Count);
                        Tile randomTile = allColors[index];
                        allColors.RemoveAt(index);

                        PlayObjectBaseLogic mainPlayObject = randomTile.GetMainObject();

                        CounterByReferance iCounter = new CounterByReferance();
                        iCounter.counter++;
                        TasksManager.CreateTimedTask(true, (i + 1) * 0.15f, null).AddAction(() =>
                        {
                            iCounter.counter--;
                        });

                        CounterByReferance effectCounter = new CounterByReferance();
                        if (!BotActive && mainPlayObject != null)
                        {
                            effectCounter.counter++;
                            Task boostTaskI = TasksManager.CreateTask(false, iCounter);
                            boostTaskI.AddAction(() =>
                            {
                                Audio.instance.playSound("BlockBlast2-EndGameProjectile", 0.05f);
                                GameObject fromMovesMissle = ReferanceHandler.Get(ReferanceHandler.instance.EndGameBoostCreationEffect);
                                fromMovesMissle.transform.position = MovesText.transform.position;
                                fromMovesMissle.SetActive(true);

                                GameObject fromMovesMissleTrail = ReferanceHandler.Get(ReferanceHandler.instance.EndGameBoostTrailEffect);
                                fromMovesMissleTrail.transform.position = MovesText.transform.position;
                                CurveLerp fromMovesMissleLerp = fromMovesMissleTrail.GetComponent<CurveLerp>();
                                fromMovesMissleLerp.bendMultiplyP = 0.5f; fromMovesMissleLerp.bendMultiplyN = -1; fromMovesMissleLerp.duration = 0.9f;
                                fromMovesMissleLerp.Show(randomTile.GetPosition(), false,
                                () =>
                                {
                                    effectCounter.counter--;
                                });
                                fromMovesMissleTrail.SetActive(true);
                                TrailRenderer traliail = fromMovesMissleTrail.GetComponent<TrailRenderer>();
                                traliail.Clear();

                                // The moves counter drops as each missile leaves, so the display
                                // counts down.
                                MovesUsed++;
                                UpdateMovesUI();

                                Sprite spriteForMissle = ((NormalCube)randomTile.GetMainObject().GetUI()).MainSprite.sprite;
                                PlayObjectBaseLogic.PlayObjectType typeForMissle = RandomManager.GetRandom(0, 2) == 1 ? PlayObjectBaseLogic.PlayObjectType.MISSLE_VERTICAL : PlayObjectBaseLogic.PlayObjectType.MISSLE_HORIZONTAL;
                                Sprite stripesSymbleForMissle = typeForMissle == PlayObjectBaseLogic.PlayObjectType.MISSLE_HORIZONTAL ? ReferanceHandler.instance.HorizontalItemSymble : ReferanceHandler.instance.VeticalItemSymble;

                                SpriteRenderer[] sprites = fromMovesMissleTrail.GetComponentsInChildren<SpriteRenderer>(true);
                                foreach (SpriteRenderer sprite in sprites)
                                {
                                    if (sprite.gameObject.name.Equals("Main - Sprite"))
                                    {
                                        sprite.sprite = spriteForMissle;
                                    }

                                    if (sprite.gameObject.name.Equals("Front - Sprite"))
                                    {
                                        sprite.sprite = stripesSymbleForMissle;
                                    }
                                }

                                // The chosen orientation is stored for the tile so the conversion
                                // task creates the same missile that was shown.
                                tileAndType.Add(randomTile, typeForMissle);
                            });
                        }

                        boostBCounter.counter++;
                        // Each conversion waits for its missile to land, then replaces the tile's
                        // object with a missile of the same colour.
                        Task boostTaskK = TasksManager.CreateTask(false, effectCounter);
                        Action boostActionK = () =>
                        {
                            if (mainPlayObject != null)
                            {
                                mainPlayObject.DestroySelfDisableEffect(true, false);
                                // The bot's path shows no missile, so its type is picked here.
                                PlayObjectBaseLogic.PlayObjectType missleType = BotActive ? (RandomManager.GetRandom(0, 2) == 1 ? PlayObjectBaseLogic.PlayObjectType.MISSLE_VERTICAL : PlayObjectBaseLogic.PlayObjectType.MISSLE_HORIZONTAL) : tileAndType[randomTile];
                                mainPlayObject = Board.instance.CommonCreateNewPlayObject(randomTile, missleType, mainPlayObject.SubType, false, true, 0, false);
                                mainPlayObject.OnShowCreationEffect(boostBCounter);


                                if (BotActive)
                                {
                                    MovesUsed++;
                                    UpdateMovesUI();
                                }
                                allChanged.Add(randomTile);
                                MissleTile = randomTile;
                            }
                            boostBCounter.counter--;
                        };
                        boostTaskK.AddAction(boostActionK);
                    }

                    boostBCounter.counter--;
                };
                boostTaskB.AddAction(boostActionB);

                // After all conversions, the last converted tile is forced off to start the
                // cascade.
                Task boostTask = TasksManager.CreateTask(false, boostBCounter);
                Action boostAction = () =>
                {
                    if (MissleTile != null)
                        allChanged = new List<Tile>() { MissleTile };

                    ChangedTiles.Clear();
                    ChangedTiles.Add(MissleTile);
                    MissleTile.GetMainObject().forceHitOnFinishMatch = true;

                    StartLogic(null, true); // ignore clicked tile
                };
                boostTask.AddAction(boostAction);
            }
            else
            {
                // Normal speed is restored before the result is shown.
                TapToSkipEndGameBoostButton.SetActive(false);
                if (!BotActive)
                    Time.timeScale = 1;
                OnGameWin();
            }
        }

        /// <summary>
        /// Keeps FreeTiles free of duplicates: adding or removing the same tile twice has no
        /// further effect.
        /// </summary>
        public void OnTileFree(Tile tile, bool free)
        {
            if (free)
            {
                if (FreeTiles.Contains(tile) == false)
                    FreeTiles.Add(tile);
            }
            else
            {
                if (FreeTiles.Contains(tile) == true)
                    FreeTiles.Remove(tile);
            }
        }

        /// <summary>
        /// Appends to lista the items of listb not already in it, without duplicates, and returns
        /// lista itself, so the first argument is changed in place.
        /// </summary>
        public static List<Tile> CombineTiles(List<Tile> lista, List<Tile> listb)
        {
            List<Tile> listNew = new List<Tile>();
            for (int i = 0; i < listb.Count; i++)
            {
                if (lista.Contains(listb[i]) == false && listNew.Contains(listb[i]) == false)
                    listNew.Add(listb[i]);
            }
            for (int i = 0; i < listNew.Count; i++)
                lista.Add(listNew[i]);
            return lista;
        }

        /// <summary>
        /// Loads a fixed scene by name.
        /// </summary>
        public void BackToEditor()
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("BloackBlastLevelBuilder");
        }

        /// <summary>
        /// Shows a copy of the prefab rising from half a tile above the tile to 2 tiles above in
        /// 0.15 seconds, settling at 1.5 tiles in 0.05 seconds and holding for 0.3 seconds before
        /// it is destroyed. The counter stays raised for the whole effect.
        /// </summary>
        public IEnumerator RaiseEffect(GameObject prefab, Vector3 tilePosition, CounterByReferance counter)
        {
            counter.counter++;
            GameObject clone = Instantiate(prefab);
            clone.transform.localScale = prefab.transform.lossyScale;

            clone.SetActive(true);

            Vector3 startPosition = tilePosition + new Vector3(0, Board.instance.GetWorldTileSize() * 0.5f, 0);
            Vector3 midPosition = startPosition + new Vector3(0, Board.instance.GetWorldTileSize() * 1.5f, 0);
            Vector3 endPosition = startPosition + new Vector3(0, Board.instance.GetWorldTileSize() * 1, 0);

            float durationA = 0.15f;
            float durationB = 0.05f;

            float startTime = Time.time;
            float normalize = 0;

            while (normalize < 1)
            {
                normalize = (Time.time - startTime) / durationA;
                normalize = normalize > 1 ? 1 : normalize;

                clone.transform.position = Vector3.Lerp(startPosition, midPosition, normalize);
                yield return null;
            }
            startTime = Time.time;
            normalize = 0;
            while (normalize < 1)
            {
                normalize = (Time.time - startTime) / durationB;
                normalize = normalize > 1 ? 1 : normalize;

                clone.transform.position = Vector3.Lerp(midPosition, endPosition, normalize);
                yield return null;
            }

            yield return new WaitForSeconds(0.3f);

            Destroy(clone);
            counter.counter--;
        }

        private int layerId = 0;
        /// <summary>
        /// Returns ids cycling from 3 to 111: the first call gives 3, and after 111 the next call
        /// wraps back to 3.
        /// </summary>
        public int GetNewLayerId()
        {
            layerId++;
            if (layerId < 3)
                layerId = 3;
            if (layerId > 111)
                layerId = 3;

            return layerId;
        }

        private void Update()
        {

        }

        /// <summary>
        /// Runs the end-game sequence five times faster; GameEndBoosts and Awake set the time scale
        /// back to 1.
        /// </summary>
        public void TapToSkipEndGameBoostOnClick()
        {
            TapToSkipEndGameBoostButton.SetActive(false);
            Time.timeScale = 5;
        }
    }
}
