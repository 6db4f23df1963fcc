/*
 * Tracks the level's goals and ties them to the UI. Init raises BeforeObjectivesInitEvent, merges
 * the ObjectiveData entries into ObjectiveCalculater trackers, binds each tracker to a UI slot,
 * then replays creation notices that arrived earlier. After Init, creations are handled at once.
 * Creations and destructions are passed to every tracker. DidWin reports completion. CreatedIndex
 * counts creations and decides which TOY or BOX goal may spawn next.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MatchThreeTwo;

namespace BlockBlastTwo
{
    public class LevelObjectives : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake; the most recently awakened instance is the one used everywhere.
        /// </summary>
        public static LevelObjectives instance;

        /// <summary>
        /// Incremented once per handled creation notice and passed to CanCreate; GameState saves
        /// and restores it.
        /// </summary>
        public int CreatedIndex;

        /// <summary>
        /// Merged trackers, one per distinct type and color pair. Their order decides UI slots and
        /// how GameState matches saved data.
        /// </summary>
        public List<ObjectiveCalculater> AnalizedObjectives = new List<ObjectiveCalculater>();
        public List<Image> ObjectivesImagesUI = new List<Image>();
        public List<TextMesh> ObjectivesTextsUI = new List<TextMesh>();
        /// <summary>
        /// For each UI slot, extra text meshes that always show the same number as the slot's main
        /// text.
        /// </summary>
        public List<List<TextMesh>> ObjectivesTextsUIBack = new List<List<TextMesh>>();
        public List<GameObject> ObjectivesImagesVUI = new List<GameObject>();

        public GameObject Finger;

        /// <summary>
        /// Holds creation notices that arrive before Init. Init sets it to null, and that null is
        /// how OnPlayobjectCreated knows to run notices at once.
        /// </summary>
        List<Action> waitForObjectivesActionsList = new List<Action>();

        public event Action<List<ObjectiveData>> BeforeObjectivesInitEvent;
        public event Action<PlayObjectBaseLogic> OnPlayobjectCreatedEvent;

        private void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// Counts completed trackers and compares with the total, so an empty list also counts as a
        /// win (0 == 0).
        /// </summary>
        public bool DidWin()
        {
            int completedCounter = 0;
            for (int i = 0; i < AnalizedObjectives.Count; i++)
            {
                if (AnalizedObjectives[i].IsCompleted())
                    completedCounter++;
            }
            return completedCounter == AnalizedObjectives.Count;
        }

        /// <summary>
        /// True if any tracker matching this type and color is completed; false when none match.
        /// </summary>
        public bool IsSpecificObjectiveCompleted(MainAndSub types)
        {
            for (int i = 0; i < AnalizedObjectives.Count; i++)
            {
                if(AnalizedObjectives[i].IsMatchObjective(types.Main, types.Sub))
                {
                    if (AnalizedObjectives[i].IsCompleted())
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only TOY and BOX goals are candidates, and TOY is also left out when the board's
        /// dont_falld_down_toy is set. Among those whose CanCreate accepts CreatedIndex, one is
        /// chosen at the index returned by RandomManager.GetRandom(0, count). Returns null when
        /// none qualify.
        /// </summary>
        public MainAndSub GetObjectiveObjectToCreate()
        {
            MainAndSub retVal = null;

            List<ObjectiveCalculater> availables = new List<ObjectiveCalculater>();

            for (int i = 0; i < AnalizedObjectives.Count; i++)
            {
                if (AnalizedObjectives[i].MainType != PlayObjectBaseLogic.PlayObjectType.TOY &&
                    AnalizedObjectives[i].MainType != PlayObjectBaseLogic.PlayObjectType.BOX)
                    continue;

                if (AnalizedObjectives[i].MainType == PlayObjectBaseLogic.PlayObjectType.TOY &&
                Board.instance.dont_falld_down_toy)
                    continue;

                if (AnalizedObjectives[i].CanCreate(CreatedIndex))
                    availables.Add(AnalizedObjectives[i]);
            }
            if (availables.Count > 0)
            {
                var rand = RandomManager.GetRandom(0, availables.Count);
                retVal = new MainAndSub();
                retVal.Main = availables[rand].MainType;
                retVal.Sub = availables[rand].SubType;
                return retVal;
            }
            return retVal;
        }

        SpriteRenderer GetGraphicObjectForObjectives(PlayObjectBaseLogic.PlayObjectType main, PlayObjectBaseLogic.PlayObjectColor sub)
        {
            // Makes a temporary object with no tile just to copy its objectiveBarSprite, then
            // destroys that object, leaving only the copy.
            PlayObjectBaseLogic playObject = Board.instance.CommonCreateNewPlayObject(null, main, sub, true, true, 0, false);
            SpriteRenderer toyGraphic = GameObject.Instantiate<SpriteRenderer>(playObject.GetUI().objectiveBarSprite).GetComponent<SpriteRenderer>();
            playObject.DestroySelfDisableEffect(true, true);
            return toyGraphic;
        }

        Dictionary<MainAndSub, GameObject> uiObjectivesGraphic = new Dictionary<MainAndSub, GameObject>();

        /// <summary>
        /// The notice is wrapped in an action so it can be queued before Init or run at once
        /// afterwards.
        /// </summary>
        public void OnPlayobjectCreated(PlayObjectBaseLogic playobject)
        {
            Action action = () =>
            {

                if (OnPlayobjectCreatedEvent != null)
                    OnPlayobjectCreatedEvent(playobject);

                // Incremented after the event is raised, so event handlers still see the previous
                // CreatedIndex.
                CreatedIndex++;

                for (int i = 0; i < AnalizedObjectives.Count; i++)
                {

                    // Every tracker receives the type, color and createdFromSaveState flag.
                    AnalizedObjectives[i].OnPlayobjectCreated(playobject.MainType, playobject.SubType, playobject.createdFromSaveState);
                }
            };

            if (waitForObjectivesActionsList != null)
            {
                waitForObjectivesActionsList.Add(action);
            }
            else
            {
                action();
            }
        }

        /// <summary>
        /// Returns the position from the first tracker that reports a non-zero one (distance above
        /// 0.01) while its CurrentCount is 0 or more. That tracker also hides Finger when visuals
        /// are on. Returns Vector3.zero if no tracker matches.
        /// </summary>
        public Vector3 OnPlayobjectDestroyed(PlayObjectBaseLogic playobject, bool onlyPosition)
        {
            Vector3 retVal = Vector3.zero;
            for (int i = 0; i < AnalizedObjectives.Count; i++)
            {
                Vector3 _retVal = AnalizedObjectives[i].OnPlayobjectDestroyed(playobject.MainType, playobject.SubType, onlyPosition);
                if (Vector3.Distance(Vector3.zero, _retVal) > 0.01f && AnalizedObjectives[i].CurrentCount >= 0)
                {
                    retVal = _retVal;

                    if (!GameHandler.instance.OnlyLogic)
                        Finger.SetActive(false);
                    break;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Width of the first matching tracker's slot, or 0 when none match. GetWidth is only
        /// assigned in InitUI when OnlyLogic is off.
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
        /// Counts as an objective only while a matching tracker is still incomplete.
        /// </summary>
        public bool IsObjective(PlayObjectBaseLogic playobject)
        {
            for (int i = 0; i < AnalizedObjectives.Count; i++)
            {
                if (!AnalizedObjectives[i].IsCompleted() && AnalizedObjectives[i].IsMatchObjective(playobject.MainType, playobject.SubType))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Order matters: listeners may change the list before it is parsed, and queued notices run
        /// only once trackers and UI exist.
        /// </summary>
        public void Init(List<ObjectiveData> objectives)
        {
            if (BeforeObjectivesInitEvent != null)
                BeforeObjectivesInitEvent(objectives);

            CreateAnalizedObjectives(objectives);
            InitUI();

            for (int i = 0; i < waitForObjectivesActionsList.Count; i++)
            {
                waitForObjectivesActionsList[i]();
            }
            // From here on notices run at once; a second Init would reach the loop above with this
            // list already null.
            waitForObjectivesActionsList = null;
        }

        void InitUI()
        {
            // Maps trackers to UI slots: 1 tracker uses slot 1, 2 use slots 1 and 2, 3 use slots 0
            // to 2, and 4 use all four. There are only four indexes, so at most four trackers fit.
            int[] indexes = new int[] { 0, 1, 2, 3 };


            if (AnalizedObjectives.Count == 1)
            {
                indexes = new int[] { 1 };
            }
            if (AnalizedObjectives.Count == 2)
            {
                indexes = new int[] { 1, 2 };
            }
            if (AnalizedObjectives.Count == 3)
            {
                indexes = new int[] { 0, 1, 2 };
            }

            UIStartObjectivesPanel.instance.SetObjectiveCount(AnalizedObjectives.Count);

            for (int i = 0; i < AnalizedObjectives.Count; i++)
            {
                var current = AnalizedObjectives[i];
                current.UIIndex = indexes[i];
                if (!GameHandler.instance.OnlyLogic)
                {
                    RectTransform transform = ObjectivesImagesUI[indexes[i]].GetComponent<RectTransform>();
                    // A separate graphic is made for each panel, one for the bar slot here and one
                    // for the start panel below.
                    SpriteRenderer toyGraphic = GetGraphicObjectForObjectives(current.MainType, current.SubType);

                    toyGraphic.transform.SetParent(transform);
                    toyGraphic.transform.localPosition = Vector3.zero;
                    // Scales the graphic so its width matches the slot's world width; a slot 100
                    // wide at lossy scale 0.01 is 1 unit, so a sprite 2 units wide has its scale
                    // halved.
                    toyGraphic.transform.localScale *= ((transform.sizeDelta.x * transform.lossyScale.x) / toyGraphic.bounds.size.x);
                    toyGraphic.gameObject.SetActive(true);

                    RectTransform barTransform = transform;
                    // The lambda reads the slot's RectTransform each time it is called, so the
                    // width follows later resizing or scaling.
                    current.GetWidth = (() => { return barTransform.sizeDelta.x * barTransform.lossyScale.x; } );

                
                    ObjectivesTextsUI[indexes[i]].text = current.TotalCount.ToString();
                    foreach (var item in ObjectivesTextsUIBack[indexes[i]])
                    {
                        item.text = current.TotalCount.ToString();
                    }

                    transform = UIStartObjectivesPanel.instance.StartObjectivesImagesUI[indexes[i]].GetComponent<RectTransform>();
                    toyGraphic = GetGraphicObjectForObjectives(current.MainType, current.SubType);

                    toyGraphic.transform.SetParent(transform);
                    toyGraphic.transform.localPosition = Vector3.zero;
                    toyGraphic.transform.localScale *= ((transform.sizeDelta.x * transform.lossyScale.x) / toyGraphic.bounds.size.x);
                    toyGraphic.gameObject.SetActive(true);

                    // The start panel's own image is made fully transparent so only the copied
                    // graphic shows there.
                    UIStartObjectivesPanel.instance.StartObjectivesImagesUI[indexes[i]].color = new Color(0, 0, 0, 0);

                    var renderers = toyGraphic.GetComponentsInChildren<SpriteRenderer>();
                    foreach (var item in renderers)
                    {
                        // Each renderer of the copy is raised by 2000 in sorting order and moved
                        // to the layer from SortingLayerHelper.GetID(111).
                        item.sortingOrder += 2000;
                        item.sortingLayerID = SortingLayerHelper.GetID(111);
                    }
                }

                // Start panel texts and ObjectivePos are set even when OnlyLogic skips the
                // graphics.
                UIStartObjectivesPanel.instance.StartObjectivesTextsUI[indexes[i]].text = current.TotalCount.ToString();

                UIStartObjectivesPanel.instance.StartObjectivesTextsUI[indexes[i]].GetComponent<Renderer>().sortingLayerID = SortingLayerHelper.GetID(111);
                UIStartObjectivesPanel.instance.StartObjectivesTextsUI[indexes[i]].GetComponent<Renderer>().sortingOrder = 3002;

                current.ObjectivePos = ObjectivesImagesUI[indexes[i]].transform.position;

                // Negative counts display as "0". A positive count shows the number again and
                // hides the check image, while zero leaves the visibility unchanged.
                current.OnCountChanged += (int obj) =>
                {
                    ObjectivesTextsUI[current.UIIndex].text = obj < 0 ? "0": obj.ToString();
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

                // Completion swaps the number for the check image in the bar slot.
                current.OnCountCompleted += () =>
                {
                    ObjectivesTextsUI[current.UIIndex].gameObject.SetActive(false);
                    ObjectivesImagesVUI[current.UIIndex].gameObject.SetActive(true);
                };
            }

            // With fewer than four trackers, each slot not listed in indexes is hidden in both the
            // bar and the start panel.
            if (AnalizedObjectives.Count != 4)
            {
                for (int i = 0; i < ObjectivesImagesUI.Count; i++)
                {

                    bool finded = false;
                    for (int y = 0; y < indexes.Length; y++)
                    {
                        if (i == indexes[y])
                        {
                            finded = true;
                            break;
                        }       
                    }

                    ObjectivesImagesUI[i].gameObject.SetActive(finded);

                    UIStartObjectivesPanel.instance.StartObjectivesImagesUI[i].gameObject.SetActive(finded);
                    UIStartObjectivesPanel.instance.StartObjectivesTextsUI[i].gameObject.SetActive(finded);
                }
            }
        }

        /// <summary>
        /// Rebuilds the trackers from scratch. It changes the caller's list by nulling entries
        /// merged into an earlier one.
        /// </summary>
        public void CreateAnalizedObjectives(List<ObjectiveData> objectives)
        {
            AnalizedObjectives.Clear();

            for (int i = 0; i < objectives.Count; i++)
            {
                // Entries that are null or have type 0 are skipped, and nulling is also how merged
                // duplicates get skipped.
                if (objectives[i] == null || objectives[i].type == 0)
                    continue;

                ObjectiveCalculater calculater = new ObjectiveCalculater();

                int type = objectives[i].type;
                int sub = 0;

                // Codes above 10000 carry a color instead: 10003 gives IGNORE_CHECK with color 3.
                if (objectives[i].type > 10000)
                {
                    sub = objectives[i].type - 10000;
                    type = (int)PlayObjectBaseLogic.PlayObjectType.IGNORE_CHECK;
                }

                calculater.MainType = (PlayObjectBaseLogic.PlayObjectType)type;
                // Types are compared after GetOverrideType, so two raw codes that map to the same
                // type merge into one tracker.
                calculater.MainType = BlockBlastTwo.Board.GetOverrideType(calculater.MainType);
                calculater.SubType = (PlayObjectBaseLogic.PlayObjectColor)sub;
                calculater.TotalCount = objectives[i].count;

                // if appear more than once sum count
                for (int y = 0; y < objectives.Count; y++)
                {
                    if (objectives[y] == null || objectives[y].type == 0)
                        continue;

                    if (i == y)
                        continue;

                    int type_ = objectives[y].type;
                    int sub_ = 0;

                    if (objectives[y].type > 10000)
                    {
                        sub_ = objectives[y].type - 10000;
                        type_ = (int)PlayObjectBaseLogic.PlayObjectType.IGNORE_CHECK;
                    }

                    ObjectiveCalculater calculater_ = new ObjectiveCalculater();
                    calculater_.MainType = (PlayObjectBaseLogic.PlayObjectType)type_;
                    calculater_.MainType = BlockBlastTwo.Board.GetOverrideType(calculater_.MainType);
                    calculater_.SubType = (PlayObjectBaseLogic.PlayObjectColor)sub_;
                    calculater_.TotalCount = objectives[y].count;

                    // A duplicate's count is added and the entry nulled, so [type 5 ×10, type 5
                    // ×7] becomes one tracker needing 17.
                    if (calculater.MainType == calculater_.MainType && calculater.SubType == calculater_.SubType)
                    {
                        calculater.TotalCount += calculater_.TotalCount;
                        objectives[y] = null;
                    }
                }

                // Init runs only after TotalCount includes every merged duplicate.
                calculater.Init();


                AnalizedObjectives.Add(calculater);
            }
        }
    }

    /// <summary>
    /// A play object type paired with a color, used to name which object to create or check.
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
