/*
 * Tracks the level's objectives and their on-screen counters. Init turns level data into
 * ObjectiveCalculater entries and builds the counter graphics in both the in-game bar and the
 * start panel. It then replays any ball-creation notices that arrived before it ran; after that,
 * creations are forwarded at once. Other code asks it whether the level is won, whether a ball
 * counts toward an open objective, and where a destroyed ball's objective sits on screen.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace BubbleShooter
{
    /// <summary>
    /// Pairs a ball type with a color for IsSpecificObjectiveCompleted. It has no equality
    /// override, so as a dictionary key, two instances with equal fields are different keys.
    /// </summary>
    public class MainAndSub
    {
        public BallBaseLogic.BallObjectType Main;
        public BallBaseLogic.BallObjectColor Sub;
        public MainAndSub()
        {

        }
        public MainAndSub( BallBaseLogic.BallObjectType Main, BallBaseLogic.BallObjectColor Sub)
        {
            this.Main = Main;
            this.Sub = Sub;
        }
    }


    public class LevelObjectives : MonoBehaviour
    {
        /// <summary>
        /// Raised at the start of Init with the raw objective list, before any objective is built.
        /// </summary>
        public event Action<List<ObjectiveData>> BeforeObjectivesInitEvent;
        /// <summary>
        /// Raised for each created ball once objectives exist, including the queued balls that Init
        /// replays.
        /// </summary>
        public event Action<BallBaseLogic> OnPlayobjectCreatedEvent;

        public static LevelObjectives instance;

        /// <summary>
        /// Filled by CreateAnalizedObjectives. Its order decides the UI slot each objective gets in
        /// InitUI.
        /// </summary>
        public List<ObjectiveCalculater> AnalizedObjectives = new List<ObjectiveCalculater>();
        /// <summary>
        /// InitUI indexes these bar lists by slot number 0 to 3.
        /// </summary>
        public List<Image> ObjectivesImagesUI = new List<Image>();
        public List<TextMesh> ObjectivesTextsUI = new List<TextMesh>();
        public List<GameObject> ObjectivesImagesVUI = new List<GameObject>();


        /// <summary>
        /// Holds creation work queued before Init. Init sets it to null, which tells
        /// OnPlayobjectCreated to run later work at once.
        /// </summary>
        private List<Action> waitForObjectivesActionsList = new List<Action>();
        private Dictionary<MainAndSub, GameObject> uiObjectivesGraphic = new Dictionary<MainAndSub, GameObject>();

        public GameObject Finger;

        public int CreatedIndex = 0;

        void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// True when every objective reports complete. With no objectives, the count 0 equals the
        /// list size, so it is also true.
        /// </summary>
        public bool DidWin()
        {
            int count = 0;

            for (int i=0;i < AnalizedObjectives.Count; i++)
            {
                if (AnalizedObjectives[i].IsCompleted())
                    count++;
            }
            return (count == AnalizedObjectives.Count);
        }

        /// <summary>
        /// True if any objective of that type and color is complete, false when none matches.
        /// </summary>
        public bool IsSpecificObjectiveCompleted(MainAndSub types)
        {
            for (int i = 0; i < AnalizedObjectives.Count; i++)
            {
                if (AnalizedObjectives[i].IsMatchObjective(types.Main, types.Sub) && AnalizedObjectives[i].IsCompleted())
                {
                    return true;
                }
            }
            return false;
        }

        public void OnPlayobjectCreated(BallBaseLogic playobject)
        {

            Action fullWork = () => {

                if(OnPlayobjectCreatedEvent !=null)
                {
                    OnPlayobjectCreatedEvent(playobject);
                }
            

                CreatedIndex++;

                for (int i = 0; i < AnalizedObjectives.Count; i++)
                {
                    AnalizedObjectives[i].OnPlayobjectCreated(playobject.MainType, playobject.ColorType);
                }
            };

            // Before Init the list exists, so the work waits, and the counters later receive
            // creations in the order they happened.
            if (waitForObjectivesActionsList != null)
                waitForObjectivesActionsList.Add(fullWork);
            else
                fullWork();
        }

        /// <summary>
        /// Asks each objective in turn to record the destruction. The first one that returns a
        /// position away from the origin while its CurrentCount is not negative wins: the finger
        /// hint is hidden and the loop stops, so later objectives never see this ball. Returns
        /// Vector3.zero when none claims it. onlyPosition is passed through unchanged.
        /// </summary>
        public Vector3 OnPlayobjectDestroyed(BallBaseLogic playobject, bool onlyPosition)
        {
            Vector3 resultPos = Vector3.zero;

            for (int i = 0; i < AnalizedObjectives.Count; i++)
            {
                Vector3 pos = AnalizedObjectives[i].OnPlayobjectDestroyed(playobject.MainType, playobject.ColorType,onlyPosition);

                if (Vector3.Distance(Vector3.zero, pos) > 0.01f && AnalizedObjectives[i].CurrentCount >= 0)
                {
                    resultPos = pos;
                    Finger.SetActive(false);
                    break;
                }
            }

            return resultPos;
        }

        /// <summary>
        /// Only open objectives count, so a ball matching only completed objectives returns false.
        /// </summary>
        public bool IsObjective(BallBaseLogic playobject)
        {
            for (int i = 0; i < AnalizedObjectives.Count; i++)
            {
                if(!AnalizedObjectives[i].IsCompleted())
                if (AnalizedObjectives[i].IsMatchObjective(playobject.MainType, playobject.ColorType))
                {
                    return true;
                }
            }

            return false;
        }

        

        /// <summary>
        /// Creates a throwaway ball just to reach its UI's objectiveBarSprite, instantiates that
        /// sprite and force-destroys the ball. The caller owns the returned renderer.
        /// </summary>
        SpriteRenderer GetGraphicObjectForObjectives(BallBaseLogic.BallObjectType main, BallBaseLogic.BallObjectColor sub)
        {
            BallBaseLogic ball = GameGrid.CommonCreateBall(main, sub, null);  

            SpriteRenderer obj = UnityEngine.Object.Instantiate(ball.GetUI().objectiveBarSprite).GetComponent<SpriteRenderer>();
            ball.ForceDestroy(true, true);         

            return obj;
        }

        /// <summary>
        /// Returns the GetWidth result of the first matching objective, or 0 when nothing matches.
        /// </summary>
        public float GetObjectiveWidth(BallBaseLogic playobject)
        {
            for (int i = 0; i < AnalizedObjectives.Count; i++)
            {
                if (AnalizedObjectives[i].IsMatchObjective(playobject.MainType, playobject.ColorType))
                {
                    return AnalizedObjectives[i].GetWidth();
                }
            }
            return 0;
        }

        public void Init(List<ObjectiveData> objectives)
        {
            if(BeforeObjectivesInitEvent !=null)
            {
                BeforeObjectivesInitEvent(objectives);
            }
            
            CreateAnalizedObjectives(objectives);
           
            InitUI();

            // Replays queued creations in arrival order, then nulls the queue, so this loop can
            // only run on the first call.
            for (int i = 0; i < waitForObjectivesActionsList.Count; i++)
            {
                waitForObjectivesActionsList[i]();
            }
            waitForObjectivesActionsList = null;
        }


        /// <summary>
        /// Maps objectives to slots: one objective to slot 1, two to slots 1 and 2, three to slots
        /// 0 to 2, four to slots 0 to 3. For each objective it builds the graphic in the bar and in
        /// the start panel, sets texts and sorting, and hooks the count events to the labels.
        /// </summary>
        void InitUI()
        {
            int[] uiTexts = new int[4] {0, 1,2,3};

            if (AnalizedObjectives.Count == 1) uiTexts = new int[1] { 1 };
            if (AnalizedObjectives.Count == 2) uiTexts = new int[2] {1,2};
            if (AnalizedObjectives.Count == 3) uiTexts = new int[3] { 0,1,2};

            UIStartObjectivesPanel.instance.SetObjectiveCount(AnalizedObjectives.Count);

            for (int i = 0; i < AnalizedObjectives.Count; i++)
            {
                ObjectiveCalculater current = AnalizedObjectives[i];
                current.UIIndex = uiTexts[i];

                RectTransform rect = ObjectivesImagesUI[uiTexts[i]].GetComponent<RectTransform>();
                SpriteRenderer obj = GetGraphicObjectForObjectives(current.MainType, current.SubType);             

                obj.transform.SetParent(rect);

                obj.transform.localPosition = Vector3.zero;
                // Scales the graphic so its width matches the slot's world width. Example:
                // sizeDelta.x 100 at lossy scale 0.01 is 1 unit, so a graphic 2 units wide gets
                // half its scale.
                obj.transform.localScale = obj.transform.localScale * (rect.sizeDelta.x * rect.lossyScale.x / obj.bounds.size.x);
                obj.gameObject.SetActive(true);

               
                // The lambda captures the variable rect, which is reassigned below to the start
                // panel slot, so GetWidth reads that slot's width when called.
                current.GetWidth = () =>
                {
                    return rect.sizeDelta.x * rect.lossyScale.x;
                };


                ObjectivesTextsUI[uiTexts[i]].text = current.TotalCount.ToString();
                // In the bar, the text gets order 3001, its Black backing and V mark get 2000, and
                // the graphic's child renderers are shifted up by 1001.
                ObjectivesTextsUI[uiTexts[i]].GetComponent<Renderer>().sortingLayerID = SortingLayerHelper.GetID(110);
                ObjectivesTextsUI[uiTexts[i]].GetComponent<Renderer>().sortingOrder = 3001;

                Renderer back = ObjectivesTextsUI[uiTexts[i]].transform.parent.Find("Black").gameObject.GetComponent<Renderer>();
                back.GetComponent<Renderer>().sortingLayerID = SortingLayerHelper.GetID(110);
                back.GetComponent<Renderer>().sortingOrder = 2000;

                Renderer v = ObjectivesTextsUI[uiTexts[i]].transform.parent.Find("Image - V").gameObject.GetComponent<Renderer>();
                v.GetComponent<Renderer>().sortingLayerID = SortingLayerHelper.GetID(110);
                v.GetComponent<Renderer>().sortingOrder = 2000;

                SpriteRenderer[] childrenSprites = obj.GetComponentsInChildren<SpriteRenderer>();
                foreach (SpriteRenderer sprite in childrenSprites)
                {
                    sprite.sortingOrder += 1001;
                }
                 
                rect = UIStartObjectivesPanel.instance.StartObjectivesImagesUI[uiTexts[i]].GetComponent<RectTransform>();
                obj = GetGraphicObjectForObjectives(current.MainType, current.SubType);

                obj.transform.SetParent(rect);

                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = obj.transform.localScale* (rect.sizeDelta.x * rect.lossyScale.x / obj.bounds.size.x);
                obj.gameObject.SetActive(true);
                // Makes the start panel slot's own image fully transparent, so only the
                // instantiated graphic shows there.
                UIStartObjectivesPanel.instance.StartObjectivesImagesUI[uiTexts[i]].color = new Color(0,0,0, 0);

                childrenSprites = obj.GetComponentsInChildren<SpriteRenderer>();
                foreach (SpriteRenderer sprite in childrenSprites)
                {
                    sprite.sortingOrder += 2000;
                    sprite.sortingLayerID = SortingLayerHelper.GetID(111);
                }

                UIStartObjectivesPanel.instance.StartObjectivesTextsUI[uiTexts[i]].text = current.TotalCount.ToString();
                UIStartObjectivesPanel.instance.StartObjectivesTextsUI[uiTexts[i]].GetComponent<Renderer>().sortingLayerID = SortingLayerHelper.GetID(111);
                UIStartObjectivesPanel.instance.StartObjectivesTextsUI[uiTexts[i]].GetComponent<Renderer>().sortingOrder = 3001;

                // The world position is taken from the bar slot, not the start panel.
                current.ObjectivePos = ObjectivesImagesUI[uiTexts[i]].transform.position; 

                // Both labels show negative counts as 0. A positive count shows the text again and
                // hides the check; at zero or below, visibility is left to OnCountCompleted.
                current.OnCountChanged += (obj) => {
                    ObjectivesTextsUI[current.UIIndex].text = obj < 0 ? "0" : obj.ToString();
                    UIStartObjectivesPanel.instance.StartObjectivesTextsUI[current.UIIndex].text = obj < 0 ? "0" : obj.ToString();

                    if (obj > 0)
                    {
                        ObjectivesTextsUI[current.UIIndex].gameObject.SetActive(true);
                        ObjectivesImagesVUI[current.UIIndex].gameObject.SetActive(false);
                    }
                };

                current.OnCountCompleted += () => {

                    ObjectivesTextsUI[current.UIIndex].gameObject.SetActive(false);
                    ObjectivesImagesVUI[current.UIIndex].gameObject.SetActive(true);
                };
            }

            // With fewer than four objectives, only the mapped slots stay visible in the bar and
            // the start panel. With four, visibility is left unchanged.
            if (AnalizedObjectives.Count != 4)
            {
                for (int j = 0; j < ObjectivesImagesUI.Count; j++)
                {
                    bool active = false;

                    for (int i = 0; i < uiTexts.Length; i++)
                    {
                        if (j == uiTexts[i])
                            active = true;
                    }

                    ObjectivesImagesUI[j].gameObject.SetActive(active);
                    UIStartObjectivesPanel.instance.StartObjectivesImagesUI[j].gameObject.SetActive(active);
                    UIStartObjectivesPanel.instance.StartObjectivesTextsUI[j].gameObject.SetActive(active);
                }
            }
        }

        /// <summary>
        /// Rebuilds the list from level data, skipping null entries and type 0. Each level builder
        /// type is split into a ball type and a color, and count becomes the target.
        /// </summary>
        public void CreateAnalizedObjectives(List<ObjectiveData> objectives)
        {
            AnalizedObjectives.Clear();

            for (int i=0; i < objectives.Count; i++)
            {
                if (objectives[i] == null || objectives[i].type==0)
                    continue;

                ObjectiveCalculater cal = new ObjectiveCalculater();
                cal.MainType = GameGrid.GetMainTypeFromLevelBuilderData(objectives[i].type);
                cal.SubType = GameGrid.GetColorTypeFromLevelBuilderData(objectives[i].type);
                cal.TotalCount = objectives[i].count;
                cal.Init();
                AnalizedObjectives.Add(cal);
            }
        }
    }
}
