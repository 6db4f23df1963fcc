/*
 * Runs one level of a tap-to-match puzzle as the scene's single controller: it parses the level
 * JSON into moves, colors, target score, board tiles and objectives, then builds the board,
 * objectives and boosts. A tap flows through OnTouchUpTile, GetConnectedTiles and StartLogic.
 * StartLogic chains StartDestroy, StartMovment (falling and spawning) and the OnFallDownFinish
 * callbacks as counter-linked tasks, then either repeats on tiles those callbacks return or ends
 * in OnMoveFinish. OnMoveFinish decides between win, out of moves, reshuffle or reopening input.
 * After a win, GameEndBoosts turns leftover moves into missiles before OnGameWin stores stars,
 * score and event progress in PlayerPrefs. CanClick is the shared input gate: StartLogic clears it
 * and only OnMoveFinish sets it again.
 */
using SimpleJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace BlockBlastTwo
{
    /// <summary>
    /// One instance per scene is assumed: Awake stores it in the static instance field, and other
    /// code reaches this handler through it, including CanEase, which reads BotActive through
    /// instance rather than this.
    /// </summary>
    public class GameHandler : MonoBehaviour
    {
        /// <summary>
        /// Overwritten by every Awake, so it always points at the most recently loaded handler.
        /// </summary>
        public static GameHandler instance;
        //------------------------------------------------------
        public static JSONClass LevelJson;
        /// <summary>
        /// Each unit removes three moves in handleRulesJson; for example 30 moves with RepeatCount
        /// 2 gives MaxMoves 24.
        /// </summary>
        public static int RepeatCount = 0;
        /// <summary>
        /// Part of every per-level PlayerPrefs key and the input to the tutorial, ease and reward
        /// rules.
        /// </summary>
        public static int LevelNumber;

        /// <summary>
        /// Only passed to the analytics level-start call in the shown code.
        /// </summary>
        public static int FileLevel;

        public static StartGameBoostData BoostData;
        /// <summary>
        /// Raised by every StartLogic pass after the move count and UI update, including the
        /// uncharged repeat passes.
        /// </summary>
        public event Action OnMoveStart;
        /// <summary>
        /// Raised by OnMoveFinish before the win and out-of-moves checks, so listeners see the
        /// settled board after every pass that ends.
        /// </summary>
        public event Action OnMoveFinishEvent;
        /// <summary>
        /// Raised only at the end of OnMoveFinish, at the same moment CanClick becomes true.
        /// </summary>
        public event Action OnCanClick;
        /// <summary>
        /// Raised at the end of Create, once the board, objectives and boosts exist.
        /// </summary>
        public event Action OnCreateGameFinish;
        /// <summary>
        /// The first argument is true on win paths. The second is false only for the win notice
        /// sent before the end-game boosts run; OnGameWin later sends (true, true), and
        /// out-of-moves and OnGameLose send (false, true).
        /// </summary>
        public event Action<bool, bool> OnGameOver;
        /// <summary>
        /// Filled by ReadLevelJson and handed to LevelObjectives.Init in Create, so the JSON must
        /// be read first.
        /// </summary>
        private List<ObjectiveData> objectives;
        /// <summary>
        /// Set on the first win only. After that, OnMoveFinish goes straight to GameEndBoosts on
        /// every later win check, and OnScoreMade doubles every score award.
        /// </summary>
        private bool BeforeBoostsCall = false;
        /// <summary>
        /// Callbacks keyed by owner object, so each owner keeps at most one entry. After the fall
        /// stage, StartLogic calls them one after another. Each gets a counter to release, the
        /// repeat-pass flag and a shared tile list it may add to. A true return makes StartLogic
        /// run another uncharged pass on that list.
        /// </summary>
        [HideInInspector] public Dictionary<object, Func<CounterByReferance, bool, List<Tile>, bool>> OnFallDownFinish = new Dictionary<object, Func<CounterByReferance, bool, List<Tile>, bool>>();
        /// <summary>
        /// Walked by OnPlayobjectDestroyed from priority 8 down to 0, newest entry first within a
        /// priority, until a handler marks the object fillConsumed.
        /// </summary>
        public List<PlayobjectDestroyedEvent> OnPlayobjectDestroyedEvents = new List<PlayobjectDestroyedEvent>();
        //------------------------------------
        public Transform[] StarsUI;
        /// <summary>
        /// Shows MaxMoves minus MovesUsed. UpdateMovesUI turns it red at 5 or fewer and back to
        /// MovesTextColorStart above that.
        /// </summary>
        public Text MovesText;
        public Color MovesTextColorStart;
        public TopPanel TopBar;
        /// <summary>
        /// Out of moves is reached when MovesUsed reaches this value; OnMoreMoves grants moves by
        /// lowering MovesUsed, not by raising this.
        /// </summary>
        public int MaxMoves;
        public int MovesUsed;
        /// <summary>
        /// Colors are the enum values 1 through MaxColor. The level's colors rule replaces this
        /// default.
        /// </summary>
        public int MaxColor = 4;
        /// <summary>
        /// Snapshot of MovesUsed at the first win. GameEndBoosts later spends the leftover moves
        /// and raises MovesUsed, so OnGameWin reports this snapshot instead.
        /// </summary>
        public int MovesUsedBeforeEndMissles = 0;
        public int TargetScore;
        public int ScoreMade;
        /// <summary>
        /// Input gate: cleared by StartLogic and booster use, set only in OnMoveFinish; ShowHint
        /// also stops when it goes false.
        /// </summary>
        public bool CanClick;
        /// <summary>
        /// When true, visuals, UI text, panels and hint and tutorial effects are skipped and only
        /// board logic runs.
        /// </summary>
        public bool OnlyLogic;
        /// <summary>
        /// Create resets it to false. When true, player panels, progress saving, hints, tutorials
        /// and easing are skipped, and GameEndBoosts counts moves in its creation step instead of
        /// with the trail effect.
        /// </summary>
        public bool BotActive;
        /// <summary>
        /// Read from the level's "Mease" value; true lets CanEase pass whenever its move-spacing
        /// check passes.
        /// </summary>
        public bool EnableEaseAtLevel;
        /// <summary>
        /// Set from "Hmode": "e" gives 1, "m" gives 0, "h" gives -1. handleRulesJson adds three
        /// moves per unit.
        /// </summary>
        public int HardnessLevel = 0;
        //------------------------------------
        public static int LogicCount;
        //------------------------------------
        [HideInInspector] public float MoveDownSpeed = 0.08f;
        /// <summary>
        /// Kept without duplicates by OnTileFree; StartMovment reads it to find the lowest free
        /// tile in each column.
        /// </summary>
        [HideInInspector] public List<Tile> FreeTiles = new List<Tile>();
        //------------------------------------
        private int lastEaseMoveMissleCreation = -1;
        /// <summary>
        /// Same spacing record as above, kept separately for the falling-color ease so the two
        /// don't block each other.
        /// </summary>
        private int lastEaseMoveManipulateObjects = -1;
        /// <summary>
        /// -2 marks "not read yet". CanEase reads each of these three PlayerPrefs values at most
        /// once per level and reuses the cache afterwards, so writes made during the level are not
        /// seen by it.
        /// </summary>
        private int cachedMaxLevel = -2;
        private int cachedlastLoseLevel = -2;
        private int cachedlastLoseCount = -2;
        /// <summary>
        /// When true, destroyed boosts don't count toward the collect-items event. Each accepted
        /// tap clears it; the first win and color-destroyer combos that spawn boosts set it.
        /// </summary>
        private bool dontSendItemCollectEvent;
        /// <summary>
        /// Gathers win data and purchase and booster flags; OnGameWin passes it to the game-over
        /// panel.
        /// </summary>
        public GameOverData gameOverData;
        /// <summary>
        /// Passed to the no-moves panel before being incremented, so the first out-of-moves shows
        /// index 0.
        /// </summary>
        private int noMoreMovesCount = 0;
        /// <summary>
        /// One pooled glow object per boost that has a boost neighbor; rebuilt by NearBoostEffects
        /// and cleared by DisableNearBoostEffects.
        /// </summary>
        private Dictionary<PlayObjectBaseLogic, GameObject> nearBoostsEffect = new Dictionary<PlayObjectBaseLogic, GameObject>();
        [SerializeField] private GameObject BottomCubesExplosionEffect;
        /// <summary>
        /// Each ShowHint run takes the next value as its token; an older run stops once the token
        /// no longer matches.
        /// </summary>
        private int hintCountIndex = 0;
        /// <summary>
        /// Index into ReferanceHandler.instance.TextColor for the next score popup.
        /// </summary>
        private int mLastColorIndex = 0;
        [SerializeField] private GameObject tutorialFinger;
        [SerializeField] private GameObject level1tutorial;
        /// <summary>
        /// Cycled by GetNewLayerId within 3..111.
        /// </summary>
        private int layerId = 0;
        public GameObject TapToSkipEndGameBoostButton;
        /// <summary>
        /// Resets timeScale because TapToSkipEndGameBoostOnClick sets it to 5, and Unity keeps
        /// timeScale across scene loads. It also zeroes the static LogicCount and claims the
        /// instance slot before any Start runs.
        /// </summary>
        private void Awake()
        {
            gameOverData = new GameOverData();
            Time.timeScale = 1f;
            LogicCount = 0;
            instance = this;
            if (AdmobAdsImp.instance != null)
                AdmobAdsImp.instance.ShowBanner();
        }
        /// <summary>
        /// Subscribes on enable and unsubscribes in OnDisable, so the handler from a finished level
        /// stops receiving purchase events.
        /// </summary>
        private void OnEnable()
        {
            if (IAPMobile.instance != null)
                IAPMobile.instance.IAP_BOUGHT_ID_EVENT += OnIapBought;
        }
        private void OnDisable()
        {
            if (IAPMobile.instance != null)
                IAPMobile.instance.IAP_BOUGHT_ID_EVENT -= OnIapBought;
        }
        /// <summary>
        /// Any purchase during the level sets the flag; the product id is ignored.
        /// </summary>
        private void OnIapBought(string id)
        {
            gameOverData.boughtCoins = true;
        }
        /// <summary>
        /// Order matters: Create builds the board, then OnMoveFinish performs the first end-of-move
        /// check (hint, shuffle when nothing is playable, then opening input), then cube signs are
        /// drawn.
        /// </summary>
        void Start()
        {
            Create();
            OnMoveFinish();
            RefreshCubesSignes();
            ColorDestroyEffect.CacheLightningEffect();
            // The objectives panel opens only for players, and only when the tutorial panel has
            // not already shown.
            if (!BotActive && !TutorialInGamePanel.instance.showed)
                UIStartObjectivesPanel.instance.Show(null);
        }
        /// <summary>
        /// ReadLevelJson must come before Board.Create, because it fills Board.TileDatas and
        /// MaxColor, and before LevelObjectives.Init, which takes the parsed objectives. Boosts are
        /// created after the board, and signs are refreshed once every object exists.
        /// </summary>
        private void Create()
        {
            // A life is taken on every level start while hearts are active, including restarts.
            if (Common.IsHeartsActive())
            {
                LivesManager.TakeLive();
            }

            // RandomManager is reseeded with the same fixed arguments on every level start.
            RandomManager.Init(0, 10000, 0);
            // The top and bottom bars are built before ReadLevelJson, so they exist before any
            // move text update.
            SetUpBars();
            ReadLevelJson();
            UpdateMovesUI();
            Board.instance.Create();
            LevelObjectives.instance.Init(objectives);
            BoostsHandler.instance.Create();
            RefreshCubesSignes();
            OnCreateGameFinish?.Invoke();
            CacheEffects();
            //-------------------
            if (AnalyticsHandler.instance != null)
                AnalyticsHandler.instance.OnLevelStarted(FileLevel);
        }
        /// <summary>
        /// Draws 30 explode particles from the pool and turns them on. Only after all 30 are drawn
        /// are they turned off together, so no instance is released before the whole batch has been
        /// requested.
        /// </summary>
        private void CacheEffects()
        {
            List<GameObject> effects = new List<GameObject>();
            for (int i = 0; i < 30; i++)
            {
                var e = ReferanceHandler.Get(ReferanceHandler.instance.ItemExplodePartical);
                e.transform.position = transform.position;
                e.SetActive(true);
                effects.Add(e);
            }
            for (int i = 0; i < effects.Count; i++)
            {
                effects[i].SetActive(false);
            }
        }
        /// <summary>
        /// Finds the GameObject literally named "Canvas". The top bar sits at plus half and the
        /// bottom bar at minus half the canvas height in local units; a canvas 1920 tall puts them
        /// at y 960 and -960. Each bar then gets its panel behaviour and is activated.
        /// </summary>
        private void SetUpBars()
        {
            RectTransform canvas = GameObject.Find("Canvas").GetComponent<RectTransform>();
            // Top bar
            GameObject topBar = Instantiate(UICreator.GetTopBar());
            topBar.transform.SetParent(canvas);
            topBar.transform.localScale = Vector3.one;
            topBar.transform.localPosition = new Vector3(0f, canvas.sizeDelta.y * 0.5f, 0f);


            // Bottom bar
            GameObject bottomBar = Instantiate(UICreator.GetBottomBar());
            bottomBar.transform.SetParent(canvas);
            bottomBar.transform.localScale = Vector3.one;
            bottomBar.transform.localPosition = new Vector3(0f, -canvas.sizeDelta.y * 0.5f, 0f);

            // Behaviours
            var topPanel = topBar.AddComponent<TopPanel>();
            var bottomPanel = bottomBar.AddComponent<BottomPanel>();
            topPanel.Activate();
            bottomPanel.Activate();
        }
        public PlayObject GetPlayObjectToCreate(bool disableObjectiveCreation, PlayObject.PlayObjectType type = PlayObject.PlayObjectType.Normal)
        {
            if (type == PlayObject.PlayObjectType.Non)
                type = PlayObject.PlayObjectType.Normal;
            return null;
        }
        /// <summary>
        /// Scans columns for NORMAL_CUBE colors and stops once MaxColor distinct colors are seen.
        /// Each color present is then equally likely, whatever the number of cubes of that color.
        /// An empty board falls back to a random color in 1..MaxColor.
        /// </summary>
        public PlayObjectBaseLogic.PlayObjectColor GetRandomColorExsiting()
        {
            List<PlayObjectBaseLogic.PlayObjectColor> result = new List<PlayObjectBaseLogic.PlayObjectColor>();
            for (int x = 0; x < Board.instance.BoardTiles.Count; x++)
            {
                for (int y = 0; y < Board.instance.BoardTiles[x].Count; y++)
                {
                    if (Board.instance.BoardTiles[x][y].GetMainObject() != null && Board.instance.BoardTiles[x][y].GetMainObject().MainType == PlayObjectBaseLogic.PlayObjectType.NORMAL_CUBE)
                    {
                        var subType = Board.instance.BoardTiles[x][y].GetMainObject().SubType;
                        if (!result.Contains(subType))
                            result.Add(subType);
                        // Two breaks are needed, one for the inner loop and one for the outer
                        // loop, to leave both once enough colors are found.
                        if (result.Count >= MaxColor)
                            break;
                    }
                }
                if (result.Count >= MaxColor)
                    break;
            }
            if (result.Count == 0)
            {
                // UnityEngine.Random.Range with int arguments excludes the max, so this yields
                // 0..MaxColor-1, and the +1 shifts it onto the color values.
                result.Add((PlayObjectBaseLogic.PlayObjectColor)(UnityEngine.Random.Range(0, MaxColor) + 1));
            }
            return result[RandomManager.GetRandom(0, result.Count)];
        }
        /// <summary>
        /// Objectives get the first chance to place their own object in a new spawn; only when they
        /// return null is a random normal cube made. Non-cube objects are created with their
        /// creation effect disabled.
        /// </summary>
        public PlayObjectBaseLogic SpawnNewPlayObject(Tile tile)
        {
            var playobject = LevelObjectives.instance.GetObjectiveObjectToCreate();
            if (playobject == null)
            {
                playobject = new MainAndSub();

                playobject.Main = PlayObjectBaseLogic.PlayObjectType.NORMAL_CUBE;
                playobject.Sub = (PlayObjectBaseLogic.PlayObjectColor)(RandomManager.GetRandom(0, MaxColor) + 1);
            }
            bool disableEffect = playobject.Main != PlayObjectBaseLogic.PlayObjectType.NORMAL_CUBE;
            var newPlayobject = Board.instance.CommonCreateNewPlayObject(tile, playobject.Main, playobject.Sub, false, disableEffect);
            return newPlayobject;
        }
        public void OnTouchDownTile(Tile tile)
        {
        }
        /// <summary>
        /// Rejects input while CanClick is false, on a null tile, or while a menu panel is open. An
        /// armed booster consumes the tap: input is closed and the tile goes to BoostsHandler
        /// instead of matching.
        /// </summary>
        public void OnTouchUpTile(Tile tile)
        {
            if (!CanClick || tile == null || MenuPanel.CurrentlyIn != null)
            {
                BlockBlast2Bot.Log("OnTouchUpTile a");
                return;
            }
            if (CanClick && BoostsHandler.instance.BoostActive != BoostsHandler.BoostsTypes.Non)
            {
                CanClick = false;
                gameOverData.useBooster = true;
                BoostsHandler.instance.UseBoost(tile);
                BlockBlast2Bot.Log("OnTouchUpTile b");
                return;
            }
            // A tile with nothing touchable, for example an empty or blocked tile, is ignored
            // without feedback.
            if (tile.GetTouchableObject(true) == null)
            {
                BlockBlast2Bot.Log("OnTouchUpTile c");
                return;
            }
            var connectedTiles = GetConnectedTiles(tile);
            if (connectedTiles.Count == 0)
            {
                BlockBlast2Bot.Log("OnTouchUpTile d");
                return;
            }
            // Jailed tiles join a group but do not count toward its size. A boost tap needs only
            // the tapped tile, while a plain tap needs at least two non-jail tiles. For example,
            // three red tiles with two jailed give nonJailTiles 1, so the tile plays its
            // can't-click reaction.
            int nonJailTiles = connectedTiles.Count;
            for (int i = 0; i < connectedTiles.Count; i++)
            {
                if (connectedTiles[i].IsJail())
                    nonJailTiles--;
            }
            // Index 0 is always the tapped tile, because SearchRecrusive adds the start tile
            // before any neighbour.
            bool connectedTilesContinainBoost = connectedTiles.Count >= 1 && connectedTiles[0].GetTouchableObject(false).GetIsBoost();
            bool connectedTilesMoreThan1 = connectedTiles.Count >= 2 && nonJailTiles >= 2;
            if (connectedTilesContinainBoost || connectedTilesMoreThan1)
            {
                // Cleared per accepted tap, so boosts destroyed by this move count toward the
                // collect-items event.
                dontSendItemCollectEvent = false;
                StartLogic(connectedTiles);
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
            if (ignore) return result;

            result = tilesCount >= 5 ? PlayObject.PlayObjectType.HMissleIn : result;
            result = tilesCount >= 7 ? PlayObject.PlayObjectType.Bomb : result;
            result = tilesCount >= 9 ? PlayObject.PlayObjectType.ColorDestroy : result;
            return result;
        }
        /// <summary>
        /// Flood fill from the tile's touchable object. Incrementing Tile.SearchIndex gives a fresh
        /// visit stamp, so marks left by earlier searches don't block this one. It returns an empty
        /// list when the tile has nothing touchable.
        /// </summary>
        public List<Tile> GetConnectedTiles(Tile tile)
        {
            List<Tile> list = new List<Tile>();
            PlayObjectBaseLogic playObjectRoot = tile.GetTouchableObject(false);
            if (playObjectRoot == null)
                return list;
            SearchRecrusive(playObjectRoot, tile, list, ++Tile.SearchIndex);
            return list;
        }
        /// <summary>
        /// Matching rule: two objects join when both are boosts, or when they share a SubType and
        /// neither is a boost. Adjacent boosts of any kind form one group, and a boost never joins
        /// a color group. A jailed tile is added but the fill does not continue through it. Each
        /// tile is visited once per search, so cycles in Neighbors end.
        /// </summary>
        private void SearchRecrusive(PlayObjectBaseLogic playObjectRoot, Tile tileToSearch, List<Tile> connectedTiles, int searchIndex)
        {
            // Compares with the static Tile.SearchIndex, which GetConnectedTiles just incremented;
            // visited tiles are marked before the match test, so non-matching tiles are not
            // rechecked either.
            if (tileToSearch.lastSearchIndex == Tile.SearchIndex)
                return;
            tileToSearch.lastSearchIndex = Tile.SearchIndex;
            bool add = false;
            var playObjectToCheck = tileToSearch.GetTouchableObject(false);
            if (playObjectToCheck != null)
            {
                bool oneIsBoost = playObjectRoot.GetIsBoost() || playObjectToCheck.GetIsBoost();
                bool bothBoosts = playObjectRoot.GetIsBoost() && playObjectToCheck.GetIsBoost();
                bool sameColor = playObjectRoot.SubType == playObjectToCheck.SubType;
                add = (bothBoosts || (sameColor && !oneIsBoost));
            }
            if (add)
            {
                connectedTiles.Add(tileToSearch);
                if (tileToSearch.IsJail())
                {
                    return;
                }
                for (int i = 0; i < tileToSearch.Neighbors.Count; i++)
                {
                    SearchRecrusive(playObjectRoot, tileToSearch.Neighbors[i], connectedTiles, searchIndex);
                }
            }
        }
        /// <summary>
        /// Runs one resolution pass as chained stages: destroy, fall, fall-finish callbacks, then
        /// finish or repeat. Each stage owns a CounterByReferance that it raises before its work
        /// and lowers afterwards, and the next stage's task is created with that counter.
        /// ignoreCreationAndMove marks a chained or scripted pass: no move is charged, no tutorial
        /// step runs, and StartDestroy skips combos and boost creation.
        /// </summary>
        public void StartLogic(List<Tile> tilesSelected, bool ignoreCreationAndMove = false)
        {
            // Counts every pass, repeats included; reset to zero in Awake.
            LogicCount++;
            CanClick = false;
            // Only player-started passes cost a move; repeats and end-game passes pass true.
            if (!ignoreCreationAndMove)
                MovesUsed++;
            UpdateMovesUI();
            OnMoveStart?.Invoke();
            if (!ignoreCreationAndMove)
                OnMoveStartTutorial();
            //------------------------------------
            if (!OnlyLogic)
                TasksManager.CreateTask(true).AddAction(() =>
                {
                    // Glows around adjacent boosts are stopped at the start of every pass;
                    // NearBoostEffects rebuilds them in OnMoveFinish.
                    StartCoroutine(DisableNearBoostEffects());
                });
            //------------------------------------
            var destroyCounter = new CounterByReferance();
            // Raised here and lowered only after StartDestroy returns. StartDestroy raises it
            // again for its own stages, so it stays above zero until the whole destroy chain has
            // lowered it.
            destroyCounter.counter++;
            TasksManager.CreateTask().AddAction(() =>
            {
                //destroy the tiles
                StartDestroy(tilesSelected, destroyCounter, 0f, new List<Tile>(), ignoreCreationAndMove);
                destroyCounter.counter--;
            });
            // The fall stage is created with destroyCounter, and StartMovment gets movementCounter
            // so the fall animations can hold it.
            var movementCounter = new CounterByReferance();
            movementCounter.counter++;
            TasksManager.CreateTask(false, destroyCounter).AddAction(() =>
            {
                //movements of blocks
                StartMovment(movementCounter);
                movementCounter.counter--;
            });
            // Written by the callbacks through the closures and read in the final stage to decide
            // between repeating and finishing.
            bool requireRepeatOfLogicFlow = false;
            List<Tile> repeatHitTiles = new List<Tile>();
            CounterByReferance fallFinishCounter = new CounterByReferance();
            fallFinishCounter.counter++;
            TasksManager.CreateTask(false, movementCounter).AddAction(() =>
            {
                //-----------------------------------------------------events after fall.
                CounterByReferance oldCounter = null;
                // Copies the values first, so callbacks can add to or remove from OnFallDownFinish
                // while they run without breaking the enumeration.
                var events = new List<Func<CounterByReferance, bool, List<Tile>, bool>>(OnFallDownFinish.Values);
                // With no callbacks, the fall-finish counter is released immediately so the final
                // stage can proceed.
                if (events.Count == 0)
                {
                    fallFinishCounter.counter--;
                }
                // The callbacks form a chain, each task created with the previous callback's
                // interCounter. For example, with three callbacks, callbacks 0 and 1 receive their
                // own interCounter and callback 2 receives fallFinishCounter.
                for (int i = 0; i < events.Count; i++)
                {
                    // Per-iteration copies, because the lambda runs later, after the loop variable
                    // has moved on.
                    var listI = i;
                    var listCount = events.Count;
                    var listItem = events[i];
                    bool shouldRepeat = false;
                    var interCounter = new CounterByReferance();
                    interCounter.counter++;
                    TasksManager.CreateTask(false, oldCounter).AddAction(() =>
                    {
                        // The shared counter is lowered just before the last callback runs, so any
                        // raise that callback makes on it keeps it above zero until that callback
                        // lowers it again.
                        bool endCallback = listI == listCount - 1;
                        if (endCallback)
                            fallFinishCounter.counter--;
                        shouldRepeat = listItem(endCallback ? fallFinishCounter : interCounter, ignoreCreationAndMove, repeatHitTiles);
                        if (shouldRepeat)
                            requireRepeatOfLogicFlow = true;
                        interCounter.counter--;
                    });
                    oldCounter = interCounter;
                }
            });
            // If any callback asked for a repeat, another uncharged pass runs on the tiles they
            // collected; otherwise OnMoveFinish evaluates the settled board. Signs are refreshed
            // in both cases.
            TasksManager.CreateTask(false, fallFinishCounter).AddAction(() =>
            {
                if (requireRepeatOfLogicFlow)
                {
                    StartLogic(repeatHitTiles, true);
                }
                else
                    OnMoveFinish();

                if (!OnlyLogic)
                    RefreshCubesSignes();
            });
        }

        /// <summary>
        /// Checks run in a fixed order: objectives won, then moves spent, then whether any playable
        /// group remains. A win therefore takes priority even when it lands on the last move.
        /// </summary>
        public void OnMoveFinish()
        {
            // Rebuilds boost-neighbour glows on the settled board.
            if (!OnlyLogic)
                NearBoostEffects();
            //-------------------------
            OnMoveFinishEvent?.Invoke();

            bool finished = false;
            // Win path; note that this runs again after every end-game boost pass, because those
            // passes also end here.
            if (LevelObjectives.instance.DidWin())
            {
                // Win notice sent before the end-game boosts run; the final (true, true) comes
                // from OnGameWin.
                OnGameOver?.Invoke(true, false);
                finished = true;
                //------------------------
                dontSendItemCollectEvent = true;
                // Only the first win snapshots the moves and shows the message; bots skip the
                // message and start the boosts at once. Later calls go straight to GameEndBoosts,
                // so it loops until no boosts and no moves remain and then calls OnGameWin.
                if (!BeforeBoostsCall)
                {
                    BeforeBoostsCall = true;
                    MovesUsedBeforeEndMissles = MovesUsed;
                    if (!BotActive)
                    {
                        BottomCubesExplosionEffect.SetActive(true);
                        BeforeBoostsMessage.instnace.Show(
                             () =>
                             {
                                 if (TapToSkipEndGameBoostButton != null)
                                 {
                                     TapToSkipEndGameBoostButton.SetActive(true);
                                     // Places the skip button at the bottom panel's top edge,
                                     // keeping its x and z.
                                     TapToSkipEndGameBoostButton.transform.position = new Vector3(TapToSkipEndGameBoostButton.transform.position.x, BottomPanel.instance.GetWorldTopY(), TapToSkipEndGameBoostButton.transform.position.z);
                                 }
                                 GameEndBoosts();
                             });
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
                // Out of moves. In logic-only mode the method returns before the panel is shown
                // and before the counter is incremented.
                OnGameOver?.Invoke(false, true);
                finished = true;
                //-------------
                if (OnlyLogic) return;
                OnNoMoreMoves();
                // Incremented after the panel is shown, so repeated out-of-moves panels see 0, 1,
                // 2 and so on.
                noMoreMovesCount++;
            }
            if (finished)
            {
                BlockBlast2Bot.Log("gameover 1");
                return;
            }
            // GetHint returns a random playable group or tappable boost; null means nothing can be
            // played.
            List<Tile> usableTiles = GetHint();
            if (usableTiles == null)//----------------------------------------------------------
            {
                // Shuffle rearranges the board and schedules OnMoveFinish again itself, or ends
                // the level with OnGameLose, so this call returns without opening input.
                Shuffle();
            }
            if (usableTiles == null)
                finished = true;
            if (finished)
            {
                BlockBlast2Bot.Log("gameover 2");
                return;
            }
            // GetHint is drawn again here, so the group pulsed may differ from usableTiles.
            if (!BotActive)
                StartCoroutine(ShowHint(GetHint()));
            // The only place input reopens after a pass.
            CanClick = true;
            OnCanClick?.Invoke();
            OnMoveFinishTutorial();
        }
        /// <summary>
        /// A restart after at least 7 moves counts as a loss. The streak grows by one on the same
        /// level or restarts at 1 on another level: with looslvl 12 and looscou 2, restarting level
        /// 12 stores 3, while restarting level 13 stores looslvl 13 with count 1.
        /// </summary>
        public void OnRestart()
        {
            if (MovesUsed < 7) return;
            int lastLoseLevel = PlayerPrefs.GetInt("looslvl" + Common.GetCurrentGameModePrefix());
            int lastLoseCount = PlayerPrefs.GetInt("looscou" + Common.GetCurrentGameModePrefix());
            lastLoseCount = LevelNumber == lastLoseLevel ? lastLoseCount + 1 : 1;
            PlayerPrefs.SetInt("looslvl" + Common.GetCurrentGameModePrefix(), LevelNumber);
            PlayerPrefs.SetInt("looscou" + Common.GetCurrentGameModePrefix(), lastLoseCount);
        }
        /// <summary>
        /// Bots skip all saving and panels, but OnGameOver still fires at the end.
        /// </summary>
        public void OnGameWin()
        {
            if (!BotActive)
            {
                //------------------------------------------------------------------------------
                var currentMax = PlayerPrefs.GetInt("mlc" + Common.GetCurrentGameModePrefix());
                // "mlc" holds the highest level won in this mode, since it is only ever
                // overwritten with a larger LevelNumber here, so a higher level means a first win.
                var firstTimeWin = currentMax < LevelNumber;
                // A reward is given on first wins of every third level in normal mode, for example
                // levels 3, 6 and 9.
                bool giveReward = LevelNumber % 3 == 0 && firstTimeWin && Common.GAME_MODE == Common.EGAME_MODE.NORMAL;
                if (firstTimeWin)
                {
                    PlayerPrefs.SetInt("mlc" + Common.GetCurrentGameModePrefix(), LevelNumber);
                }
                // Logged on every win of level 10, not only the first.
                if (LevelNumber == 10)
                {
                    FirebaseImp.instance.LogEvent("finish_level_10");
                }
                AnalyticsHandler.instance.TrySendDay1Level10Event();
                // Best stars and score are stored per mode and level, and only improvements are
                // written. starsDelta is the gain: a stored 1 with 3 now gives 2, and a stored 3
                // gives 0.
                int stars = PlayerPrefs.GetInt("lsta" + Common.GetCurrentGameModePrefix() + LevelNumber);
                int score = PlayerPrefs.GetInt("lsco" + Common.GetCurrentGameModePrefix() + LevelNumber);
                int starsDelta = 0;
                if (stars < GetStarsCount())
                {
                    starsDelta = GetStarsCount() - stars;
                    PlayerPrefs.SetInt("lsta" + Common.GetCurrentGameModePrefix() + LevelNumber, GetStarsCount());
                }
                // Hill events get the star gain; normal mode also records it and the level for the
                // chest event.
                if (Common.GAME_MODE == Common.EGAME_MODE.HILL_EVENT)
                    EventHillManager.LastWinStarsDelta = starsDelta;
                if (Common.GAME_MODE == Common.EGAME_MODE.NORMAL)
                {
                    EventChestStars.LastWinStarsDelta = starsDelta;
                    EventChestStars.LastWinLevel = LevelNumber;
                    // The star league only receives gains from levels above 5.
                    if (starsDelta > 0 && LevelNumber > 5)
                    {
                        EventStarLeague.SendStarDelta(starsDelta);
                        EventStarLeagueMapButton.STAR_DELTA = starsDelta;
                    }
                }

                if (score < ScoreMade)
                {
                    PlayerPrefs.SetInt("lsco" + Common.GetCurrentGameModePrefix() + LevelNumber, ScoreMade);
                }
                gameOverData.win = true;
                gameOverData.reward = giveReward;
                gameOverData.score = ScoreMade;
                // Reports moves used up to the first win, excluding those spent on end-game
                // missiles.
                gameOverData.movesUsed = MovesUsedBeforeEndMissles;

                // The loss streak is reported as tries only when it belongs to this level,
                // otherwise 0. It is read but not cleared here.
                int lastLoseLevel = PlayerPrefs.GetInt("looslvl" + Common.GetCurrentGameModePrefix());
                int lastLoseCount = PlayerPrefs.GetInt("looscou" + Common.GetCurrentGameModePrefix());

                lastLoseCount = LevelNumber != lastLoseLevel ? 0 : lastLoseCount;
                gameOverData.trysToWin = lastLoseCount;
                GameOverPanel.instnace.SetUp(gameOverData);
                // Level-completion and boost-start progress only count first wins; star progress
                // counts any gain, and a delta of 0 is passed through as well.
                if (firstTimeWin)
                {
                    //------------------------------------------------------------
                    EventStartLevelWithBoost.AddProgress(LevelNumber);
                    EventCompleteLevels.AddProgress(LevelNumber);
                }
                EventCollectStars.AddProgress(starsDelta);
                EventChestStars.AddProgress(starsDelta);
            }
            OnGameOver?.Invoke(true, true);
        }
        /// <summary>
        /// Shows the out-of-moves panel with how many times it has already appeared in this level.
        /// </summary>
        private void OnNoMoreMoves()
        {
            if (!OnlyLogic && !BotActive)
            {
                NoMovesPanel.instnace.ShowWithIndex(noMoreMovesCount, LevelNumber);
                Audio.instance.playSound("OutOfMoves", 0.15f);
            }
        }
        /// <summary>
        /// Same streak update as OnRestart, but with no move minimum. The four event progress
        /// resets below run for bots too.
        /// </summary>
        public void OnGameLose()
        {
            if (!BotActive)
            {
                int lastLoseLevel = PlayerPrefs.GetInt("looslvl" + Common.GetCurrentGameModePrefix());
                int lastLoseCount = PlayerPrefs.GetInt("looscou" + Common.GetCurrentGameModePrefix());
                // For example, looslvl 7 and looscou 3 with LevelNumber 7 store 4; with
                // LevelNumber 8 they store level 8 and count 1.
                lastLoseCount = LevelNumber == lastLoseLevel ? lastLoseCount + 1 : 1;

                PlayerPrefs.SetInt("looslvl" + Common.GetCurrentGameModePrefix(), LevelNumber);
                PlayerPrefs.SetInt("looscou" + Common.GetCurrentGameModePrefix(), lastLoseCount);
            }
            //----------------------

            OnGameOver?.Invoke(false, true);
            //-------------
            if ((!OnlyLogic && !BotActive))
                GameOverPanel.instnace.SetUp(false, false, ScoreMade, MovesUsed);
            //---------------------
            EventCompleteLevels.ResetProgress();
            // The streak-based events lose all progress on any loss.
            EventCollectStars.ResetProgress();
            EventCollectItems.ResetProgress();
            EventStartLevelWithBoost.ResetProgress();
        }
        /// <summary>
        /// Moves are granted by lowering MovesUsed: with MaxMoves 25, MovesUsed 25 and amount 5,
        /// MovesUsed becomes 20, so 5 moves remain. OnMoveFinish then re-runs the checks and
        /// reopens input.
        /// </summary>
        public void OnMoreMoves(int amount)
        {
            gameOverData.boughtMoves = true;
            MovesUsed -= amount;
            UpdateMovesUI();
            OnMoveFinish();
        }
        private void StartDestroy(List<Tile> tiles, CounterByReferance counter, float startDelay, List<Tile> ignoreTiles, bool ignoreCreation = false)
        {
            counter.counter++;
            var tilesToHit = new List<Tile>();
            // The tapped tile is always first in the list, because GetConnectedTiles starts from
            // it; an empty list gives null and skips creation and the clicked-tile merge.
            Tile tileClicked = tiles.Count > 0 ? tiles[0] : null;
            bool clicked_on_boost = tileClicked != null && tileClicked.GetMainObject() != null && tileClicked.GetMainObject().GetIsBoost();
            bool enlargeAndFade = false;
            Action actBoostEffect = null;
            bool forceBoost = false;

            var destroyStartCounter = new CounterByReferance();
            destroyStartCounter.counter++;
            TasksManager.CreateTask().AddAction(() =>
            {
                // Only boost taps drop jailed tiles; a plain group keeps them so they still get
                // hit.
                for (int x = tiles.Count - 1; x >= 0; x--)
                {
                    if (clicked_on_boost && tiles[x].IsJail())
                    {
                        tiles.RemoveAt(x);
                    }
                }
                // Plain taps hit exactly the group, by reference, not a copy.
                if (!clicked_on_boost)
                {
                    tilesToHit = tiles;
                }
                else
                {
                    // A lone boost or a chained pass skips combos, leaving tilesToHit empty, so
                    // stage D hits just the clicked tile and the group.
                    if (tiles.Count > 1 && !ignoreCreation)
                    {
                        // Counts boost kinds among the non-jail members to choose a combo.
                        int projectileCount = 0;
                        int bombCount = 0;
                        int colorDestroyCount = 0;
                        Tile colorDestroyTile = null;
                        for (int i = 0; i < tiles.Count; i++)
                        {
                            if (tiles[i].IsJail())
                            {
                                continue;
                            }
                            var playObject = tiles[i].GetMainObject();
                            projectileCount += (playObject.MainType == PlayObjectBaseLogic.PlayObjectType.MISSLE_HORIZONTAL || playObject.MainType == PlayObjectBaseLogic.PlayObjectType.MISSLE_VERTICAL) ? 1 : 0;
                            bombCount += playObject.MainType == PlayObjectBaseLogic.PlayObjectType.BOMB ? 1 : 0;
                            colorDestroyCount += playObject.MainType == PlayObjectBaseLogic.PlayObjectType.COLOR_DESTROY ? 1 : 0;
                            if (playObject.MainType == PlayObjectBaseLogic.PlayObjectType.COLOR_DESTROY)
                                colorDestroyTile = tiles[i];
                        }
                        //---------------
                        //boosts combine logic
                        bool boostCombineCondition1_1 = projectileCount > 1 && bombCount == 0 && colorDestroyCount == 0;

                        bool boostCombineCondition1_2 = projectileCount > 0 && bombCount > 0 && colorDestroyCount == 0;

                        bool boostCombineCondition1_3 = bombCount > 1 && colorDestroyCount == 0;

                        bool boostCombineCondition2_1 = projectileCount > 0 && bombCount == 0 && colorDestroyCount == 1;

                        bool boostCombineCondition2_2 = bombCount > 0 && colorDestroyCount == 1;

                        bool boostCombineCondition3 = colorDestroyCount > 1;

                        // Combos are tried strongest first: two or more color destroyers; one with
                        // a bomb; one with missiles only; two or more bombs; missiles with a bomb;
                        // two or more missiles. For example, one bomb and two missiles match 1_2
                        // and give the three-wide cross. forceBoost is passed to HitTreeData.
                        forceBoost = boostCombineCondition1_1 || boostCombineCondition1_2 || boostCombineCondition1_3 || boostCombineCondition2_1 || boostCombineCondition2_2 || boostCombineCondition3;
                        //-------------
                        PlayObjectBaseLogic.PlayObjectType colorDestroyCreateBoostType = PlayObjectBaseLogic.PlayObjectType.NON;
                        // The whole board is hit. When the clicked object is not a color
                        // destroyer, the two objects swap tiles, so a color destroyer ends up on
                        // the clicked tile.
                        if (boostCombineCondition3)
                        {
                            enlargeAndFade = true;
                            tilesToHit = Board.instance.GetAllTiles();
                            if (tileClicked.GetMainObject().MainType != PlayObjectBaseLogic.PlayObjectType.COLOR_DESTROY)
                            {
                                var playobject = tileClicked.GetMainObject();
                                var otherPlayobject = colorDestroyTile.GetMainObject();
                                otherPlayobject.SetTile(tileClicked);
                                playobject.SetTile(colorDestroyTile);
                            }
                            // The sound is scheduled 0.8 s later as a timed task.
                            TasksManager.CreateTimedTask(true, 0.8f).AddAction(() =>
                            {
                                Audio.instance.playSound("BlockBlast2-2ColorDestroy", 0.05f);
                            });
                        }
                        else if (boostCombineCondition2_2)
                        {
                            // Every tile of the color destroyer's color is targeted and turned
                            // into a bomb in stage C; the same swap puts the color destroyer on
                            // the clicked tile.
                            enlargeAndFade = true;
                            colorDestroyCreateBoostType = PlayObjectBaseLogic.PlayObjectType.BOMB;
                            tilesToHit = Board.instance.GetTilesOfColor(colorDestroyTile.GetMainObject().SubType);
                            if (tileClicked.GetMainObject().MainType != PlayObjectBaseLogic.PlayObjectType.COLOR_DESTROY)
                            {
                                var playobject = tileClicked.GetMainObject();
                                var otherPlayobject = colorDestroyTile.GetMainObject();
                                otherPlayobject.SetTile(tileClicked);
                                playobject.SetTile(colorDestroyTile);
                            }
                        }
                        else if (boostCombineCondition2_1)
                        {
                            // Same as the bomb case, but targets become missiles whose orientation
                            // is drawn per tile in stage C.
                            enlargeAndFade = true;
                            colorDestroyCreateBoostType = PlayObjectBaseLogic.PlayObjectType.MISSLE_HORIZONTAL;
                            tilesToHit = Board.instance.GetTilesOfColor(colorDestroyTile.GetMainObject().SubType);
                            if (tileClicked.GetMainObject().MainType != PlayObjectBaseLogic.PlayObjectType.COLOR_DESTROY)
                            {
                                var playobject = tileClicked.GetMainObject();
                                var otherPlayobject = colorDestroyTile.GetMainObject();
                                otherPlayobject.SetTile(tileClicked);
                                playobject.SetTile(colorDestroyTile);
                            }
                        }
                        else if (boostCombineCondition1_3)
                        {
                            // Two or more bombs hit the area GetAroundTiles returns for radius
                            // argument 3 around the clicked tile.
                            enlargeAndFade = true;
                            tilesToHit = Board.instance.GetAroundTiles(tiles[0], 3);
                            actBoostEffect = () =>
                            {
                                Audio.instance.playSound("BlockBlast-Bomb", 0.05f);
                                Instantiate(ReferanceHandler.instance.expBig, tileClicked.transform.position, ReferanceHandler.instance.expBig.transform.rotation).SetActive(true);
                                ShockWaveCamera.instance.RunEffect(tileClicked.transform.position, 1.3f);
                            };
                        }
                        else if (boostCombineCondition1_2)
                        {
                            // Missile with bomb: row and column through the clicked tile with
                            // argument 1, where the two-missile case passes 0. Its effect fires
                            // three rockets each way, one tile apart.
                            enlargeAndFade = true;
                            // CombineTiles appends into its first list and returns it, so
                            // tilesToHit keeps growing in place.
                            tilesToHit = CombineTiles(tilesToHit, Board.instance.GetRowX(tiles[0].GetX(), 1));
                            tilesToHit = CombineTiles(tilesToHit, Board.instance.GetRowY(tiles[0].GetY(), 1));
                            actBoostEffect = () =>
                            {
                                Vector3 effectPos = tiles[0].transform.position;
                                ShockWaveCamera.instance.RunEffect(effectPos, 1.3f);
                                float tileSize = Board.instance.GetWorldTileSize();
                                Vector3[] vc = new Vector3[3]
                                {
                                    effectPos+new Vector3(-tileSize,0f,0f),
                                    effectPos,
                                    effectPos+new Vector3(tileSize,0f,0f),
                                };
                                Vector3[] HorizontalVc = new Vector3[3]
                                {
                                    effectPos+new Vector3(0f,-tileSize,0f),
                                    effectPos,
                                    effectPos+new Vector3(0f,tileSize,0f),
                                };
                                Instantiate(ReferanceHandler.instance.HorizontalRocketEffect, HorizontalVc[0], ReferanceHandler.instance.HorizontalRocketEffect.transform.rotation).SetActive(true);
                                Instantiate(ReferanceHandler.instance.HorizontalRocketEffect, HorizontalVc[1], ReferanceHandler.instance.HorizontalRocketEffect.transform.rotation).SetActive(true);
                                Instantiate(ReferanceHandler.instance.HorizontalRocketEffect, HorizontalVc[2], ReferanceHandler.instance.HorizontalRocketEffect.transform.rotation).SetActive(true);

                                Instantiate(ReferanceHandler.instance.VerticalRocketEffect, vc[0], ReferanceHandler.instance.VerticalRocketEffect.transform.rotation).SetActive(true);
                                Instantiate(ReferanceHandler.instance.VerticalRocketEffect, vc[1], ReferanceHandler.instance.VerticalRocketEffect.transform.rotation).SetActive(true);
                                Instantiate(ReferanceHandler.instance.VerticalRocketEffect, vc[2], ReferanceHandler.instance.VerticalRocketEffect.transform.rotation).SetActive(true);

                                Audio.instance.playSound("BlockBlast-Rocket", 0.05f);
                            };
                        }
                        else if (boostCombineCondition1_1)
                        {
                            // Two or more missiles: the single row and column through the clicked
                            // tile.
                            enlargeAndFade = true;
                            tilesToHit = CombineTiles(tilesToHit, Board.instance.GetRowX(tiles[0].GetX(), 0));
                            tilesToHit = CombineTiles(tilesToHit, Board.instance.GetRowY(tiles[0].GetY(), 0));
                            actBoostEffect = () =>
                            {
                                Vector3 effectPos = tiles[0].transform.position;
                                ShockWaveCamera.instance.RunEffect(effectPos, 1f);
                                Instantiate(ReferanceHandler.instance.HorizontalRocketEffect, effectPos, ReferanceHandler.instance.HorizontalRocketEffect.transform.rotation).SetActive(true);
                                Instantiate(ReferanceHandler.instance.VerticalRocketEffect, effectPos, ReferanceHandler.instance.VerticalRocketEffect.transform.rotation).SetActive(true);
                                Audio.instance.playSound("BlockBlast-Rocket", 0.05f);
                            };
                        }
                        //----------------------
                        //destroy tiles
                        bool clickedOnColorDestroyAndOnlyContainsItAndTilesToHit = tileClicked.GetMainObject().MainType == PlayObjectBaseLogic.PlayObjectType.COLOR_DESTROY && colorDestroyCount == 1;
                        // Removes the combo members before the effects. A clicked color destroyer
                        // that is the only one present stays on the board, because stage C reads
                        // its color and links the spawned boosts to it.
                        for (int i = 0; i < tiles.Count; i++)
                        {
                            if (tiles[i].IsJail())
                            {
                                continue;
                            }
                            var playObject = tiles[i].GetMainObject();
                            if (tiles[i] == tileClicked && clickedOnColorDestroyAndOnlyContainsItAndTilesToHit)
                            {
                                //special case just ignore this cube since it will transform to a boost later but not remove it from the board as a boost
                                //then continue his normal flow
                                continue;
                            }
                            playObject.DestroySelfDisableEffect(false, false);
                        }
                        //------------------------
                        //scale up and power all tiles logic
                        var destroyStartBCounter = new CounterByReferance();
                        // Stage B plays the gather effect on the members, and BoostCombineEffect
                        // gets this counter so the effect can hold it. In logic-only mode the
                        // counter is released at once.
                        destroyStartBCounter.counter++;
                        TasksManager.CreateTask().AddAction(() =>
                        {
                            if (enlargeAndFade)
                            {
                                if (!OnlyLogic)
                                {
                                    BoostCombineEffect.instance.SetTileClicked(tileClicked);
                                    for (int i = 0; i < tiles.Count; i++)
                                    {
                                        if (tiles[i].IsJail())
                                        {
                                            continue;
                                        }
                                        var playObject = tiles[i].GetMainObject();
                                        playObject.OnBoostCombineEffect(tiles[i] == tileClicked);
                                    }
                                    BoostCombineEffect.instance.StartEffect(destroyStartBCounter, colorDestroyCount);
                                    Audio.instance.playSound("BlockBlast2-EndGameProjectile", 0.05f);
                                }
                            }
                            destroyStartBCounter.counter--;
                        });
                        // The outer counter is raised again for stage C, so stage D cannot start
                        // until stage C releases it as well.
                        destroyStartCounter.counter++;
                        var destroyStartCCounter = new CounterByReferance();
                        destroyStartCCounter.counter++;
                        TasksManager.CreateTask(false, destroyStartBCounter).AddAction(() =>
                        {
                            // Break effects are turned off on every object about to be hit by the
                            // combo.
                            for (int i = 0; i < tilesToHit.Count; i++)
                            {
                                var playObject = tilesToHit[i].GetMainObject();
                                if (playObject != null)
                                    playObject.disableBreakEffect = true;
                            }
                            // Color-destroyer combos replace each target object with a new boost:
                            // bombs, or missiles chosen 50/50 by orientation. Each new boost is
                            // flagged with the color destroyer now on the clicked tile and shows
                            // its creation effect on the caller's counter. The hit list is then
                            // narrowed to the clicked tile, so the new boosts are not hit in this
                            // stage.
                            if (colorDestroyCreateBoostType != PlayObjectBaseLogic.PlayObjectType.NON)//color destory
                            {
                                for (int i = 0; i < tilesToHit.Count; i++)
                                {
                                    PlayObjectBaseLogic.PlayObjectType createType = PlayObjectBaseLogic.PlayObjectType.BOMB;
                                    if (colorDestroyCreateBoostType == PlayObjectBaseLogic.PlayObjectType.MISSLE_HORIZONTAL)
                                    {
                                        bool rnd50p = RandomManager.GetRandom(0, 2) == 1;
                                        createType = rnd50p ? PlayObjectBaseLogic.PlayObjectType.MISSLE_HORIZONTAL : PlayObjectBaseLogic.PlayObjectType.MISSLE_VERTICAL;
                                    }
                                    var playObject = tilesToHit[i].GetMainObject();
                                    playObject.DestroySelfDisableEffect(true, false);//SILENT DESTRUCTION
                                    var newPlayobject = Board.instance.CommonCreateNewPlayObject(tilesToHit[i], createType, PlayObjectBaseLogic.PlayObjectColor.NON, false, true);
                                    newPlayobject.OnShowCreationEffect(counter);
                                    newPlayobject.flagForColorDestroy = tileClicked.GetMainObject();
                                    // Boosts spawned this way don't count toward the collect-items
                                    // event when they are later destroyed.
                                    dontSendItemCollectEvent = true;
                                    newPlayobject.disableBreakEffect = true;
                                }
                                //------------------
                                //set end game tile for last animtaion
                                tilesToHit = new List<Tile>() { tileClicked };
                            }
                            destroyStartCCounter.counter--;
                            destroyStartCounter.counter--;
                        });
                    }
                }
                destroyStartCounter.counter--;
            });

            // Assigned in stage G and run in stage I, after the hits.
            Action CreateBoostFunc = null;
            List<Tile> myTilesToHit = new List<Tile>();

            var destroyStartDCounter = new CounterByReferance();
            destroyStartDCounter.counter++;
            TasksManager.CreateTask(false, destroyStartCounter).AddAction(() =>
            {
                // Stage D plays the combo effect, then merges the clicked tile, the combo area and
                // the group into one list without duplicates.
                if (actBoostEffect != null && !OnlyLogic)
                    actBoostEffect();
                //---------------
                if (!myTilesToHit.Contains(tileClicked) && tileClicked != null)
                    myTilesToHit.Add(tileClicked);
                for (int i = 0; i < tilesToHit.Count; i++)
                {
                    if (!myTilesToHit.Contains(tilesToHit[i]))
                        myTilesToHit.Add(tilesToHit[i]);
                }
                for (int i = 0; i < tiles.Count; i++)
                {
                    if (!myTilesToHit.Contains(tiles[i]))
                        myTilesToHit.Add(tiles[i]);
                }
                destroyStartDCounter.counter--;
            });
            var destroyStartECounter = new CounterByReferance();
            destroyStartECounter.counter++;
            TasksManager.CreateTask(false, destroyStartDCounter).AddAction(() =>
            {
                // Stage E counts non-jail tiles in the merged list; for plain taps this is the
                // group itself.
                int nonJailTiles = myTilesToHit.Count;
                for (int i = 0; i < myTilesToHit.Count; i++)
                {
                    if (myTilesToHit[i].IsJail())
                        nonJailTiles--;
                }
                // A boost is created only for plain player taps with five or more non-jail tiles.
                if (!clicked_on_boost && nonJailTiles >= 5 && !ignoreCreation)
                {
                    CounterByReferance destroyStartFCounter = new CounterByReferance();
                    destroyStartFCounter.counter++;
                    TasksManager.CreateTask().AddAction(() =>
                    {
                        var moveToCenterCounter = new CounterByReferance();
                        for (int i = 0; i < myTilesToHit.Count; i++)
                        {
                            if (myTilesToHit[i].IsJail()) continue;
                            // Each non-jail member slides toward the clicked tile and holds stage
                            // F's counter while it moves.
                            myTilesToHit[i].OnMoveToCenter(tileClicked.GetPosition(), destroyStartFCounter);
                        }
                        destroyStartFCounter.counter--;

                    });
                    //------------
                    destroyStartECounter.counter++;
                    var destroyStartGCounter = new CounterByReferance();
                    destroyStartGCounter.counter++;
                    TasksManager.CreateTask(false, destroyStartFCounter).AddAction(() =>
                    {
                        // Thresholds on non-jail count: 9 or more gives a color destroyer in the
                        // clicked color, 7–8 a bomb, 5–6 a missile chosen by the ease rules. For
                        // example, 6 gives a missile, 8 a bomb and 12 a color destroyer. The
                        // clicked cube still exists here, because hits are applied later in stage
                        // H.
                        PlayObjectBaseLogic.PlayObjectType type = PlayObjectBaseLogic.PlayObjectType.NON;
                        PlayObjectBaseLogic.PlayObjectColor color = PlayObjectBaseLogic.PlayObjectColor.NON;
                        if (nonJailTiles >= 9)
                        {
                            type = PlayObjectBaseLogic.PlayObjectType.COLOR_DESTROY;
                            color = tileClicked.GetMainObject().SubType;
                        }
                        else if (nonJailTiles >= 7)
                        {
                            type = PlayObjectBaseLogic.PlayObjectType.BOMB;
                            color = PlayObjectBaseLogic.PlayObjectColor.NON;
                        }
                        else if (nonJailTiles >= 5)
                        {
                            type = GetMissleEaseMechanisim(tileClicked);
                            color = PlayObjectBaseLogic.PlayObjectColor.NON;
                        }
                        // Creation is deferred to stage I, after the hits in stage H, and the
                        // creation effect holds the caller's counter.
                        CreateBoostFunc = () =>
                        {
                            var playObject = Board.instance.CommonCreateNewPlayObject(tileClicked, type, color, false, true);
                            playObject.OnShowCreationEffect(counter);
                        };
                        destroyStartGCounter.counter--;
                        destroyStartECounter.counter--;
                    });

                }
                destroyStartECounter.counter--;
            });
            var destroyStartHCounter = new CounterByReferance();
            destroyStartHCounter.counter++;
            TasksManager.CreateTask(false, destroyStartECounter).AddAction(() =>
            {

                // Stage H builds the hit tree from the merged list and lets each tile accept its
                // hit data; curHittedTiles collects the tiles that accepted.
                HitTreeData rootGrid = new HitTreeData();
                HitTreeData.CreateWithList(rootGrid, myTilesToHit, forceBoost);
                List<Tile> curHittedTiles = new List<Tile>();
                SetHitTilesData(rootGrid, counter, curHittedTiles, clicked_on_boost, tileClicked);
                // When the two top-level entries pair a color destroyer with a bomb or missile,
                // break effects are turned off on every object in the hit tiles.
                if (rootGrid.childrens.Count == 2)
                {
                    bool colorDestroyCond = false;
                    bool destructiveCond = false;
                    for (int i = 0; i < rootGrid.childrens.Count; i++)
                    {
                        if (rootGrid.childrens[i] != null && rootGrid.childrens[i].hitData != null && rootGrid.childrens[i].hitData.playObject != null)
                        {
                            if (rootGrid.childrens[i].hitData.playObject.MainType == PlayObjectBaseLogic.PlayObjectType.COLOR_DESTROY)
                                colorDestroyCond = true;
                            if (rootGrid.childrens[i].hitData.playObject.MainType == PlayObjectBaseLogic.PlayObjectType.BOMB)
                                destructiveCond = true;
                            if (rootGrid.childrens[i].hitData.playObject.MainType == PlayObjectBaseLogic.PlayObjectType.MISSLE_HORIZONTAL)
                                destructiveCond = true;
                            if (rootGrid.childrens[i].hitData.playObject.MainType == PlayObjectBaseLogic.PlayObjectType.MISSLE_VERTICAL)
                                destructiveCond = true;
                        }
                    }
                    if (destructiveCond && colorDestroyCond)
                    {
                        for (int i = 0; i < curHittedTiles.Count; i++)
                        {
                            for (int j = 0; j < curHittedTiles[i].ObjectsInTile.Count; j++)
                            {
                                var item = curHittedTiles[i].ObjectsInTile[j];
                                if (item != null)
                                    item.disableBreakEffect = true;
                            }
                        }
                    }
                }
                // Hits are carried out per tile, each holding this stage's counter.
                for (int i = 0; i < curHittedTiles.Count; i++)
                {
                    curHittedTiles[i].ActHitTilesData(destroyStartHCounter);
                }
                destroyStartHCounter.counter--;
            });
            var destroyStartICounter = new CounterByReferance();
            destroyStartICounter.counter++;
            TasksManager.CreateTask(false, destroyStartHCounter).AddAction(() =>
            {
                if (CreateBoostFunc != null)
                    CreateBoostFunc();
                destroyStartICounter.counter--;
                counter.counter--;
            });
        }
        /// <summary>
        /// Walks the hit tree depth first. Children are visited only when their tile accepted the
        /// hit data, and the tiles that accepted are collected once each.
        /// </summary>
        private void SetHitTilesData(HitTreeData root, CounterByReferance counter, List<Tile> hittedTiles, bool overrideDelay, Tile tileClicked)
        {
            for (int i = 0; i < root.childrens.Count; i++)
            {
                var hd = root.childrens[i].hitData;
                var tile = hd.tile;

                // For boost taps, top-level delays become the grid distance from the clicked tile
                // times 0.05 s. For example, a tile at (3,4) from a click at (0,0) waits 5 × 0.05
                // = 0.25 s. Deeper levels always keep the tree's own delay, because the recursion
                // passes false.
                float customDelay = root.childrens[i].GetDelay();
                if (overrideDelay)
                    customDelay = Vector3.Distance(new Vector3(tile.GetX(), tile.GetY()), new Vector3(tileClicked.GetX(), tileClicked.GetY())) * 0.05f;


                bool wasHitted = tile.SetDirectHitData(root.childrens[i], customDelay);
                if (wasHitted)
                {
                    if (!hittedTiles.Contains(tile))
                        hittedTiles.Add(tile);
                    SetHitTilesData(root.childrens[i], counter, hittedTiles, false, null);

                }
            }
        }
        /// <summary>
        /// Handlers run from priority 8 down to 0, newest first; once one marks the object
        /// fillConsumed, the rest and the event counting are skipped.
        /// </summary>
        public void OnPlayobjectDestroyed(PlayObjectBaseLogic playobject)
        {
            for (int priority = 8; priority >= 0; priority--)
            {
                for (int i = OnPlayobjectDestroyedEvents.Count - 1; i >= 0; i--)
                {
                    if (OnPlayobjectDestroyedEvents[i].getPriotiy() == priority)
                    {
                        OnPlayobjectDestroyedEvents[i].action(playobject);
                        if (playobject.fillConsumed)
                        {
                            return;
                        }
                    }
                }
            }
            // Missiles count as progress type 0, bombs 1 and color destroyers 2; other objects
            // give -1 and are not counted.
            int progressType = -1;
            switch (playobject.MainType)
            {
                case PlayObjectBaseLogic.PlayObjectType.MISSLE_HORIZONTAL:
                case PlayObjectBaseLogic.PlayObjectType.MISSLE_VERTICAL:
                    progressType = 0;
                    break;
                case PlayObjectBaseLogic.PlayObjectType.BOMB:
                    progressType = 1;
                    break;
                case PlayObjectBaseLogic.PlayObjectType.COLOR_DESTROY:
                    progressType = 2;
                    break;
            }

            int lvl = PlayerPrefs.GetInt("mlc" + Common.GetCurrentGameModePrefix());
            bool firstTimeLvl = lvl < LevelNumber;
            // Counts only on levels not yet won in this mode, and only while destroyed boosts are
            // not suppressed.
            if (progressType != -1 && !dontSendItemCollectEvent && firstTimeLvl)
            {
                EventCollectItems.AddProgress(progressType);
            }
        }
        /// <summary>
        /// Settles the board after destruction. Objects are moved logically at once through
        /// SetTile; each moved object's list of visited cells is recorded, and only after the loop
        /// does OnMoveDownFinish receive those paths to animate.
        /// </summary>
        private void StartMovment(CounterByReferance counter)
        {
            var freeByX = new Dictionary<int, Tile>();
            var tilesToFall = new List<Tile>();
            var cachedTiles = new List<Tile>();
            var changedPlayobjects = new List<PlayObjectBaseLogic>();
            var createdInColumn = new Dictionary<int, int>();
            var allDistances = new Dictionary<PlayObjectBaseLogic, List<Vector2Int>>();
            var newNormalObjects = new List<PlayObjectBaseLogic>();
            bool didSomething;
            // Each round takes, per column, the lowest free tile and walks upward from it, pulling
            // the object from each tile's TileAbove into the free tile below, or spawning at a
            // free creation spot. Rounds repeat until one round moves or spawns nothing.
            do
            {
                didSomething = false;
                freeByX.Clear();
                tilesToFall.Clear();
                //---------------------find top free tile in every colmn..
                for (int i = 0; i < FreeTiles.Count; i++)
                {
                    if (cachedTiles.Contains(FreeTiles[i]))
                        continue;
                    // Keeps the free tile with the smallest Y per column, so filling starts from
                    // the bottom of each gap.
                    if (!freeByX.ContainsKey(FreeTiles[i].GetX()))
                        freeByX.Add(FreeTiles[i].GetX(), FreeTiles[i]);
                    if (freeByX[FreeTiles[i].GetX()].GetY() > FreeTiles[i].GetY() && FreeTiles[i].IsFree())
                        freeByX[FreeTiles[i].GetX()] = FreeTiles[i];
                }
                //--------------------filter all tiles that were created already, check top tiles in column to check for fall..   
                foreach (var item in freeByX.Values)
                {
                    tilesToFall.Add(item);
                }
                //-----------------do logic of finding paths and pushing cubes by the path recieved.
                for (int i = 0; i < tilesToFall.Count; i++)
                {
                    // The walk starts at the free tile's Y: at step y, nextTile is the cell at y-1
                    // and the source is its TileAbove, or nextTile itself when it has none. The
                    // first step therefore looks at the cell below the gap.
                    int curCollum = tilesToFall[i].GetX();
                    Tile curTile = null;
                    Tile nextTile = null;
                    for (int y = tilesToFall[i].GetY(); y < Board.instance.BoardTiles[curCollum].Count; y++)
                    {
                        PlayObjectBaseLogic toPushPlayObject = null;
                        nextTile = Board.GetTile(curCollum, y - 1);
                        if (nextTile == null)
                            continue;
                        curTile = nextTile.TileAbove == null ? nextTile : nextTile.TileAbove;
                        if (curTile == null)
                            continue;
                        //-----------------------------
                        if (curTile.IsCreationSpot && curTile.IsFree())
                        {
                            // A free creation spot gets a freshly spawned object, and that spawn
                            // both fills the spot and becomes the object pushed into the target
                            // this step.
                            nextTile = curTile;
                            //check if exists even though jail..
                            if (!nextTile.IsExist())
                                continue;
                            //--------------spawn new cube in top tile waiting..
                            toPushPlayObject = SpawnNewPlayObject(curTile);
                            //---------------------

                            //---------------
                            newNormalObjects.Add(toPushPlayObject);
                            //---------------
                            int offSet = createdInColumn.ContainsKey(nextTile.GetX()) ? createdInColumn[nextTile.GetX()] : 1;
                            // Counts spawns per column starting from 1, so the value handed later
                            // as the offset is 1 plus the number of spawns: three spawns in a
                            // column give 4.
                            if (!createdInColumn.ContainsKey(nextTile.GetX()))
                                createdInColumn.Add(nextTile.GetX(), 1);
                            createdInColumn[nextTile.GetX()]++;

                            if (!allDistances.ContainsKey(toPushPlayObject)) allDistances.Add(toPushPlayObject, new List<Vector2Int>());
                            allDistances[toPushPlayObject].Add(new Vector2Int(nextTile.GetX(), nextTile.GetY()));
                            if (!changedPlayobjects.Contains(toPushPlayObject))
                                changedPlayobjects.Add(toPushPlayObject);
                            didSomething = true;
                        }
                        //---------------
                        if (!nextTile.IsExist()) continue;
                        // The target must exist and be free; a free source that is not a creation
                        // spot has nothing to pull, so such steps are skipped.
                        if (!nextTile.IsFree()) continue;
                        //--------------------
                        if (curTile.IsFree() && curTile.IsCreationSpot == false)
                        {
                            continue;
                        }
                        //---------
                        if (toPushPlayObject == null)
                        {
                            // GetFallDownObject returns the object that may leave the source tile;
                            // null means nothing can fall from it, so the step is skipped.
                            toPushPlayObject = curTile.GetFallDownObject();
                            if (toPushPlayObject != null)
                            {
                                if (!allDistances.ContainsKey(toPushPlayObject)) allDistances.Add(toPushPlayObject, new List<Vector2Int>());
                                allDistances[toPushPlayObject].Add(new Vector2Int(curTile.GetX(), curTile.GetY()));
                            }
                        }
                        if (toPushPlayObject == null)
                            continue;


                        if (!changedPlayobjects.Contains(toPushPlayObject))
                            changedPlayobjects.Add(toPushPlayObject);
                        // The object moves logically at once, which frees the source for the next
                        // step up the same column.
                        toPushPlayObject.SetTile(nextTile);
                        //------------------------------------
                        if (!allDistances.ContainsKey(toPushPlayObject)) allDistances.Add(toPushPlayObject, new List<Vector2Int>());
                        allDistances[toPushPlayObject].Add(new Vector2Int(nextTile.GetX(), nextTile.GetY()));
                        didSomething = true;
                    }
                }
            } while (tilesToFall.Count > 0 && didSomething);//while nothing to create and push..

            // Only newly spawned normal cubes take part in the falling-color ease and get fresh
            // UI; spawned objective objects are left out.
            List<PlayObjectBaseLogic> newNormalCubesList = new List<PlayObjectBaseLogic>();
            for (int i = 0; i < newNormalObjects.Count; i++)
            {
                if (newNormalObjects[i].MainType == PlayObjectBaseLogic.PlayObjectType.NORMAL_CUBE)
                {
                    newNormalCubesList.Add(newNormalObjects[i]);
                }
            }
            // Colors are adjusted before the UI is created, so the UI is built from the final
            // SubType.
            ManipulatefallingObjects(newNormalCubesList);
            //---------------------------------------------
            if (!OnlyLogic)
            {
                // UI is created at the final tile position; OnMoveDownFinish then animates each
                // object along its recorded path.
                for (int i = 0; i < newNormalCubesList.Count; i++)
                {
                    PlayObjectBaseLogic playObjectBaseLogic = newNormalCubesList[i];
                    PlayObjectBaseUI ui = playObjectBaseLogic.CreatePlayObjectUI();
                    ui.OnCreate(playObjectBaseLogic);
                    ui.Init();
                    ui.Position(GraphicHelper.GetPositionInBoardLocal(playObjectBaseLogic.CurrentTile.GetX(), playObjectBaseLogic.CurrentTile.GetY()));
                }
            }
            // Every moved or spawned object gets its path and its column's spawn offset, and the
            // animation may hold the shared movement counter.
            for (int i = 0; i < changedPlayobjects.Count; i++)
            {
                bool createdPlayObject = newNormalObjects.Contains(changedPlayobjects[i]);
                var vectors = allDistances[changedPlayobjects[i]];
                int createOffset = 0;
                if (createdInColumn.ContainsKey(changedPlayobjects[i].CurrentTile.GetX())) createOffset = createdInColumn[changedPlayobjects[i].CurrentTile.GetX()];
                //---------------animations with the accurate playabale distance
                changedPlayobjects[i].OnMoveDownFinish(vectors, createOffset, createdPlayObject, counter);
            }
            if (!OnlyLogic)
                RefreshCubesSignes();
        }
        /// <summary>
        /// Lerps the UI from its current spot to its tile. The per-tile duration starts at 4 ×
        /// MoveDownSpeed and shrinks by 8% each frame, so the motion speeds up: at 0.08 it starts
        /// at 0.32 s per tile. Distances under 0.01 skip the loop entirely.
        /// </summary>
        IEnumerator MoveObjectToTile(PlayObjectBaseUI playObject, int delayIndex, CounterByReferance counter)
        {
            counter.counter++;
            float startTime = Time.time;
            float normalize = 0f;
            var fromPos = playObject.transform.localPosition;
            var toPos = GraphicHelper.GetPositionInBoardLocal(playObject.objectLogic.CurrentTile.GetX(), playObject.objectLogic.CurrentTile.GetY());
            float distance = Vector3.Distance(fromPos, toPos);
            float tilesDistance = Vector3.Distance(fromPos, toPos) / Board.instance.GetTileSize();
            float startSpeed = MoveDownSpeed * 4f;
            while (normalize < 1f && distance > 0.01f)
            {
                normalize = (Time.time - startTime) / (startSpeed * tilesDistance);
                startSpeed *= 0.92f;
                normalize = normalize > 1f ? 1f : normalize;
                playObject.transform.localPosition = Vector3.Lerp(fromPos, toPos, normalize);
                yield return null;
            }
            counter.counter--;
        }
        /// <summary>
        /// For each tile holding a colored object, floods its group and passes the non-jail count
        /// to ChangeCubeSign; this runs one flood fill per tile.
        /// </summary>
        public void RefreshCubesSignes()
        {
            List<Tile> allTilesWithObject = Board.instance.GetTilesAllColors(true);
            for (int i = 0; i < allTilesWithObject.Count; i++)
            {
                var tiles = GetConnectedTiles(allTilesWithObject[i]);
                int connectedTiles = tiles.Count;
                for (int j = 0; j < tiles.Count; j++)
                {
                    if (tiles[j].IsJail())
                    {
                        connectedTiles--;
                    }
                }
                allTilesWithObject[i].ChangeCubeSign(connectedTiles);
            }
        }
        /// <summary>
        /// "Hmode" values other than "e", "m" or "h" leave HardnessLevel as it was. The rules must
        /// be parsed after HardnessLevel is set, because handleRulesJson uses it.
        /// </summary>
        public void ReadLevelJson(string leveljson = "null")
        {
            if (leveljson != "null")
                LevelJson = JSON.Parse(leveljson).AsObject;
            //------------------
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
        /// Moves get three per hardness unit, and the target score scales by moves over 50. For
        /// example, moves 40, hardness 1 and score 2000 give 43 moves and target 2000 × 43 / 50 =
        /// 1720. RepeatCount 1 then gives MaxMoves 40, and hill and tree events cut that to 28. The
        /// target uses moves before the repeat and event cuts.
        /// </summary>
        void handleRulesJson(JSONClass json)
        {
            float bestMovePossible = 50f;//the moves the level were created for?
            float moves = int.Parse(json["moves"].Value) + (HardnessLevel * 3);
            int original_target = int.Parse(json["score"].Value);
            float difficultyPrecent = moves / bestMovePossible;//is harder?
            int targetScoreAccordingToDifficulty = (int)(original_target * difficultyPrecent);
            MaxColor = int.Parse(json["colors"].Value);
            // The int cast truncates; MovesUsed is reset so a re-read starts with a full count.
            MaxMoves = (int)moves - (3 * RepeatCount);
            if(Common.GAME_MODE == Common.EGAME_MODE.HILL_EVENT || Common.GAME_MODE == Common.EGAME_MODE.TREE_EVENT)
            {
                MaxMoves = (int)(MaxMoves * 0.7f);
            }
            MovesUsed = 0;
            TargetScore = targetScoreAccordingToDifficulty;
        }
        /// <summary>
        /// Each entry becomes an ObjectiveData with its integer type and count, in JSON order.
        /// </summary>
        public static List<ObjectiveData> GetObjectivesDataFromLevelJson(JSONClass json)
        {
            //--------------objective connection
            var listInfo = new List<ObjectiveData>();
            for (int j = 0; j < json.Count; j++)
            {
                ObjectiveData data = new ObjectiveData();
                data.type = int.Parse(json[j]["type"]);
                data.count = int.Parse(json[j]["count"]);
                listInfo.Add(data);
            }
            return listInfo;
        }
        /// <summary>
        /// Plain numeric casts, so both enums must share the same numbering.
        /// </summary>
        public static PlayObjectBaseLogic.PlayObjectType ConvertMainType(PlayObject.PlayObjectType oldType)
        {
            return (PlayObjectBaseLogic.PlayObjectType)((int)oldType);
        }
        public static PlayObjectBaseLogic.PlayObjectType ConvertMainType(int oldType)
        {
            return (PlayObjectBaseLogic.PlayObjectType)((int)oldType);
        }
        /// <summary>
        /// Values above 5 are clamped to 5, for example 7 becomes 5.
        /// </summary>
        public static PlayObjectBaseLogic.PlayObjectColor ConvertSubType(PlayObject.PlayObjectColor oldType)
        {
            return (PlayObjectBaseLogic.PlayObjectColor)((int)oldType > 5 ? 5 : (int)oldType);
        }
        /// <summary>
        /// A tile exists when either its M or S value is positive; an entry with both 0 is a hole.
        /// S is stored as the front object.
        /// </summary>
        public static List<TileData> ConvertJsonToTileData(JSONClass json)
        {
            var listInfo = new List<TileData>();
            for (int j = 0; j < json.Count; j++)
            {
                var data = new TileData();
                data.X = int.Parse(json[j]["X"]);
                data.Y = int.Parse(json[j]["Y"]);

                var main_type = int.Parse(json[j]["M"]);
                var sub_type = int.Parse(json[j]["S"]);

                data.Exist = main_type > 0 || sub_type > 0;
                data.MainPlayObject = main_type;
                data.FrontPlayObject = sub_type;
                listInfo.Add(data);
            }
            return listInfo;
        }
        /// <summary>
        /// Waits 7 s, then pulses the hint every 3 s. It stops when hints are disabled through
        /// "hntdis" equal to 1, when a newer hint takes the token, when input closes, or when the
        /// first hint tile empties. Each cycle is two 0.3 s pulses up to 1.1× scale and back.
        /// </summary>
        IEnumerator ShowHint(List<Tile> hintTiles)
        {
            int myIndex = ++hintCountIndex;
            if (PlayerPrefs.GetInt("hntdis") == 1)
                yield break;
            yield return new WaitForSeconds(7f);
            while (hintCountIndex == myIndex && CanClick && hintTiles[0].GetMainObject() != null)
            {
                yield return new WaitForSeconds(3f);
                if (PlayerPrefs.GetInt("hntdis") == 1)
                    yield break;
                if (hintCountIndex != myIndex || !CanClick || hintTiles[0].GetMainObject() == null)
                    yield break;
                //-----------------------
                for (int i = 0; i < hintTiles.Count; i++)
                    if (hintTiles[i].GetMainObject() != null)
                        hintTiles[i].GetMainObject().GetUI().OnShowAsHint(true);
                float startTime = Time.time;
                float normalize = 0f;
                // The first tile's scale is used as the base for every hint tile.
                var startScale = hintTiles[0].GetMainObject().GetUI().transform.localScale;
                while (normalize < 1f && (hintCountIndex == myIndex && CanClick))
                {
                    normalize = (Time.time - startTime) / 0.3f;
                    normalize = normalize > 1f ? 1f : normalize;
                    if (normalize < 0.5f)
                    {
                        for (int i = 0; i < hintTiles.Count; i++)
                        {
                            var tran = hintTiles[i].GetMainObject().GetUI().transform;
                            tran.localScale = Vector3.Lerp(startScale, startScale * 1.1f, normalize * 2f);
                        }
                    }
                    else
                    {
                        for (int i = 0; i < hintTiles.Count; i++)
                        {
                            var tran = hintTiles[i].GetMainObject().GetUI().transform;
                            tran.localScale = Vector3.Lerp(startScale * 1.1f, startScale, (normalize - .5f) * 2f);
                        }
                    }
                    yield return null;
                }
                //--------
                startTime = Time.time;
                // The second pulse repeats the first from a fresh start time.
                normalize = 0f;
                while (normalize < 1f && (hintCountIndex == myIndex && CanClick))
                {
                    normalize = (Time.time - startTime) / 0.3f;
                    normalize = normalize > 1f ? 1f : normalize;
                    if (normalize < 0.5f)
                    {
                        for (int i = 0; i < hintTiles.Count; i++)
                        {
                            var tran = hintTiles[i].GetMainObject().GetUI().transform;
                            tran.localScale = Vector3.Lerp(startScale, startScale * 1.1f, normalize * 2f);
                        }
                    }
                    else
                    {
                        for (int i = 0; i < hintTiles.Count; i++)
                        {
                            var tran = hintTiles[i].GetMainObject().GetUI().transform;
                            tran.localScale = Vector3.Lerp(startScale * 1.1f, startScale, (normalize - .5f) * 2f);
                        }
                    }
                    yield return null;
                }
                //-------------
                for (int i = 0; i < hintTiles.Count; i++)
                {
                    // Restores the scale and hint state for tiles still holding an object, even
                    // when a pulse was cut short.
                    if (hintTiles[i].GetMainObject() != null)
                    {
                        var tran = hintTiles[i].GetMainObject().GetUI().transform;
                        tran.localScale = startScale;
                        hintTiles[i].GetMainObject().GetUI().OnShowAsHint(false);
                    }
                }
            }
            yield return null;
        }
        /// <summary>
        /// Collects usable tiles from a fixed 9 by 9 area. With more than MaxColor of them, it
        /// tries up to 50 rounds of random swaps until a playable group exists. On success the UI
        /// animates (or snaps at move 0) and OnMoveFinish runs again; otherwise the level is lost.
        /// </summary>
        void Shuffle()
        {
            List<Tile> allUsabelTiles = new List<Tile>();
            for (int x = 0; x < 9; x++)
            {
                for (int y = 0; y < 9; y++)
                {
                    var tile = Board.instance.BoardTiles[x][y];
                    if (tile.CanUseForShuffle())
                        allUsabelTiles.Add(tile);
                }
            }
            if (allUsabelTiles.Count > MaxColor)
            {
                int attempts = 50;
                do
                {
                    attempts--;
                    if (attempts < 0)
                        break;
                    // Each round swaps every tile's object with that of a random usable tile
                    // through SetTile, so the set of objects is kept and only their places change.
                    for (int i = allUsabelTiles.Count - 1; i >= 0; i--)
                    {
                        Tile randomTile = allUsabelTiles[RandomManager.GetRandom(0, allUsabelTiles.Count)];
                        var playObj1 = allUsabelTiles[i].GetMainObject();
                        var playObj2 = randomTile.GetMainObject();
                        playObj2.SetTile(allUsabelTiles[i]);
                        playObj1.SetTile(randomTile);
                    }
                } while (GetHint() == null);
                //############################
                if (GetHint() != null)
                {
                    // After the loop, whether rounds ran out is checked again through GetHint.
                    var counter = new CounterByReferance();
                    // During play, players see the objects glide to their new tiles; at move 0
                    // they jump into place instead. Bots past move 0 get no UI update.
                    if (!BotActive && MovesUsed != 0)
                    {
                        counter.counter++;
                        TasksManager.CreateTask(true).AddAction(() =>
                        {
                            for (int i = allUsabelTiles.Count - 1; i >= 0; i--)
                            {
                                var ui = allUsabelTiles[i].GetMainObject().GetUI();
                                ui.MoveDownIndexCounter++;
                                StartCoroutine(MoveObjectToTile(ui, 0, counter));
                            }
                            counter.counter--;
                            RefreshCubesSignes();
                        });
                    }
                    else if (!OnlyLogic && MovesUsed == 0)
                    {
                        counter.counter++;
                        TasksManager.CreateTask(true).AddAction(() =>
                        {
                            for (int i = allUsabelTiles.Count - 1; i >= 0; i--)
                            {
                                var ui = allUsabelTiles[i].GetMainObject().GetUI();
                                ui.MoveDownIndexCounter++;
                                ui.transform.localPosition = GraphicHelper.GetPositionInBoardLocal(ui.objectLogic.CurrentTile.GetX(), ui.objectLogic.CurrentTile.GetY());
                            }
                            counter.counter--;
                        });
                    }
                    // OnMoveFinish runs again once the move animations release the counter, and
                    // that call opens input.
                    TasksManager.CreateTask(true, counter).AddAction(() =>
                    {
                        OnMoveFinish();
                    });
                }
                else
                {
                    // Reached when 50 rounds found no playable arrangement.
                    OnGameLose();
                }
            }
            else
            {
                // Too few usable tiles to shuffle ends the level as a loss.
                OnGameLose();
            }
        }
        /// <summary>
        /// Picks one entry of GetAllHints with a new System.Random, so this pick does not draw from
        /// RandomManager; null means nothing is playable.
        /// </summary>
        List<Tile> GetHint()
        {
            var allConnections = GetAllHints();
            List<Tile> result = null;
            if (allConnections.Count > 0)
            {
                result = allConnections[new System.Random().Next(0, allConnections.Count)];
            }
            return result;
        }
        /// <summary>
        /// Every tappable boost is a hint on its own. Each other group with at least two non-jail
        /// tiles is added once, from the fixed 9 by 9 area.
        /// </summary>
        public List<List<Tile>> GetAllHints()
        {
            List<Tile> allTilesShown = new List<Tile>();
            List<List<Tile>> result = new List<List<Tile>>();

            List<Tile> bombTiles = Board.instance.GetTilesAllBoosts();
            for (int i = 0; i < bombTiles.Count; i++)
            {
                if (bombTiles[i].GetTouchableObject(true) != null)
                    result.Add(new List<Tile>() { bombTiles[i] });
            }
            for (int x = 0; x < 9; x++)
            {
                for (int y = 0; y < 9; y++)
                {
                    var tile = Board.instance.BoardTiles[x][y];
                    if (!tile.IsExist())
                        continue;
                    var hintTiles = GetConnectedTiles(tile);
                    int connectedTiles = 0;
                    for (int i = 0; i < hintTiles.Count; i++)
                    {
                        if (!hintTiles[i].IsJail())
                            connectedTiles++;
                    }
                    if (hintTiles == null || hintTiles.Count == 0 || hintTiles[0].GetTouchableObject(true) == null)
                        continue;
                    if (connectedTiles < 2)
                        continue;
                    if (!hintTiles[0].GetTouchableObject(true).GetIsBoost())
                    {
                        if (hintTiles.Count == 1) continue;
                    }
                    // hintTiles[0] is the scanned tile itself, so any tile already inside an
                    // earlier group is skipped and each group appears once.
                    if (allTilesShown.Contains(hintTiles[0])) continue;
                    for (int i = 0; i < hintTiles.Count; i++)
                    {
                        allTilesShown.Add(hintTiles[i]);
                    }
                    result.Add(hintTiles);
                }
            }
            return result;
        }
        int GetMovesLeft()
        {
            return MaxMoves - MovesUsed;
        }
        /// <summary>
        /// Deferred into a task, so the text reflects MovesUsed when the task runs. It turns red at
        /// 5 moves or fewer.
        /// </summary>
        public void UpdateMovesUI()
        {
            if (OnlyLogic) return;
            TasksManager.CreateTask(true).AddAction(() =>
            {
                MovesText.text = GetMovesLeft().ToString();
                MovesText.color = GetMovesLeft() <= 5 ? Color.red : MovesTextColorStart;
            });
        }
        /// <summary>
        /// After the first win every award is doubled.
        /// </summary>
        public void OnScoreMade(Vector3 worldPosition, int scoreAmount, bool ignoreEffect)
        {
            if (BeforeBoostsCall)
                scoreAmount *= 2;
            if (!ignoreEffect && !OnlyLogic)
                CreateAddScoreText(worldPosition, scoreAmount);
            var prev = ScoreMade;
            ScoreMade += scoreAmount;
            if (!OnlyLogic)
            {
                //--------update score ui
                TopBar.SetScoreBarFill(ScoreMade / ((float)TargetScore * 1.5f));
                //---------animate star progress
                int[] starTargetScores = GetStarsScore();
                // The bar is full at 1.5 × TargetScore; target 1000 with score 600 fills it to
                // 0.4. Star i animates when this award crosses its threshold: with thresholds 300,
                // 700 and 1200, going from 250 to 750 animates stars 0 and 1.
                for (int i = 0; i < StarsUI.Length; i++)
                {
                    if (starTargetScores[i] >= prev && ScoreMade > starTargetScores[i])
                    {
                        StartCoroutine(AnimateStars(StarsUI[i]));
                    }
                }
            }
        }
        /// <summary>
        /// Counts thresholds at or below the score; with thresholds 300, 700 and 1200, a score of
        /// 750 gives 2.
        /// </summary>
        public int GetStarsCount()
        {
            int stars = 0;
            int[] starTargetScores = GetStarsScore();
            for (int i = 0; i < starTargetScores.Length; i++)
            {
                if (starTargetScores[i] <= ScoreMade)
                    stars++;
            }
            return stars;
        }
        /// <summary>
        /// Doubles the scale over the first 0.4 s and returns over the next 0.4 s. Vector3.Lerp
        /// clamps t, so an overshooting last frame still ends at the start scale.
        /// </summary>
        IEnumerator AnimateStars(Transform tran)
        {
            Vector3 startScale = tran.localScale;
            Vector3 targetScale = startScale * 2f;
            float startTime = Time.time;
            float normalizeTime = 0f;
            while (normalizeTime < 1f)
            {
                normalizeTime = (Time.time - startTime) / 0.8f;
                if (normalizeTime < 0.5f)
                {
                    tran.localScale = Vector3.Lerp(startScale, targetScale, normalizeTime * 2f);
                }
                else
                {
                    tran.localScale = Vector3.Lerp(targetScale, startScale, (normalizeTime - 0.5f) * 2f);
                }
                yield return null;
            }
        }
        /// <summary>
        /// 30%, 70% and 120% of TargetScore, truncated; a target of 1720 gives 516, 1204 and 2064.
        /// </summary>
        public int[] GetStarsScore()
        {
            return new int[]{
                (int)(TargetScore*0.3f),
                (int)(TargetScore*0.7f),
                (int)(TargetScore*1.2f)
                };
        }
        /// <summary>
        /// Places a pooled text one unit forward at sorting order 100 and shows "+amount".
        /// </summary>
        public void CreateAddScoreText(Vector3 position, int amount)
        {
            float scale = 0.1f;
            GameObject text = ReferanceHandler.Get(ReferanceHandler.instance.ScoreText);
            text.SetActive(true);
            text.transform.position = position = position + Vector3.forward;
            text.transform.localScale = Vector3.one * scale;
            var comp = text.GetComponent<TextMesh>();
            comp.GetComponent<Renderer>().sortingOrder = 100;
            // The index advances before use and wraps to 0 at the array length; with three colors
            // the order is 1, 2, 0, 1 and so on.
            mLastColorIndex++;
            mLastColorIndex = mLastColorIndex == ReferanceHandler.instance.TextColor.Length ? 0 : mLastColorIndex;
            comp.color = ReferanceHandler.instance.TextColor[mLastColorIndex];
            comp.text = "+" + amount;
            StartCoroutine(CreateAddScoreTextC(comp));
        }
        /// <summary>
        /// Grows to 2× scale over 0.8 s, fades alpha to 0 in the second half, then deactivates the
        /// text.
        /// </summary>
        IEnumerator CreateAddScoreTextC(TextMesh text)
        {
            Vector3 startScale = text.transform.localScale;
            Vector3 targetScale = startScale * 2f;
            float startTime = Time.time;
            float normalizeTime = 0f;
            var startColor = text.color;
            var endColor = startColor;
            endColor.a = 0f;

            while (normalizeTime < 1f)
            {
                normalizeTime = (Time.time - startTime) / 0.8f;
                text.transform.localScale = Vector3.Lerp(startScale, targetScale, normalizeTime);
                if (normalizeTime > 0.5f)
                {
                    text.color = Color.Lerp(startColor, endColor, (normalizeTime - 0.5f) * 2f);
                }
                yield return null;
            }
            text.gameObject.SetActive(false);
        }
        /// <summary>
        /// Returns false for bots. Otherwise at least 2–4 moves must pass since the last ease,
        /// drawn anew each call from Random.Range(2, 5), which excludes 5. Passing that check
        /// records the current move even when the final condition is false.
        /// </summary>
        bool CanEase(ref int lastEaseMove)
        {
            if (instance.BotActive)
                return false;
            if (cachedMaxLevel == -2)
                cachedMaxLevel = PlayerPrefs.GetInt("mlc" + Common.GetCurrentGameModePrefix());
            // True only when this level is the first one not yet won in this mode.
            bool playNextLevelAndAfter = LevelNumber == cachedMaxLevel + 1;

            //---------
            if (cachedlastLoseLevel == -2)
                cachedlastLoseLevel = PlayerPrefs.GetInt("looslvl" + Common.GetCurrentGameModePrefix());
            if (cachedlastLoseCount == -2)
                cachedlastLoseCount = PlayerPrefs.GetInt("looscou" + Common.GetCurrentGameModePrefix());
            // True when the stored loss streak belongs to this level and has reached 4.
            bool cond3LooseLevelCount = LevelNumber == cachedlastLoseLevel && cachedlastLoseCount >= 4;

            //---------------
            if (MovesUsed - lastEaseMove < UnityEngine.Random.Range(2, 5))
                return false;
            lastEaseMove = MovesUsed;
            // Passes for a long-lost next level, for levels flagged in JSON, or on levels 5–15
            // from move 3 onward. For example, level 8 at move 5 with last ease -1 passes.
            return ((playNextLevelAndAfter && cond3LooseLevelCount) || EnableEaseAtLevel) ||
                LevelNumber <= 15 && LevelNumber >= 5 && MovesUsed >= 3;
        }
        PlayObjectBaseLogic.PlayObjectType GetMissleEaseMechanisim(Tile tileClicked)
        {
            PlayObjectBaseLogic.FakeHitCount++;//go slower..
            PlayObjectBaseLogic.PlayObjectType type = PlayObjectBaseLogic.PlayObjectType.NON;
            // Without ease the orientation is a plain GetRandom(0, 2) draw.
            if (!CanEase(ref lastEaseMoveMissleCreation))
                return RandomManager.GetRandom(0, 2) == 1 ? PlayObjectBaseLogic.PlayObjectType.MISSLE_HORIZONTAL : PlayObjectBaseLogic.PlayObjectType.MISSLE_VERTICAL;
            // Sums objective progress along the clicked tile's row (same Y) and column (same X),
            // and notes whether any TOY sits in the column.
            var horizontalRow = Board.instance.GetRowY(tileClicked.GetY());
            int horizontalCompletion = 0;
            var verticalRow = Board.instance.GetRowX(tileClicked.GetX());
            int verticalCompletion = 0;
            bool toyInCol = false;
            for (int i = 0; i < horizontalRow.Count; i++)
            {
                Tile curTile = horizontalRow[i];
                horizontalCompletion += curTile.GetIsProgressObjectiveCompletion();
            }
            for (int i = 0; i < verticalRow.Count; i++)
            {
                Tile curTile = verticalRow[i];
                verticalCompletion += curTile.GetIsProgressObjectiveCompletion();
                if (!toyInCol)
                {
                    for (int j = 0; j < curTile.ObjectsInTile.Count; j++)
                    {
                        if (curTile.ObjectsInTile[j].MainType == PlayObjectBaseLogic.PlayObjectType.TOY)
                        {
                            toyInCol = true;
                            break;
                        }
                    }
                }
            }
            if (toyInCol && type == PlayObjectBaseLogic.PlayObjectType.NON)
                type = RandomManager.GetRandom(0, 4) == 1 ? PlayObjectBaseLogic.PlayObjectType.MISSLE_HORIZONTAL : PlayObjectBaseLogic.PlayObjectType.MISSLE_VERTICAL;
            //--------------
            if (horizontalCompletion == verticalCompletion && type == PlayObjectBaseLogic.PlayObjectType.NON)
                type = RandomManager.GetRandom(0, 2) == 1 ? PlayObjectBaseLogic.PlayObjectType.MISSLE_HORIZONTAL : PlayObjectBaseLogic.PlayObjectType.MISSLE_VERTICAL;
            // Rules run in order, and the first match wins. A toy in the column favours vertical,
            // since horizontal comes only when GetRandom(0, 4) returns 1. Equal sums split on a
            // GetRandom(0, 2) draw. Progress only in the row, or only in the column, favours that
            // line with the same 1-in-GetRandom(0, 4) exception. Otherwise the larger side wins
            // unless GetRandom(0, 3) returns 1.
            if (horizontalCompletion > verticalCompletion && verticalCompletion == 0 && type == PlayObjectBaseLogic.PlayObjectType.NON)
                type = RandomManager.GetRandom(0, 4) != 1 ? PlayObjectBaseLogic.PlayObjectType.MISSLE_HORIZONTAL : PlayObjectBaseLogic.PlayObjectType.MISSLE_VERTICAL;
            if (verticalCompletion > horizontalCompletion && horizontalCompletion == 0 && type == PlayObjectBaseLogic.PlayObjectType.NON)
                type = RandomManager.GetRandom(0, 4) == 1 ? PlayObjectBaseLogic.PlayObjectType.MISSLE_HORIZONTAL : PlayObjectBaseLogic.PlayObjectType.MISSLE_VERTICAL;
            if (horizontalCompletion > verticalCompletion && type == PlayObjectBaseLogic.PlayObjectType.NON)
                type = RandomManager.GetRandom(0, 3) != 1 ? PlayObjectBaseLogic.PlayObjectType.MISSLE_HORIZONTAL : PlayObjectBaseLogic.PlayObjectType.MISSLE_VERTICAL;
            if (verticalCompletion > horizontalCompletion && type == PlayObjectBaseLogic.PlayObjectType.NON)
                type = RandomManager.GetRandom(0, 3) == 1 ? PlayObjectBaseLogic.PlayObjectType.MISSLE_HORIZONTAL : PlayObjectBaseLogic.PlayObjectType.MISSLE_VERTICAL;
            return type;
        }
        /// <summary>
        /// Tries to recolor newly fallen normal cubes so they complete a group of five or more,
        /// which becomes a boost next tap.
        /// </summary>
        private void ManipulatefallingObjects(List<PlayObjectBaseLogic> newNormalCubesList)
        {
            bool fellBackToRegularMechanism = Board.instance.ManipulateFallingTiles(newNormalCubesList);
            // The board's own rule runs first. If it reports falling back to the regular
            // mechanism, or more than 4 cubes fell, the method returns before CanEase is asked, so
            // the ease spacing is not consumed.
            if (fellBackToRegularMechanism || newNormalCubesList.Count > 4 || !CanEase(ref lastEaseMoveManipulateObjects))
                return;
            Dictionary<PlayObjectBaseLogic, PlayObjectBaseLogic.PlayObjectColor> originalColors = new Dictionary<PlayObjectBaseLogic, PlayObjectBaseLogic.PlayObjectColor>();
            var passingColors = new List<PlayObjectBaseLogic.PlayObjectColor>();
            var toyColors = new List<PlayObjectBaseLogic.PlayObjectColor>();
            var nonCompletedObjects = new List<PlayObjectBaseLogic.PlayObjectColor>();
            // Colors of unfinished normal-cube objectives, used to steer the final choice.
            for (int i = 0; i < LevelObjectives.instance.AnalizedObjectives.Count; i++)
            {
                var obj = LevelObjectives.instance.AnalizedObjectives[i];
                if (!obj.IsCompleted() && obj.MainType == PlayObjectBaseLogic.PlayObjectType.NORMAL_CUBE)
                    nonCompletedObjects.Add(obj.SubType);
            }
            for (int i = 0; i < newNormalCubesList.Count; i++)
                originalColors.Add(newNormalCubesList[i], newNormalCubesList[i].SubType);
            // All new cubes take the same color at once so they can join each other. A color is
            // recorded once per new cube whose group reaches five non-jail tiles, so colors that
            // work from several cubes are more likely to be picked.
            for (int j = 1; j <= MaxColor; j++)
            {
                PlayObjectBaseLogic.PlayObjectColor color = (PlayObjectBaseLogic.PlayObjectColor)j;
                for (int i = 0; i < newNormalCubesList.Count; i++)
                {
                    newNormalCubesList[i].SubType = color;
                }
                for (int i = 0; i < newNormalCubesList.Count; i++)
                {
                    var connectedTiles = GetConnectedTiles(newNormalCubesList[i].CurrentTile);
                    List<Tile> nonJailTiles = new List<Tile>();
                    for (int k = 0; k < connectedTiles.Count; k++)
                    {
                        if (!connectedTiles[k].IsJail())
                            nonJailTiles.Add(connectedTiles[k]);
                    }
                    if (nonJailTiles.Count >= 5)
                    {
                        bool founded = false;
                        // Groups of exactly 5 or 6 are also checked for a TOY in any row one of
                        // their tiles lies on; such colors go to toyColors.
                        bool useToy = nonJailTiles.Count == 5 || nonJailTiles.Count == 6;
                        if (useToy)
                            for (int k = 0; k < nonJailTiles.Count && !founded; k++)
                            {
                                var tilesInCol = Board.instance.GetRowY(nonJailTiles[k].GetY());
                                for (int o = 0; o < tilesInCol.Count && !founded; o++)
                                {
                                    for (int l = 0; l < tilesInCol[o].ObjectsInTile.Count && !founded; l++)
                                    {
                                        if (tilesInCol[o].ObjectsInTile[l].MainType == PlayObjectBaseLogic.PlayObjectType.TOY)
                                        {
                                            toyColors.Add(color);
                                            founded = true;
                                        }
                                    }
                                }
                            }
                        //---------
                        passingColors.Add(color);
                    }
                }
            }
            // Toy colors are preferred. With chance from Random.Range(0, 3) != 1, the pick is
            // narrowed to colors matching unfinished objectives when any match, and every new cube
            // gets the chosen color.
            if (toyColors.Count > 0)
            {
                int chosenFinalColor = UnityEngine.Random.Range(0, toyColors.Count);
                bool useBoost = UnityEngine.Random.Range(0, 3) != 1;
                if (useBoost) // do common wisom, look for uncompleted objective color and use it.
                {
                    var indexesThatFit = new List<int>();
                    for (int i = 0; i < toyColors.Count; i++)
                    {
                        for (int j = 0; j < nonCompletedObjects.Count; j++)
                        {
                            if (toyColors[i] == nonCompletedObjects[j])
                            {
                                indexesThatFit.Add(i);
                            }
                        }
                    }
                    if (indexesThatFit.Count > 0)
                    {
                        chosenFinalColor = indexesThatFit[UnityEngine.Random.Range(0, indexesThatFit.Count)];
                    }
                }
                for (int i = 0; i < newNormalCubesList.Count; i++)
                {
                    newNormalCubesList[i].SubType = toyColors[chosenFinalColor];
                }
            }
            else if (passingColors.Count > 0)
            {
                // Same choice over all passing colors when no toy color exists.
                int chosenFinalColor = UnityEngine.Random.Range(0, passingColors.Count);
                bool useBoost = UnityEngine.Random.Range(0, 3) != 1;
                if (useBoost) // do common wisom, look for uncompleted objective color and use it.
                {
                    var indexesThatFit = new List<int>();
                    for (int i = 0; i < passingColors.Count; i++)
                    {
                        for (int j = 0; j < nonCompletedObjects.Count; j++)
                        {
                            if (passingColors[i] == nonCompletedObjects[j])
                            {
                                indexesThatFit.Add(i);
                            }
                        }
                    }
                    if (indexesThatFit.Count > 0)
                    {
                        chosenFinalColor = indexesThatFit[RandomManager.GetRandom(0, indexesThatFit.Count)];
                    }
                }
                for (int i = 0; i < newNormalCubesList.Count; i++)
                {
                    newNormalCubesList[i].SubType = passingColors[chosenFinalColor];
                }
            }
            else
            {
                // No color made a large enough group, so the original colors are restored.
                foreach (var item in originalColors.Keys)
                {
                    item.SubType = originalColors[item];
                }
            }

        }
        /// <summary>
        /// Runs after every settled pass and does nothing for bots or when tutorials are off.
        /// </summary>
        private void OnMoveFinishTutorial()
        {
            if (BotActive || !Common.CanShowTutorial()) return;
            level1tutorial.SetActive(LevelNumber == 1 && MovesUsed == 0);
            //--------------
            if (LevelNumber == 1 && MovesUsed == 0)
            {
                // On level 1 at move 0 the tutorial sits on tile (4,0).
                level1tutorial.transform.position = Board.GetTile(4, 0).GetPosition();
            }
            if (LevelNumber == 2 && MovesUsed == 0)
            {

            }
            if (LevelNumber == 3 && MovesUsed == 0)
            {

            }
            if (LevelNumber == 4 && MovesUsed == 0)
            {

            }

            // On levels 1–4 at move 0 the finger points at the board parent.
            if (LevelNumber == 1 || LevelNumber == 2 || LevelNumber == 3 || LevelNumber == 4)
            {
                if (MovesUsed == 0)
                {
                    tutorialFinger.SetActive(true);
                    tutorialFinger.transform.position = Board.instance.BoardParent.transform.position;
                }
            }
            //--------------
            if (LevelNumber == 2 && MovesUsed == 1)
            {
                // On level 2 after the first move, the finger points at the last missile found, or
                // at the world origin when there is none; levels 3 and 4 do the same for bombs and
                // color destroyers.
                tutorialFinger.SetActive(true);
                Vector3 boostPos = Vector3.zero;
                var list = Board.instance.GetTilesAllBoosts();
                foreach (var item in list)
                {
                    if (item.GetMainObject().MainType == PlayObjectBaseLogic.PlayObjectType.MISSLE_HORIZONTAL ||
                        item.GetMainObject().MainType == PlayObjectBaseLogic.PlayObjectType.MISSLE_VERTICAL)
                        boostPos = item.GetPosition();
                }
                tutorialFinger.transform.position = boostPos;
            }
            //--------------
            if (LevelNumber == 3 && MovesUsed == 1)
            {
                tutorialFinger.SetActive(true);
                Vector3 boostPos = Vector3.zero;
                var list = Board.instance.GetTilesAllBoosts();
                foreach (var item in list)
                {
                    if (item.GetMainObject().MainType == PlayObjectBaseLogic.PlayObjectType.BOMB)
                        boostPos = item.GetPosition();
                }
                tutorialFinger.transform.position = boostPos;
            }
            //--------------
            if (LevelNumber == 4 && MovesUsed == 1)
            {
                tutorialFinger.SetActive(true);
                Vector3 boostPos = Vector3.zero;
                var list = Board.instance.GetTilesAllBoosts();
                foreach (var item in list)
                {
                    if (item.GetMainObject().MainType == PlayObjectBaseLogic.PlayObjectType.COLOR_DESTROY)
                        boostPos = item.GetPosition();
                }
                tutorialFinger.transform.position = boostPos;
            }
        }
        /// <summary>
        /// Hides the finger at the start of each player move.
        /// </summary>
        private void OnMoveStartTutorial()
        {
            if (BotActive) return;
            tutorialFinger.SetActive(false);
        }
        /// <summary>
        /// Stops every glow and forgets it at once, then after 1 s deactivates only those objects
        /// that NearBoostEffects has not meanwhile reassigned to a boost.
        /// </summary>
        IEnumerator DisableNearBoostEffects()
        {
            List<PlayObjectBaseLogic> removeList = new List<PlayObjectBaseLogic>();
            List<GameObject> removeListObjects = new List<GameObject>();
            foreach (var item in nearBoostsEffect.Keys)
            {
                nearBoostsEffect[item].GetComponent<ParticleSystem>().Stop(true);
                removeList.Add(item);
            }
            for (int i = 0; i < removeList.Count; i++)
            {
                removeListObjects.Add(nearBoostsEffect[removeList[i]]);

                nearBoostsEffect.Remove(removeList[i]);
            }
            yield return new WaitForSeconds(1f);
            for (int i = 0; i < removeListObjects.Count; i++)
            {
                if (!nearBoostsEffect.ContainsValue(removeListObjects[i]))
                    removeListObjects[i].SetActive(false);
            }
        }
        /// <summary>
        /// Every non-jail boost with a non-jail boost neighbour gets one pooled glow, and both
        /// boosts of a pair are covered. Existing glows are repositioned on every call.
        /// </summary>
        private void NearBoostEffects()
        {
            for (int x = 0; x < Board.instance.BoardTiles.Count; x++)
            {
                for (int y = 0; y < Board.instance.BoardTiles[x].Count; y++)
                {
                    var curTile = Board.instance.BoardTiles[x][y];
                    if (curTile.IsJail()) continue;
                    var current = curTile.GetMainObject();
                    if (current != null && current.GetIsBoost())
                    {
                        for (int j = 0; j < curTile.Neighbors.Count; j++)
                        {
                            if (curTile.Neighbors[j].IsJail()) continue;
                            var cur2 = curTile.Neighbors[j].GetMainObject();
                            if (cur2 != null && cur2.GetIsBoost())
                            {
                                if (!nearBoostsEffect.ContainsKey(current))
                                {
                                    nearBoostsEffect.Add(current, ReferanceHandler.Get(ReferanceHandler.instance.BoostsNearEffect));
                                    nearBoostsEffect[current].SetActive(true);
                                }

                                nearBoostsEffect[current].transform.position = current.CurrentTile.transform.position;

                                if (!nearBoostsEffect.ContainsKey(cur2))
                                {
                                    nearBoostsEffect.Add(cur2, ReferanceHandler.Get(ReferanceHandler.instance.BoostsNearEffect));
                                    nearBoostsEffect[cur2].SetActive(true);
                                }

                                nearBoostsEffect[cur2].transform.position = cur2.CurrentTile.transform.position;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Called after each win check until it reaches OnGameWin. Boosts on the board fire one at
        /// random as an uncharged pass, which ends back here through OnMoveFinish. With moves left
        /// and no boosts, random colored cubes become missiles, one per remaining move, and then
        /// one is fired. With neither, the level is won.
        /// </summary>
        void GameEndBoosts()
        {
            List<Tile> allBoosts = Board.instance.GetTilesAllBoosts();
            if (allBoosts.Count > 0)
            {
                StartLogic(new List<Tile>() { allBoosts[RandomManager.GetRandom(0, allBoosts.Count)] }, true);
            }
            else if (MovesUsed < MaxMoves)
            {
                var boostACounter = new CounterByReferance();
                boostACounter.counter++;
                TasksManager.CreateTask().AddAction(() =>
                {
                    // Pause before the missiles, MoveDownSpeed × 10, which is 0.8 s at the
                    // default.
                    TasksManager.CreateTimedTask(false, MoveDownSpeed * 10f).AddAction(() =>
                    {
                        boostACounter.counter--;
                    });
                });

                // Captured before the loop, because MovesUsed rises while the effects play.
                int currentMoves = MaxMoves - MovesUsed;
                var allColors = Board.instance.GetTilesAllColors(true);
                var allChanged = new List<Tile>();
                Tile MissleTile = null;
                var boostBCounter = new CounterByReferance();
                boostBCounter.counter++;
                TasksManager.CreateTask(false, boostACounter).AddAction(() =>
                {
                    for (int i = 0; i < currentMoves; i++)
                    {
                        // Each tile is removed after being picked, so no cube is converted twice;
                        // fewer cubes than moves just ends the loop early.
                        if (allColors.Count == 0) break;
                        int randomIndex = RandomManager.GetRandom(0, allColors.Count);
                        Tile randomTile = allColors[randomIndex];
                        allColors.RemoveAt(randomIndex);
                        var color = randomTile.GetMainObject();
                        var iCounter = new CounterByReferance();
                        iCounter.counter++;
                        // Staggers the conversions: the i-th runs at (i + 1) × 0.15 s, so 5 moves
                        // run from 0.15 to 0.75 s.
                        TasksManager.CreateTimedTask(false, (i + 1) * 0.15f).AddAction(() =>
                        {
                            iCounter.counter--;
                        });
                        var effectCounter = new CounterByReferance();
                        // For players a trail flies from the moves text to the cube, and the move
                        // is counted as it launches; bots skip the effect and count the move in
                        // the creation step.
                        if (!BotActive && color != null)
                        {
                            effectCounter.counter++;
                            TasksManager.CreateTask(false, iCounter).AddAction(() =>
                            {
                                Audio.instance.playSound("BlockBlast2-EndGameProjectile", 0.05f);
                                var ceff = ReferanceHandler.Get(ReferanceHandler.instance.EndGameBoostCreationEffect);
                                ceff.transform.position = MovesText.transform.position;
                                ceff.SetActive(true);
                                var aeffi = ReferanceHandler.Get(ReferanceHandler.instance.EndGameBoostTrailEffect);
                                aeffi.transform.position = MovesText.transform.position;
                                var buuu = aeffi.GetComponent<CurveLerp>();
                                buuu.bendMultiplyP = 0.5f;
                                buuu.bendMultiplyN = -1f;
                                buuu.duration = 0.9f;
                                buuu.Show(randomTile.GetPosition(), false, () =>
                                {
                                    effectCounter.counter--;
                                });
                                aeffi.SetActive(true);
                                var behav = aeffi.GetComponent<TrailRenderer>();
                                behav.Clear();
                                MovesUsed++;
                                UpdateMovesUI();
                            });
                        }
                        // Raised once per cube, so the firing stage starts only after every
                        // creation effect has released it.
                        boostBCounter.counter++;
                        TasksManager.CreateTask(false, effectCounter).AddAction(() =>
                        {
                            if (color != null)
                            {
                                color.DestroySelfDisableEffect(true, false);//original exp to create missles
                                //----------
                                PlayObjectBaseLogic.PlayObjectType pt = RandomManager.GetRandom(0, 2) == 1 ? PlayObjectBaseLogic.PlayObjectType.MISSLE_VERTICAL : PlayObjectBaseLogic.PlayObjectType.MISSLE_HORIZONTAL;
                                color = Board.instance.CommonCreateNewPlayObject(randomTile, pt, PlayObjectBaseLogic.PlayObjectColor.NON, false, true);
                                color.OnShowCreationEffect(boostBCounter);
                                if (BotActive)
                                {
                                    MovesUsed++;
                                    UpdateMovesUI();
                                }
                                allChanged.Add(randomTile);
                                MissleTile = randomTile;
                            }
                            boostBCounter.counter--;
                        });
                    }
                    boostBCounter.counter--;
                });
                // Fires the last missile created, or an empty list if none was created.
                TasksManager.CreateTask(false, boostBCounter).AddAction(() =>
                {
                    if (MissleTile != null)
                        allChanged = new List<Tile>() { MissleTile };
                    StartLogic(allChanged, true);
                });
            }
            else
            {
                // Restores normal speed in case skipping sped the game up.
                TapToSkipEndGameBoostButton.SetActive(false);
                Time.timeScale = 1f;
                OnGameWin();
            }
        }
        /// <summary>
        /// Keeps FreeTiles a list without duplicates for StartMovment.
        /// </summary>
        public void OnTileFree(Tile tile, bool free)
        {
            if (free)
            {
                if (!FreeTiles.Contains(tile))
                    FreeTiles.Add(tile);
            }
            else
            {
                if (FreeTiles.Contains(tile))
                    FreeTiles.Remove(tile);
            }
        }

        /// <summary>
        /// Appends the items of listb that lista lacks, skipping repeats within listb, and returns
        /// the same lista: [A, B] with [B, C, C] gives [A, B, C].
        /// </summary>
        public static List<Tile> CombineTiles(List<Tile> lista, List<Tile> listb)
        {
            List<Tile> listc = new List<Tile>();
            for (int i = 0; i < listb.Count; i++)
            {
                if (!lista.Contains(listb[i]) && !listc.Contains(listb[i]))
                {
                    listc.Add(listb[i]);
                }
            }
            for (int i = 0; i < listc.Count; i++)
            {
                lista.Add(listc[i]);
            }
            return lista;
        }

        /// <summary>
        /// Loads the level builder scene by its name.
        /// </summary>
        public void BackToEditor()
        {
            SceneManager.LoadScene("BloackBlastLevelBuilder");
        }
        /// <summary>
        /// Holds the counter for the whole effect. The clone starts half a tile above the tile,
        /// rises 1.5 tiles in 0.15 s, settles back half a tile in 0.05 s, waits 0.3 s and is
        /// destroyed. With tile size 1: y + 0.5, then y + 2, then y + 1.5.
        /// </summary>
        public IEnumerator RaiseEffect(GameObject prefab, Vector3 tilePosition, CounterByReferance counter)
        {
            counter.counter++;
            var clone = Instantiate(prefab);
            // Copies the prefab's world scale, since the clone is created without a parent.
            clone.transform.localScale = prefab.transform.lossyScale;
            clone.SetActive(true);

            var startPosition = tilePosition + new Vector3(0f, Board.instance.GetWorldTileSize() * 0.5f, 0f);
            var midPosition = startPosition + new Vector3(0f, Board.instance.GetWorldTileSize() * 1.5f, 0f);
            var endPosition = startPosition + new Vector3(0f, Board.instance.GetWorldTileSize() * 1f, 0f);
            float durationA = 0.15f;
            float durationB = 0.05f;
            float startTime = Time.time;
            float normalize = 0f;
            //----------------
            while (normalize < 1f)
            {
                normalize = (Time.time - startTime) / durationA;
                normalize = normalize > 1 ? 1 : normalize;
                clone.transform.position = Vector3.Lerp(startPosition, midPosition, normalize);
                yield return null;
            }
            //---------------
            startTime = Time.time;
            normalize = 0f;
            while (normalize < 1f)
            {
                normalize = (Time.time - startTime) / durationB;
                normalize = normalize > 1 ? 1 : normalize;
                clone.transform.position = Vector3.Lerp(midPosition, endPosition, normalize);
                yield return null;
            }
            //----------------
            yield return new WaitForSeconds(0.3f);
            Destroy(clone);
            counter.counter--;
        }
        /// <summary>
        /// Returns 3..111 in a cycle: the first call gives 3, and 111 is followed by 3.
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

        /// <summary>
        /// Hides the button and runs the game at 5× speed; GameEndBoosts and Awake set it back to
        /// 1.
        /// </summary>
        public void TapToSkipEndGameBoostOnClick()
        {
            TapToSkipEndGameBoostButton.SetActive(false);
            Time.timeScale = 5f;
        }

        void Update()
        {
          
        }

        public void OnClickPause()
        {
            PauseGamePanel.instance.OnClickMenu();
        }
    }
}
