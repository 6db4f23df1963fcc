/*
 * Sets up the in-game top bar. Activate moves it under the Canvas found among the main camera's
 * children, aligns its side groups to the LeftEdge and RightEdge objects, and finds its stars,
 * score bar, score text and four objective slots by exact child names. It then hands the objective
 * lists to LevelObjectives, registers itself as GameHandler.instance.TopBar and shows the finger
 * hint once. SetScoreBarFill maps a 0..1 progress into the bar's usable fill range.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BubbleShooter
{
    public class TopPanel : MonoBehaviour
    {
        public Transform[] StarsUI;

        public Text ScoreText;
        public Image ScoreBar;
        public List<Image> ObjectivesImagesUI;
        public List<TextMesh> ObjectivesTextsUI;
        public List<GameObject> ObjectivesImagesVUI;

        public float fillBarStart;
        public float FillBarEnd = 1;


        void Start()
        {
        }

        /// <summary>
        /// SetUpBar must run before SetRefrances. SetRefrances passes on the lists that SetUpBar
        /// creates, and in the reverse order LevelObjectives would keep the lists that SetUpBar
        /// later replaces.
        /// </summary>
        public void Activate()
        {
            // Requires a Canvas somewhere under the main camera; without one, the call on a null
            // result throws.
            transform.SetParent(Camera.main.GetComponentInChildren<Canvas>().transform);
            gameObject.SetActive(true);
            SetUpBar();
            SetRefrances();
        }

        void SetUpBar()
        {
            // Find searches direct children only. A missing child returns null and the position
            // lines below throw.
            Transform leftParent = transform.Find("LeftParent");
            Transform rightParent = transform.Find("RightParent");

            // Only x is moved to the edge markers; y and z keep their current values.
            leftParent.position = new Vector3(GameObject.Find("LeftEdge").transform.position.x, leftParent.position.y, leftParent.position.z);
            rightParent.position = new Vector3(GameObject.Find("RightEdge").transform.position.x, rightParent.position.y, rightParent.position.z);

            // Rebuilt with four null slots so that Objective1 to Objective4 can be written by
            // index. Values set in the inspector are discarded.
            StarsUI = new Transform[3];
            ObjectivesImagesUI = new List<Image>() { null, null, null, null };
            ObjectivesTextsUI = new List<TextMesh>() { null, null, null, null };
            ObjectivesImagesVUI = new List<GameObject>() { null, null, null, null };
            List<GameObject> objectivesBlacksUI = new List<GameObject>();

            // Includes inactive children, so hidden objectives and check images are still found.
            Transform[] allUI = GetComponentsInChildren<Transform>(true);
            for (int i = 0; i < allUI.Length; i++)
            {
                // If a name occurs more than once, the last match in traversal order wins.
                if (allUI[i].name.Equals("Star1"))
                {
                    StarsUI[0] = allUI[i];
                }
                if (allUI[i].name.Equals("Star2"))
                {
                    StarsUI[1] = allUI[i];
                }
                if (allUI[i].name.Equals("Star3"))
                {
                    StarsUI[2] = allUI[i];
                }
                if (allUI[i].name.Equals("BarFront"))
                {
                    ScoreBar = allUI[i].GetComponent<Image>();
                }
                if (allUI[i].name.Equals("Score - Text"))
                {
                    ScoreText = allUI[i].GetComponent<Text>();
                }
                if (allUI[i].name.Equals("Objective1"))
                {
                    ObjectivesImagesUI[0] = allUI[i].GetComponent<Image>();
                    ObjectivesTextsUI[0] = allUI[i].GetComponentInChildren<TextMesh>();
                }
                if (allUI[i].name.Equals("Objective2"))
                {
                    ObjectivesImagesUI[1] = allUI[i].GetComponent<Image>();
                    ObjectivesTextsUI[1] = allUI[i].GetComponentInChildren<TextMesh>();
                }
                if (allUI[i].name.Equals("Objective3"))
                {
                    ObjectivesImagesUI[2] = allUI[i].GetComponent<Image>();
                    ObjectivesTextsUI[2] = allUI[i].GetComponentInChildren<TextMesh>();
                }
                if (allUI[i].name.Equals("Objective4"))
                {
                    ObjectivesImagesUI[3] = allUI[i].GetComponent<Image>();
                    ObjectivesTextsUI[3] = allUI[i].GetComponentInChildren<TextMesh>();
                }

                // All four check images share one name, so the parent name decides the slot.
                if (allUI[i].name.Equals("Image - V") && allUI[i].parent.name.Equals("Objective1"))
                {
                    ObjectivesImagesVUI[0] = allUI[i].gameObject;
                }
                if (allUI[i].name.Equals("Image - V") && allUI[i].parent.name.Equals("Objective2"))
                {
                    ObjectivesImagesVUI[1] = allUI[i].gameObject;
                }
                if (allUI[i].name.Equals("Image - V") && allUI[i].parent.name.Equals("Objective3"))
                {
                    ObjectivesImagesVUI[2] = allUI[i].gameObject;
                }
                if (allUI[i].name.Equals("Image - V") && allUI[i].parent.name.Equals("Objective4"))
                {
                    ObjectivesImagesVUI[3] = allUI[i].gameObject;
                }

                // Contains matches every parent whose name includes "Objective", so each
                // objective's black layer is collected.
                if (allUI[i].name.Equals("Black") && allUI[i].parent.name.Contains("Objective"))
                {
                    objectivesBlacksUI.Add(allUI[i].gameObject);
                }
            }

            // Every text and check slot must have been found, since a null entry throws here.
            // Texts and checks at 1002 draw above the black layers at 1001.
            foreach (var item in ObjectivesTextsUI)
            {
                item.GetComponent<Renderer>().sortingOrder = 1002;
            }

            foreach (var item in ObjectivesImagesVUI)
            {
                item.GetComponent<Renderer>().sortingOrder = 1002;
            }

            foreach (var item in objectivesBlacksUI)
            {
                item.GetComponent<Renderer>().sortingOrder = 1001;
            }
        }

        void SetRefrances()
        {
            // Without LevelObjectives nothing is registered, not even GameHandler.instance.TopBar.
            if (LevelObjectives.instance == null)
                return;


            LevelObjectives.instance.ObjectivesImagesUI = this.ObjectivesImagesUI;
            LevelObjectives.instance.ObjectivesImagesVUI = this.ObjectivesImagesVUI;
            LevelObjectives.instance.ObjectivesTextsUI = this.ObjectivesTextsUI;
            GameHandler.instance.TopBar = this;

            // Searches inactive children too. A finger object must be present under the panel.
            LevelObjectives.instance.Finger = GetComponentInChildren<FingerScript>(true).gameObject;
            // The key is set to 1 on first display, so the hint shows only once per PlayerPrefs
            // store.
            if (PlayerPrefs.GetInt("objfinger") != 1)
            {
                PlayerPrefs.SetInt("objfinger", 1);
                LevelObjectives.instance.Finger.SetActive(true);
            }
        }

        /// <summary>
        /// With fillBarStart 0.1, FillBarEnd 1 and rawFill 0.5, fill is 0.1 + 0.9*0.5 = 0.55.
        /// rawFill is not clamped here.
        /// </summary>
        public void SetScoreBarFill(float rawFill)
        {
            ScoreBar.fillAmount = fillBarStart + ((FillBarEnd - fillBarStart) * rawFill);
        }
    }
}
