/*
 * Finds the top bar's stars, moves text, score bar and four objective slots by child name, then
 * hands these references to LevelObjectives and GameHandler. Activate drives the sequence: it
 * shows the panel, SetUpBar fills the lists and sets text sorting, and only then SetRefrances
 * copies them out, so the two must run in that order. Subclasses can change the source color for
 * the darkened C image through BarColor, and the hand-off through SetRefrances. SetScoreBarFill
 * maps a 0-to-1 progress value onto the fillBarStart to FillBarEnd range of the bar image.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
namespace BlockBlastTwo
{
    public class TopPanel : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake; if more than one TopPanel awakes, the last one is kept.
        /// </summary>
        public static TopPanel instance;
        public Transform[] StarsUI;
        public Text MovesText;
        public Image ScoreBar;
        public List<Image> ObjectivesImagesUI;
        public List<TextMesh> ObjectivesTextsUI;
        /// <summary>
        /// For each objective slot, the extra TextMesh outlines drawn behind the main text.
        /// SetUpBar removes the main text from each list.
        /// </summary>
        public List<List<TextMesh>> ObjectivesTextsUIBack;
        public List<GameObject> ObjectivesImagesVUI;
        /// <summary>
        /// Bar image fill that counts as zero progress; FillBarEnd counts as full progress.
        /// </summary>
        public float fillBarStart = 0;
        public float FillBarEnd = 1;
        void Awake()
        {
            instance = this;
        }
        public float GetWorldBottomY()
        {
            // GetWorldCorners fills bottom-left, top-left, top-right and bottom-right in that
            // order, so index 3 gives the world y of the bottom edge.
            Vector3[] corners = new Vector3[4];
            GetComponent<RectTransform>().GetWorldCorners(corners);
            return corners[3].y;
        }
        void Start()
        {
        }
        public void Activate()
        {
            gameObject.SetActive(true);
            SetUpBar();
            SetRefrances();
        }
        void SetUpBar()
        {
            // The lists are pre-filled with four nulls so the search loop can assign slots 0 to 3
            // by index in whatever order the children are found.
            StarsUI = new Transform[3];
            ObjectivesImagesUI = new List<Image>() { null, null, null, null };
            ObjectivesTextsUI = new List<TextMesh>() { null, null, null, null };
            ObjectivesTextsUIBack = new List<List<TextMesh>>() { new List<TextMesh>() , new List<TextMesh>() , new List<TextMesh>() , new List<TextMesh>() };
            ObjectivesImagesVUI = new List<GameObject>() { null, null, null, null };
            // Passing true includes inactive children, so hidden stars or check marks are still
            // found. Matching uses the exact name.
            Transform[] childs = GetComponentsInChildren<Transform>(true);
            foreach (Transform child in childs)
            {
                if (child.name.Equals("Star1"))
                {
                    StarsUI[0] = child;
                }
                if (child.name.Equals("Star2"))
                {
                    StarsUI[1] = child;
                }
                if (child.name.Equals("Star3"))
                {
                    StarsUI[2] = child;
                }
                if (child.name.Equals("Text - Moves"))
                {
                    MovesText = child.GetComponent<Text>();
                }
                if (child.name.Equals("BarFront"))
                {
                    ScoreBar = child.GetComponent<Image>();
                }
                if (child.name.Equals("Objective1"))
                {
                    ObjectivesImagesUI[0] = child.GetComponent<Image>();
                    ObjectivesTextsUIBack[0].AddRange(child.GetComponentsInChildren<TextMesh>());
                    // GetComponentInChildren returns the first TextMesh found, which is also in
                    // the list added above. It becomes the main text and is taken out of the
                    // outline list later.
                    ObjectivesTextsUI[0] = child.GetComponentInChildren<TextMesh>();
                }
                if (child.name.Equals("Objective2"))
                {
                    ObjectivesImagesUI[1] = child.GetComponent<Image>();
                    ObjectivesTextsUIBack[1].AddRange(child.GetComponentsInChildren<TextMesh>());
                    ObjectivesTextsUI[1] = child.GetComponentInChildren<TextMesh>();
                }
                if (child.name.Equals("Objective3"))
                {
                    ObjectivesImagesUI[2] = child.GetComponent<Image>();
                    ObjectivesTextsUIBack[2].AddRange(child.GetComponentsInChildren<TextMesh>());
                    ObjectivesTextsUI[2] = child.GetComponentInChildren<TextMesh>();
                }
                if (child.name.Equals("Objective4"))
                {
                    ObjectivesImagesUI[3] = child.GetComponent<Image>();
                    ObjectivesTextsUIBack[3].AddRange(child.GetComponentsInChildren<TextMesh>());
                    ObjectivesTextsUI[3] = child.GetComponentInChildren<TextMesh>();
                }
                // Each objective has a child named Image - V, and the parent's name decides which
                // slot it fills.
                if (child.name.Equals("Image - V") && child.parent.name.Equals("Objective1"))
                {
                    ObjectivesImagesVUI[0] = child.gameObject;
                }
                if (child.name.Equals("Image - V") && child.parent.name.Equals("Objective2"))
                {
                    ObjectivesImagesVUI[1] = child.gameObject;
                }
                if (child.name.Equals("Image - V") && child.parent.name.Equals("Objective3"))
                {
                    ObjectivesImagesVUI[2] = child.gameObject;
                }
                if (child.name.Equals("Image - V") && child.parent.name.Equals("Objective4"))
                {
                    ObjectivesImagesVUI[3] = child.gameObject;
                }
                if (child.name.Equals("C"))
                {
                    // Darkens the bar color for the C image but keeps it opaque: (1, 0.8, 0.2, 1)
                    // times 0.55 gives (0.55, 0.44, 0.11, 0.55), and then alpha is reset to 1.
                    Color temp = BarColor();
                    temp *= 0.55f;
                    temp.a = 1.0f;
                    child.GetComponent<Image>().color = temp;
                }
            }
            // Every slot is dereferenced here, so all four Objective children must exist and have
            // a TextMesh. Main texts sort at 12, above the outlines, which are set to 11 below.
            foreach (TextMesh text in ObjectivesTextsUI)
            {
                text.GetComponent<Renderer>().sortingOrder = 12;
                foreach (List<TextMesh> strokeList in ObjectivesTextsUIBack)
                {
                    if (strokeList.Contains(text))
                    {
                        strokeList.Remove(text);
                    }
                }
            }
            foreach (List<TextMesh> strokesList in ObjectivesTextsUIBack)
            {
                foreach (TextMesh stroke in strokesList)
                {
                    stroke.GetComponent<Renderer>().sortingOrder = 11;
                }
            }
            // Starts the bar empty, which means at fillBarStart.
            SetScoreBarFill(0);
        }
        /// <summary>
        /// Color that the C image darkening starts from. By default this is TileColors entry 1.
        /// </summary>
        protected virtual Color BarColor()
        {
            return ReferanceHandler.instance.TileColors[1];
        }
        protected virtual void SetRefrances()
        {
            // Without a LevelObjectives instance nothing is handed over, including the GameHandler
            // references.
            if (LevelObjectives.instance == null)
            {
                return;
            }
            LevelObjectives.instance.ObjectivesImagesUI = ObjectivesImagesUI;
            LevelObjectives.instance.ObjectivesImagesVUI = ObjectivesImagesVUI;
            LevelObjectives.instance.ObjectivesTextsUI = ObjectivesTextsUI;
            LevelObjectives.instance.ObjectivesTextsUIBack = ObjectivesTextsUIBack;
            GameHandler.instance.StarsUI = StarsUI;
            GameHandler.instance.MovesText = MovesText;
            // Records the moves text's starting color at hand-off time.
            GameHandler.instance.MovesTextColorStart = MovesText.color;
            GameHandler.instance.TopBar = this;
            Transform[] childs = GetComponentsInChildren<Transform>(true);
            // Each child named Image - Finger gets a FingerScript. The lookup after the loop takes
            // the first one, including inactive ones.
            foreach (Transform child in childs)
            {
                if(child.name.Equals("Image - Finger"))
                {
                    child.gameObject.AddComponent<FingerScript>();
                }
            }
            LevelObjectives.instance.Finger = GetComponentInChildren<FingerScript>(true).gameObject;
            // GetInt returns 0 when the key is missing, so the finger is shown only on the first
            // run, and the saved flag stops it from appearing again.
            if(PlayerPrefs.GetInt("objfinger") != 1)
            {
                PlayerPrefs.SetInt("objfinger", 1);
                LevelObjectives.instance.Finger.SetActive(true);
            }
        }
        public void SetScoreBarFill(float rawFill)
        {
            // Linear map: with fillBarStart 0.1 and FillBarEnd 0.9, rawFill 0.5 gives 0.1 + 0.8 *
            // 0.5 = 0.5. rawFill is not clamped here.
            ScoreBar.fillAmount = fillBarStart + (FillBarEnd - fillBarStart) * rawFill;
        }
    }
}
