/*
 * Holds shared data types and two scene singletons for a match-three board. GameState copies the
 * board's play objects, score, moves, random counters and objective progress into keyed in-memory
 * snapshots, and can rebuild the board from them. LevelObjectives turns level objective data into
 * merged ObjectiveCalculater entries and lays out their UI slots. It also counts created and
 * destroyed play objects against those entries and picks which objective object to spawn.
 * GraphicHelper turns tile indexes and sprite sizes into board positions and scales, and
 * HitTreeData builds a recursive tree of chained tile hits with summed delays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MatchThreeTwo
{
    /// <summary>
    /// Helper class
    /// </summary>
    public class CounterByReferance
    {
        public int counter;

        /// <summary>
        /// Treats both zero and negative counts as finished, so counting down past zero still
        /// reports done.
        /// </summary>
        public bool IsFinish()
        {
            return counter <= 0;
        }
    }

    [System.Serializable]
    public class ObjectiveData
    {
        public int type;
        public int count;
    }

    /// <summary>
    /// Pairs an owner reference with a priority callback and an action that takes the destroyed
    /// play object.
    /// </summary>
    public class PlayobjectDestroyedEvent
    {
        public object referance;
        public Func<int> getPriotiy;
        public Action<PlayObjectBaseLogic> action;
    }

    /// <summary>
    /// Pairs an owner reference with a priority callback and an action that takes a shared counter
    /// and a flag.
    /// </summary>
    public class BeforeFallDownEvent
    {
        public object referance;
        public Func<int> getPriotiy;
        public Action<CounterByReferance, bool> action;
    }

    /// <summary>
    /// Represnets a playobject movement event
    /// </summary>
    public class PlayObjectMovePhase
    {
        public enum ActionType
        {
            hide,
            move
        }

        public ActionType type;
        public Vector3 pos;
    }

    public class Hint
    {
        public Tile center;
        public Tile move;
        public List<Tile> members;

        public Hint(Tile center, Tile move, List<Tile> members)
        {
            this.center = center;
            this.move = move;
            this.members = members;
        }
    }

    /// <summary>
    /// Holds two play objects, A and B, as one pair.
    /// </summary>
    public class ShuffleReferance
    {
        public PlayObjectBaseLogic A;
        public PlayObjectBaseLogic B;
    }

    /// <summary>
    /// Stores named board snapshots in memory and restores them; instance is set in Awake, so
    /// callers need this object awake first.
    /// </summary>
    public class GameState : MonoBehaviour
    {
        public static GameState instance;

        /// <summary>
        /// Snapshots live only in this dictionary and are keyed by a caller-chosen string.
        /// </summary>
        private Dictionary<string, GameStateData> savedStates = new Dictionary<string, GameStateData>();

        /// <summary>
        /// TEST_SAVE and TEST_LOAD act as one-shot triggers from the inspector: Update clears each
        /// flag before acting on TEST_KEY, so each tick of a box runs once.
        /// </summary>
        public string TEST_KEY;
        public bool TEST_SAVE;
        public bool TEST_LOAD;

        private void Awake()
        {
            instance = this;
        }

        void Update()
        {
            if (TEST_SAVE)
            {
                TEST_SAVE = false;
                SaveState(TEST_KEY);
            }

            if (TEST_LOAD)
            {
                TEST_LOAD = false;
                // Test loads always do a full restore, never the objectives-only path.
                LoadState(TEST_KEY, false);
            }
        }

        /// <summary>
        /// Overwrites any snapshot under the same key. It walks every tile row and column and
        /// records each object in each tile, so a tile with several stacked objects yields several
        /// entries.
        /// </summary>
        public void SaveState(string key)
        {
            if (savedStates.ContainsKey(key))
            {
                savedStates.Remove(key);
            }

            savedStates.Add(key, new GameStateData());

            for (int i = 0; i < Board.instance.BoardTiles.Count; i++)
            {
                for (int j = 0; j < Board.instance.BoardTiles[i].Count; j++)
                {
                    Tile tile = Board.instance.BoardTiles[i][j];
                    for (int k = 0; k < tile.ObjectsInTile.Count; k++)
                    {
                        PlayObjectBaseLogic item = tile.ObjectsInTile[k];
                        savedStates[key].GameObjectsDataList.Add(new GameObjectData(item));
                    }
                }
            }

            savedStates[key].ScoreMade = GameHandler.instance.ScoreMade;
            savedStates[key].MovesUsed = GameHandler.instance.MovesUsed;
            // CreatedIndex and the three random counters are saved so that spawns and random draws
            // after a load repeat the same sequence as after the save.
            savedStates[key].CreatedIndex = LevelObjectives.instance.CreatedIndex;

            savedStates[key].gameSeed = RandomManager.instance.gameRandomCounter;
            savedStates[key].boardSeed = RandomManager.instance.boardCreationRandomCounter;
            savedStates[key].botSeed = RandomManager.instance.botRandomCounter;

            // Objective progress is stored in list order; LoadState matches entries back by the
            // same index.
            for (int i = 0; i < LevelObjectives.instance.AnalizedObjectives.Count; i++)
            {
                savedStates[key].GameObjectivesDataList.Add(new GameObjectivesData(LevelObjectives.instance.AnalizedObjectives[i]));
            }
        }

        /// <summary>
        /// A missing key logs an error and changes nothing. With onlyObjectives set, only
        /// CreatedIndex and objective counts are restored and the board stays as it is.
        /// </summary>
        public void LoadState(string key, bool onlyObjectives)
        {
            if (!savedStates.ContainsKey(key))
            {
                Debug.LogError("cannot load state, key : " + key + " doesnt exist");
                return;
            }

            if(onlyObjectives)
            {
                LevelObjectives.instance.CreatedIndex = savedStates[key].CreatedIndex;

                // The loop runs over the live objective list and reads the saved list at the same
                // index, so both lists must have the same length and order as when saved.
                for (int i = 0; i < LevelObjectives.instance.AnalizedObjectives.Count; i++)
                {
                    savedStates[key].GameObjectivesDataList[i].Inject(LevelObjectives.instance.AnalizedObjectives[i]);
                    // OnCountChange is raised after each injection so UI text bound to the
                    // objective shows the restored count.
                    LevelObjectives.instance.AnalizedObjectives[i].OnCountChange();
                }

                return;
            }

            // The board is emptied first; otherwise restored objects would be stacked on top of
            // the current ones.
            ClearBoard();

            foreach (var item in savedStates[key].GameObjectsDataList)
            {
                var tile = Board.GetTile(item.tileIndexes.x, item.tileIndexes.y, false);
                // Each saved object is recreated at its saved tile indexes with its saved type,
                // color and customID; the result is not used further here.
                var temp = Board.instance.CommonCreateNewPlayObject(tile, item.main, item.sub, true, true, item.customID, true);
            }

            GameHandler.instance.ScoreMade = savedStates[key].ScoreMade;
            GameHandler.instance.MovesUsed = savedStates[key].MovesUsed;
            // Moves are written before UpdateMovesUI so the display shows the restored value.
            GameHandler.instance.UpdateMovesUI();
            LevelObjectives.instance.CreatedIndex = savedStates[key].CreatedIndex;

            for (int i = 0; i < LevelObjectives.instance.AnalizedObjectives.Count; i++)
            {
                savedStates[key].GameObjectivesDataList[i].Inject(LevelObjectives.instance.AnalizedObjectives[i]);
                LevelObjectives.instance.AnalizedObjectives[i].OnCountChange();
            }

            // Random counters are restored last, after object creation, so any draws made while
            // recreating objects do not shift the restored sequence.
            RandomManager.instance.gameRandomCounter = savedStates[key].gameSeed;
            RandomManager.instance.boardCreationRandomCounter = savedStates[key].boardSeed;
            RandomManager.instance.botRandomCounter = savedStates[key].botSeed;

        }

        /// <summary>
        /// Destroys every object found in every tile, passing the same two flags that
        /// GetGraphicObjectForObjectives uses when it destroys its temporary object.
        /// </summary>
        private void ClearBoard()
        {
            for (int i = 0; i < Board.instance.BoardTiles.Count; i++)
            {
                for (int j = 0; j < Board.instance.BoardTiles[i].Count; j++)
                {
                    Tile tile = Board.instance.BoardTiles[i][j];
                    for (int k = 0; k < tile.ObjectsInTile.Count; k++)
                    {
                        PlayObjectBaseLogic item = tile.ObjectsInTile[k];
                        item.DestroySelfDisableEffect(true, true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// One in-memory snapshot: counters, random state, and two lists in capture order.
    /// </summary>
    class GameStateData
    {
        public int ScoreMade;
        public int MovesUsed;
        public int CreatedIndex;

        public int gameSeed;
        public int boardSeed;
        public int botSeed;

        public List<GameObjectData> GameObjectsDataList = new List<GameObjectData>();
        public List<GameObjectivesData> GameObjectivesDataList = new List<GameObjectivesData>();
    } 

    /// <summary>
    /// Records what is needed to recreate a play object: type, color, tile column and row, and
    /// customID.
    /// </summary>
    class GameObjectData
    {
        public PlayObjectBaseLogic.PlayObjectType main;
        public PlayObjectBaseLogic.PlayObjectColor sub;
        public Vector2Int tileIndexes;
        public int customID;

        public GameObjectData(PlayObjectBaseLogic item)
        {
            main = item.MainType;
            sub = item.SubType;
            tileIndexes = new Vector2Int(item.CurrentTile.GetX(), item.CurrentTile.GetY());
            customID = item.customID;
        }
    }

    /// <summary>
    /// Copies the four count fields of one ObjectiveCalculater so they can be written back later.
    /// </summary>
    class GameObjectivesData
    {
        int TotalCount;            //Initial
        int CurrentCount;

        int CreatedCount;
        int LastCreatedCount;



        public GameObjectivesData(ObjectiveCalculater objective)
        {
            TotalCount = objective.TotalCount;
            CurrentCount = objective.CurrentCount;
            CreatedCount = objective.CreatedCount;
            LastCreatedCount = objective.LastCreatedCount;
        }

        /// <summary>
        /// Restores all four counts, then rewrites CreatedCount by type. A TOY objective keeps its
        /// saved created count, and any other objective has it set to 0.
        /// </summary>
        public void Inject(ObjectiveCalculater objective)
        {
            objective.TotalCount = TotalCount;
            objective.CurrentCount = CurrentCount;
            objective.CreatedCount = CreatedCount;
            objective.LastCreatedCount = LastCreatedCount;

            if (objective.MainType == PlayObjectBaseLogic.PlayObjectType.TOY)
            {
                objective.CreatedCount = CreatedCount; //Bot making toy. Should not create again when reset. 
            }
            else
            {
                objective.CreatedCount = 0;
            }
        }
    }


    /// <summary>
    /// Helper class to   : Convert PlayObjects. Because this function is used many other scripts
    /// </summary>
    public class GraphicHelper
    {
        public GraphicHelper()
        {

        }

        /// <summary>
        /// Scale needed for a sprite to span one tile width times multiply. Example: tile size 100
        /// and sprite width 2 give a ratio of 50, returned as (50, 50, 0).
        /// </summary>
        public static Vector3 GetScaleToTileSize(Sprite referanceSprite, float multiply = 1)
        {
            //Get tilesize ratio for specific graphiccard. We got PlayObjectReferance from somewhere not Board so take this data in here
            float allSize = Board.instance.GetTileSize() * multiply;
            float ratio = allSize / referanceSprite.bounds.size.x;
            return new Vector3(ratio, ratio, 0);
        }

        /// <summary>
        /// Same ratio as GetScaleToTileSize, but measured against the tile size in world units.
        /// </summary>
        public static Vector3 GetScaleToTileSizeWorld(Sprite referanceSprite, float multiply = 1)
        {
            //Get tilesize ratio for specific graphiccard. We got PlayObjectReferance from somewhere not Board so take this data in here
            float allSize = Board.instance.GetWorldTileSize() * multiply;
            float ratio = allSize / referanceSprite.bounds.size.x;
            return new Vector3(ratio, ratio, 0);
        }

        /// <summary>
        /// Convert 2 integer value to our Board position. x=0 and Y=0 down left corner
        /// </summary>
        /// <param name="x">integer index right</param>
        /// <param name="y">integer index up</param>
        public static Vector3 GetPositionInBoardLocal(int x, int y)
        {
            // Positions are centred in their tile and offset from the board's centre. Example: a
            // board 800 wide and tile size 100 give x = 0 → -400 + 0 + 50 = -350.
            float tileSize = Board.instance.GetTileSize();

            float posX = -(Board.instance.BoardParent.sizeDelta.x / 2) +
                            tileSize * x + tileSize * 0.5f;

            float posY = -(Board.instance.BoardParent.sizeDelta.y / 2) +
                            tileSize * y + tileSize * 0.5f;

            // Depth falls as the row rises: row 0 gets z 0.12 and row 12 gets z 0, so objects in
            // different rows sit at different depths.
            Vector3 vec = new Vector3(0, 0, (12 - y) * 0.01f);

            Vector3 returnVector = new Vector3(posX, posY) + vec;

            return returnVector;
        }

        /// <summary>
        /// Convert 2 integer value to our Board position. x=0 and Y=0 down left corner
        /// </summary>
        /// <param name="x">integer index right</param>
        /// <param name="y">integer index up</param>
        public static Vector3 GetPositionInBoardWorld(int x, int y)
        {
            // Converts the local board position through BoardParent's transform, so the result
            // follows the board's placement, rotation and scale.
            return Board.instance.BoardParent.TransformPoint(GetPositionInBoardLocal(x, y));
        }
    }
    
    /// <summary>
    /// One hit target: the tile, the object on it when the hit was planned, and whether a boost is
    /// forced.
    /// </summary>
    public class HitData
    {
        public Tile tile;
        public PlayObjectBaseLogic playObject;
        public bool forceBoost;
    }

    /// <summary>
    /// A node in a tree of chained hits; a root with no hitData acts only as a container for the
    /// first hits.
    /// </summary>
    public class HitTreeData
    {
        public HitTreeData parent;
        public HitData hitData;
        public List<HitTreeData> childrens = new List<HitTreeData>();
        public float delay;

        /// <summary>
        /// Sets the back-link before adding, so ExistInThisAndParent and GetDelay can walk upward
        /// from the new child.
        /// </summary>
        public void AddChild(HitTreeData treeData)
        {
            treeData.parent = this;
            childrens.Add(treeData);
        }

        /// <summary>
        /// Walks from this node up to the first ancestor without hitData, so the root container is
        /// never compared. It returns true if the tile is hit anywhere on that path.
        /// </summary>
        public bool ExistInThisAndParent(Tile tile)
        {
            HitTreeData data = this;
            int counter = 0;
            while(data != null && data.hitData != null)
            {
                counter++;
                if(tile == data.hitData.tile)
                {
                    return true;
                }
                data = data.parent;
            }
            return false;
        }

        /// <summary>
        /// Total delay is the sum of this node's delay and every ancestor's delay, including the
        /// root. Example: delays 0, 0.1 and 0.2 along the chain give 0.3.
        /// </summary>
        public float GetDelay()
        {
            float delay = 0;
            HitTreeData nextParent = this;
            while (nextParent != null)
            {
                delay += nextParent.delay;
                nextParent = nextParent.parent;
            }
            return delay;
        }

        /// <summary>
        /// Builds the hit tree depth-first. Each tile in list becomes a child of parent unless it
        /// is already on parent's path up to the root, which stops a branch from looping back
        /// through its own tiles. The same tile can still show up on separate branches.
        /// </summary>
        public static void CreateWithList(HitTreeData parent, List<Tile> list , bool forceBoost)
        {
            // delay is declared outside the loop. When parent has no hitData it stays 0; otherwise
            // it is reset for each tile in the loop.
            float delay = 0;

            for (int i = 0; i < list.Count; i++)
            {
                if (parent.ExistInThisAndParent(list[i]))
                {
                    continue;
                }

                HitTreeData creation = new HitTreeData();
                HitData hitData = new HitData();
                hitData.tile = list[i];
                hitData.playObject = list[i].GetMainObject();
                hitData.forceBoost = forceBoost;
                creation.hitData = hitData;

                // Uses the grandparent's delay when there is a grandparent, else the parent's
                // delay. That value is passed to GetHitableTiles on the parent tile.
                if (parent != null && parent.hitData != null)
                {
                    delay = parent.delay;

                    if (parent.parent != null)
                    {
                        delay = parent.parent.delay;
                    }

                    var list2 = parent.hitData.tile.GetHitableTiles(delay);
                    // When the parent is a COLOR_DESTROY object, the child's delay is measured
                    // from the parent tile itself rather than from the child tile.
                    if (parent.hitData.playObject.MainType == PlayObjectBaseLogic.PlayObjectType.COLOR_DESTROY)
                    {
                        creation.delay = parent.hitData.tile.GetUIHitDelay(parent.hitData.tile, list2);
                    }
                    else
                    {
                        creation.delay = parent.hitData.tile.GetUIHitDelay(hitData.tile, list2);
                    }
                }

                if(hitData.playObject != null && parent.hitData != null)
                {
                    // Color-based specials hit by a chain take the hitting object's color as their
                    // HitSubType.
                    if (hitData.playObject.MainType == PlayObjectBaseLogic.PlayObjectType.COLOR_DESTROY || hitData.playObject.MainType == PlayObjectBaseLogic.PlayObjectType.COLOR_SWITCH)
                    {
                        hitData.playObject.HitSubType = parent.hitData.playObject.SubType;
                    }
                }

                parent.AddChild(creation);
                // Recurses into the tiles this tile would hit. Only the top level gets the
                // caller's forceBoost; every deeper level passes false.
                var list3 = list[i].GetHitableTiles(delay);
                CreateWithList(creation, list3, false);
            }
        }

    }

    /// <summary>
    /// Scene singleton for level objectives. Object creations reported before Init are queued and
    /// replayed after the objectives exist.
    /// </summary>
    public class LevelObjectives : MonoBehaviour
    {
        public static LevelObjectives instance;

        /// <summary>
        /// Simple logic part
        /// </summary>
        public event Action<List<ObjectiveData>> BeforeObjectivesInitEvent;
        public event Action<PlayObjectBaseLogic> OnPlayobjectCreatedEvent;

        public List<ObjectiveCalculater> AnalizedObjectives = new List<ObjectiveCalculater>();
        public List<UnityEngine.UI.Image> ObjectivesImagesUI = new List<UnityEngine.UI.Image>();
        public List<TextMesh> ObjectivesTextsUI = new List<TextMesh>();
        public List<GameObject> ObjectivesImagesVUI = new List<GameObject>();
        /// <summary>
        /// One list of back text meshes per UI slot; each one mirrors the slot's main count text.
        /// </summary>
        public List<List<TextMesh>> ObjectivesTextsUIBack = new List<List<TextMesh>>();
        /// <summary>
        /// Number of play objects counted as created so far; CanCreate checks it and save states
        /// restore it.
        /// </summary>
        public int CreatedIndex = 0;
        public GameObject Finger;

        /// <summary>
        /// Holds creation callbacks until Init. Init replays them and then sets this to null, and
        /// null means objectives are ready.
        /// </summary>
        List<Action> waitForObjectivesActionsList = new List<Action>();

        Dictionary<MainAndSub, GameObject> uiObjectivesGraphic = new Dictionary<MainAndSub, GameObject>();

        private void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// True when every objective reports completed; with no objectives this is also true, since
        /// 0 equals 0.
        /// </summary>
        public bool DidWin()
        {
            int completedCounter = 0;

            for (int i = 0; i < AnalizedObjectives.Count; i++)
            {
                if(AnalizedObjectives[i].IsCompleted())
                {
                    completedCounter++;
                }
            }

            return completedCounter == AnalizedObjectives.Count;
        }

        /// <summary>
        /// True if any objective with this exact type and color is completed.
        /// </summary>
        public bool IsSpecificObjectiveCompleted(MainAndSub types)
        {
            for (int i = 0; i < AnalizedObjectives.Count; i++)
            {
                if (AnalizedObjectives[i].IsMatchObjective(types.Main, types.Sub)
                    && AnalizedObjectives[i].IsCompleted())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only TOY and BOX objectives are candidates, and TOY is left out when the board's
        /// dont_falld_down_toy flag is set. Each candidate must accept the current CreatedIndex.
        /// One is then picked with RandomManager, or null is returned when none qualify.
        /// </summary>
        public MainAndSub GetObjectiveObjectToCreate()
        {
            MainAndSub returnObject = null;

            List<ObjectiveCalculater> calc = new List<ObjectiveCalculater>();

            for (int i = 0; i < AnalizedObjectives.Count; i++)
            {
                if (AnalizedObjectives[i].MainType != PlayObjectBaseLogic.PlayObjectType.TOY && AnalizedObjectives[i].MainType != PlayObjectBaseLogic.PlayObjectType.BOX)
                {
                    continue;
                }

                if (AnalizedObjectives[i].MainType == PlayObjectBaseLogic.PlayObjectType.TOY && Board.instance.dont_falld_down_toy)
                {
                    continue;
                }

                if (AnalizedObjectives[i].CanCreate(CreatedIndex))
                {
                    calc.Add(AnalizedObjectives[i]);
                }
            }

            if (calc.Count > 0)
            {
                int rnd = RandomManager.GetRandom(0, calc.Count);
                returnObject = new MainAndSub();
                returnObject.Main = calc[rnd].MainType;
                returnObject.Sub = calc[rnd].SubType;
                return returnObject;
            }

            return returnObject;
        }

        #region UI

        /// <summary>
        /// Creates a temporary play object with no tile only to read its objective-bar sprite. A
        /// copy of that sprite is instantiated and returned, and the temporary object is destroyed
        /// straight away.
        /// </summary>
        private SpriteRenderer GetGraphicObjectForObjectives(PlayObjectBaseLogic.PlayObjectType main, PlayObjectBaseLogic.PlayObjectColor sub)
        {
            PlayObjectBaseLogic temp = Board.instance.CommonCreateNewPlayObject(null, main, sub, true, true, 0, false); //We'll destroy this automatically 
            SpriteRenderer renderer = (Instantiate(temp.GetUI().objectiveBarSprite)).GetComponent<SpriteRenderer>();
            temp.DestroySelfDisableEffect(true, true);
            return renderer;
        }

        /// <summary>
        /// The callback raises OnPlayobjectCreatedEvent, increments CreatedIndex, then informs
        /// every objective. createdFromSaveState is passed on so objectives can tell restored
        /// objects apart.
        /// </summary>
        public void OnPlayobjectCreated(PlayObjectBaseLogic playobject)
        {
            Action calculate = () =>
            {
                if(OnPlayobjectCreatedEvent != null)
                {
                    OnPlayobjectCreatedEvent(playobject);
                }

                CreatedIndex++;
                for (int i = 0; i < AnalizedObjectives.Count; i++)
                {
                    AnalizedObjectives[i].OnPlayobjectCreated(playobject.MainType, playobject.SubType, playobject.createdFromSaveState);
                }
            };

            // Before Init the callback is queued so that no objective misses a creation; after
            // Init it runs at once.
            if (waitForObjectivesActionsList != null)
            {
                waitForObjectivesActionsList.Add(calculate);
            }
            else
            {
                calculate();
            }
        }

        /// <summary>
        /// Called when the item is hited or destroyed
        /// You can call this function without UI items. Wont be problem. 
        /// </summary>
        /// <param name="playobject">Related playobject</param>
        /// <returns>Returns playobject position if its necessary</returns>
        public Vector3 OnPlayobjectDestroyed(PlayObjectBaseLogic playobject, bool onlyPosition = false)
        {
            // Only the first objective that returns a position more than 0.01 from the origin,
            // while its CurrentCount is still non-negative, gives the result; later objectives are
            // not asked. Zero is returned when none qualify.
            Vector3 vector = Vector3.zero;

            for (int i = 0; i < AnalizedObjectives.Count; i++)
            {
                Vector3 a = AnalizedObjectives[i].OnPlayobjectDestroyed(playobject.MainType, playobject.SubType, onlyPosition);
                if (Vector3.Distance(Vector3.zero, a) > 0.01f && AnalizedObjectives[i].CurrentCount >= 0)
                {
                    vector = a;

                    // Finger exists only when UI is in use, so logic-only runs skip it.
                    if(!GameHandler.instance.OnlyLogic)
                    {
                        Finger.SetActive(false);
                    }
                    break;
                }
            }

            return vector;
        }

        /// <summary>
        /// Width comes from the GetWidth delegate that InitUI assigns; 0 means no objective
        /// matches.
        /// </summary>
        public float GetObjectiveWidth(PlayObjectBaseLogic playobject)
        {
            for (int i = 0; i < AnalizedObjectives.Count; i++)
            {
                if (AnalizedObjectives[i].IsMatchObjective(playobject.MainType, playobject.SubType))
                {
                    return AnalizedObjectives[i].GetWidth();
                }
            }
            return 0;
        }

        /// <summary>
        /// Completed objectives are skipped, so an object stops counting as an objective once its
        /// goal is met.
        /// </summary>
        public bool IsObjective(PlayObjectBaseLogic playobject)
        {
            for (int i = 0; i < AnalizedObjectives.Count; i++)
            {
                if(!AnalizedObjectives[i].IsCompleted())
                if (AnalizedObjectives[i].IsMatchObjective(playobject.MainType,playobject.SubType))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Listeners may change the objective list before it is analysed. The order then matters:
        /// objectives are built, UI slots get bound, and finally queued creations are replayed
        /// against the finished objectives.
        /// </summary>
        public void Init(List<ObjectiveData> objectives)
        {
            if(BeforeObjectivesInitEvent != null)
            {
                BeforeObjectivesInitEvent(objectives);
            }

            CreateAnalizedObjectives(objectives);

            InitUI();

            for (int i = 0; i < waitForObjectivesActionsList.Count; i++)
            {
                waitForObjectivesActionsList[i]();
            }
            waitForObjectivesActionsList = null;
        }

        void InitUI()
        {
            // Maps objective order to UI slots so fewer objectives stay centred: one uses slot 1,
            // two use 1 and 2, three use 0 to 2, and four use all slots.
            int[] numbers = new int[] { 0, 1, 2, 3 };

            if (AnalizedObjectives.Count == 1)
            {
                numbers = new int[] { 1 };
            }

            if (AnalizedObjectives.Count == 2)
            {
                numbers = new int[] { 1, 2 };
            }

            if (AnalizedObjectives.Count == 3)
            {
                numbers = new int[] { 0, 1, 2 };
            }

            UIStartObjectivesPanel.instance.SetObjectiveCount(AnalizedObjectives.Count);
            for (int i = 0; i < AnalizedObjectives.Count; i++)
            {
                ObjectiveCalculater current = AnalizedObjectives[i];
                // UIIndex is stored on the objective because the count handlers below look up
                // their slot through it.
                current.UIIndex = numbers[i];

                if (!GameHandler.instance.OnlyLogic)
                {
                    //Objective panel init
                    RectTransform parenter = ObjectivesImagesUI[numbers[i]].GetComponent<RectTransform>();

                    SpriteRenderer renderer = GetGraphicObjectForObjectives(current.MainType, current.SubType);

                    renderer.transform.SetParent(parenter);
                    renderer.transform.localPosition = Vector3.zero;
                    // Scales the sprite so its world width matches the slot's world width.
                    // Example: a slot 100 wide at lossy scale 0.01 is 1 unit, and a sprite 2 units
                    // wide gets its scale multiplied by 0.5.
                    renderer.transform.localScale *= parenter.sizeDelta.x * parenter.lossyScale.x / renderer.bounds.size.x;
                    renderer.gameObject.SetActive(true);
                    // Captures parenter before it is reassigned below, so GetWidth keeps returning
                    // the objective bar slot's width, not the start panel's.
                    current.GetWidth = () => { return parenter.sizeDelta.x * parenter.lossyScale.x; };
                    ObjectivesTextsUI[numbers[i]].text = current.TotalCount.ToString();

                    foreach (var item in ObjectivesTextsUIBack[numbers[i]])
                    {
                        item.text = current.TotalCount.ToString();
                    }

                    //Objective start panel init

                    parenter = UIStartObjectivesPanel.instance.StartObjectivesImagesUI[numbers[i]].GetComponent<RectTransform>();

                    renderer = GetGraphicObjectForObjectives(current.MainType, current.SubType);

                    renderer.transform.SetParent(parenter);
                    renderer.transform.localPosition = Vector3.zero;
                    renderer.transform.localScale *= parenter.sizeDelta.x * parenter.lossyScale.x / renderer.bounds.size.x;
                    renderer.gameObject.SetActive(true);

                    // Makes the start panel slot image fully transparent so only the spawned
                    // sprite shows there.
                    UIStartObjectivesPanel.instance.StartObjectivesImagesUI[numbers[i]].color = new Color(0, 0, 0, 0);

                    var list = renderer.GetComponentsInChildren<SpriteRenderer>();

                    foreach (var item in list)
                    {
                        // Raises every sprite of the start panel graphic by 2000 and moves it to
                        // sorting layer 111, so it draws above the board.
                        item.sortingOrder += 2000;
                        item.sortingLayerID = SortingLayerHelper.GetID(111);
                    }
                }

                UIStartObjectivesPanel.instance.StartObjectivesTextsUI[numbers[i]].text = current.TotalCount.ToString();
                UIStartObjectivesPanel.instance.StartObjectivesTextsUI[numbers[i]].GetComponent<Renderer>().sortingLayerID = SortingLayerHelper.GetID(111);
                UIStartObjectivesPanel.instance.StartObjectivesTextsUI[numbers[i]].GetComponent<Renderer>().sortingOrder = 3001;

                //Set obje pos
                current.ObjectivePos = ObjectivesImagesUI[numbers[i]].transform.position;

                // Negative counts are shown as "0". A count above zero shows the number again and
                // hides the done mark, so a count that rises after completion displays correctly.
                current.OnCountChanged += (int obj) =>
                {
                    ObjectivesTextsUI[current.UIIndex].text = obj < 0 ? "0" : obj.ToString();
                    
                    foreach (var item in ObjectivesTextsUIBack[current.UIIndex])
                    {
                        item.text = obj < 0 ? "0" : obj.ToString();
                    }
                    UIStartObjectivesPanel.instance.StartObjectivesTextsUI[current.UIIndex].text = obj < 0 ? "0" : obj.ToString();
                    if (obj > 0)
                    {
                        ObjectivesTextsUI[current.UIIndex].gameObject.SetActive(true);
                        ObjectivesImagesVUI[current.UIIndex].gameObject.SetActive(false);
                    }
                };

                // On completion the count text is hidden and the done mark in the same slot is
                // shown.
                current.OnCountCompleted += () =>
                {
                    ObjectivesTextsUI[current.UIIndex].gameObject.SetActive(false);
                    ObjectivesImagesVUI[current.UIIndex].gameObject.SetActive(true);
                };
            }

            // With fewer than four objectives, every slot not in numbers is hidden in both the
            // game bar and the start panel.
            if (AnalizedObjectives.Count != 4)
            {
                for (int i = 0; i < ObjectivesImagesUI.Count; i++)
                {
                    bool open = false;

                    for (int j = 0; j < numbers.Length; j++)
                    {
                        if (i == numbers[j])
                        {
                            open = true;
                            break;
                        }

                    }
                    ObjectivesImagesUI[i].gameObject.SetActive(open);
                    UIStartObjectivesPanel.instance.StartObjectivesImagesUI[i].gameObject.SetActive(open);
                    UIStartObjectivesPanel.instance.StartObjectivesTextsUI[i].gameObject.SetActive(open);
                }
            }
        }

        #endregion

        /// <summary>
        /// Rebuilds the list from level data. Entries that are null or have type 0 are skipped, and
        /// entries that end up with the same type and color are merged into one objective with
        /// summed counts.
        /// </summary>
        public void CreateAnalizedObjectives(List<ObjectiveData> objectives)
        {
            AnalizedObjectives.Clear();
            for (int i = 0; i < objectives.Count; i++)
            {
                //Main logic calculations 
                if(objectives[i] == null || objectives[i].type == 0)
                {
                    continue;
                }

                ObjectiveCalculater temp11 = new ObjectiveCalculater();
                int type1 = (int)objectives[i].type;
                int color1 = 0;

                // Types above 10000 encode a color: the type becomes 1 and the color is the
                // remainder. Example: 10003 gives type 1 with color 3.
                if ((int)objectives[i].type > 10000)
                {
                    color1 = (int)objectives[i].type - 10000;
                    type1 = 1;
                }

                temp11.MainType = (PlayObjectBaseLogic.PlayObjectType) type1;
                // Board.GetOverrideType may replace the type, and merging compares the replaced
                // type, so two raw types mapped to the same type also merge.
                temp11.MainType = Board.GetOverrideType(temp11.MainType);
                temp11.SubType = (PlayObjectBaseLogic.PlayObjectColor)color1;
                temp11.TotalCount = objectives[i].count;

                for (int j = 0; j < objectives.Count; j++)
                {
                    if(objectives[j] == null || objectives[j].type == 0 || i == j)
                    {
                        continue;
                    }

                    ObjectiveCalculater temp12 = new ObjectiveCalculater();
                    int type2 = (int)objectives[j].type;
                    int color2 = 0;

                    if ((int)objectives[j].type > 10000)
                    {
                        color2 = (int)objectives[j].type - 10000;
                        type2 = 1;
                    }
                    temp12.MainType = (PlayObjectBaseLogic.PlayObjectType)type2;
                    temp12.MainType = Board.GetOverrideType(temp12.MainType);
                    temp12.SubType = (PlayObjectBaseLogic.PlayObjectColor)color2;
                    temp12.TotalCount = objectives[j].count;

                    // Merging nulls the later entry in the caller's list, so the outer loop skips
                    // it and the input list is changed by this call.
                    if (temp11.MainType == temp12.MainType
                        && temp11.SubType == temp12.SubType)
                    {
                        temp11.TotalCount += temp12.TotalCount;
                        objectives[j] = null;
                    }
                }

                // Init runs only after all duplicate counts are summed into TotalCount.
                temp11.Init();
                AnalizedObjectives.Add(temp11);
            }
        }
    }

    /// <summary>
    /// A type and color pair; it does not override equality, so as a dictionary key it matches only
    /// the same instance.
    /// </summary>
    public class MainAndSub
    {
        public PlayObjectBaseLogic.PlayObjectType Main;
        public PlayObjectBaseLogic.PlayObjectColor Sub;

        public MainAndSub()
        {

        }

        public MainAndSub(PlayObjectBaseLogic.PlayObjectType Main, PlayObjectBaseLogic.PlayObjectColor Sub)
        {
            this.Main = Main;
            this.Sub = Sub;
        }
    }

}
