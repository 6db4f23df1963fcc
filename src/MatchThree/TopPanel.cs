/*
 * Drives the top bar of the match screen. On Activate it finds its star, move-counter, score-bar
 * and objective widgets by exact child name, then hands them to LevelObjectives and GameHandler.
 * After that, the score bar is driven through SetScoreBarFill.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


namespace MatchThree
{
    public class TopPanel : MonoBehaviour
    {
        public Transform[] StarsUI;
        public Text MovesText;
        public Image ScoreBar;
        public List<Image> ObjectivesImagesUI;
        public List<Text> ObjectivesTextsUI;
        public List<GameObject> ObjectivesImagesVUI;
        
        public float fillBarStart = 0f;
        public float FillBarEnd = 1f;

        void Start()
        {
            
        }

        /// <summary>
        /// SetUpBar must run before SetRefrances, since SetRefrances passes on the references
        /// SetUpBar has just collected.
        /// </summary>
        public void Activate()
        {
            gameObject.SetActive(true);
            SetUpBar();
            SetRefrances();
        }

        void SetUpBar()
        {
            // Any inspector-assigned references are replaced by fresh collections: three star
            // slots and four objective slots holding nulls. A slot stays null when no child has
            // the matching name.
            StarsUI= new Transform[3];
            ObjectivesImagesUI = new List<Image>(){null , null ,null , null};
            ObjectivesTextsUI = new List<Text>(){null , null ,null , null};
            ObjectivesImagesVUI = new List<GameObject>(){null , null ,null , null};
            // The true argument includes inactive children. Names are matched exactly, and the
            // four "Image - V" checkmarks are distinguished only by their parent's name.
            foreach(Transform t in GetComponentsInChildren<Transform>(true))
            {
                if(t.name.Equals("Star1"))
                    StarsUI[0] = t;
                if(t.name.Equals("Star2"))
                    StarsUI[1] = t;
                if(t.name.Equals("Star3"))
                    StarsUI[2] = t;
                if(t.name.Equals("Text - Moves"))
                    MovesText = t.GetComponent<Text>();
                if(t.name.Equals("BarFront"))
                    ScoreBar = t.GetComponent<Image>();
                if(t.name.Equals("Objective1"))
                {
                    ObjectivesImagesUI[0] = t.GetComponent<Image>();
                    ObjectivesTextsUI[0] = t.GetComponentInChildren<Text>();
                }
                if(t.name.Equals("Objective2"))
                {
                    ObjectivesImagesUI[1] = t.GetComponent<Image>();
                    ObjectivesTextsUI[1] = t.GetComponentInChildren<Text>();
                }
                if(t.name.Equals("Objective3"))
                {
                    ObjectivesImagesUI[2] = t.GetComponent<Image>();
                    ObjectivesTextsUI[2] = t.GetComponentInChildren<Text>();
                }
                if(t.name.Equals("Objective4"))
                {
                    ObjectivesImagesUI[3] = t.GetComponent<Image>();
                    ObjectivesTextsUI[3] = t.GetComponentInChildren<Text>();
                }
                if(t.name.Equals("Image - V") && t.parent.name.Equals("Objective1"))
                {
                    ObjectivesImagesVUI[0] = t.gameObject;
                }
                if(t.name.Equals("Image - V") && t.parent.name.Equals("Objective2"))
                {
                    ObjectivesImagesVUI[1] = t.gameObject;
                }
                if(t.name.Equals("Image - V") && t.parent.name.Equals("Objective3"))
                {
                    ObjectivesImagesVUI[2] = t.gameObject;
                }
                if(t.name.Equals("Image - V") && t.parent.name.Equals("Objective4"))
                {
                    ObjectivesImagesVUI[3] = t.gameObject;
                }
                if(t.name.Equals("C"))
                {
                    
                    // Darkens the second tile colour to 55%. Multiplying a Color also scales
                    // alpha, so alpha is reset to 1 to keep the image opaque.
                    Color colr =  ReferanceHandler.instance.TileColors[1];
                    colr *= 0.55f;
                    colr.a = 1;
                    t.GetComponent<Image>().color = colr;
                }
            }
        }

        void SetRefrances()
        {
            // If LevelObjectives.instance is missing, the method returns before any reference
            // reaches GameHandler, so stars, moves text and TopBar stay unset there too.
            if(LevelObjectives.instance == null)
                return;
            LevelObjectives.instance.ObjectivesImagesUI = ObjectivesImagesUI;
            LevelObjectives.instance.ObjectivesImagesVUI = ObjectivesImagesVUI;
            LevelObjectives.instance.ObjectivesTextsUI = ObjectivesTextsUI;
            GameHandler.instance.StarsUI = StarsUI;
            GameHandler.instance.MovesText = MovesText;
            GameHandler.instance.TopBar = this;
        }

        /// <summary>
        /// Maps the 0–1 input onto the fillBarStart–FillBarEnd range: with start 0.1 and end 0.9,
        /// an input of 0.25 gives 0.1 + 0.8 × 0.25 = 0.3.
        /// </summary>
        public void SetScoreBarFill(float rawFill) // 0 - 1 range
        {
            ScoreBar.fillAmount = fillBarStart + (FillBarEnd - fillBarStart) * rawFill;
        }
    }

}
