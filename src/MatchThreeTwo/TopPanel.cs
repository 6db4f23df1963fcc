/*
 * Binds the shared top bar's UI to this game and tints the bar with tile colour 1. Every child
 * named "Image - Finger" gets a FingerScript, and the objectives finger is switched on only while
 * PlayerPrefs "objfinger" is not 1.
 */
using UnityEngine;
namespace MatchThreeTwo
{
    /// <summary>
    /// The top bar of BlockBlastTwo, handing its moves, stars and objective slots to this game's GameHandler and LevelObjectives.
    /// </summary>
    public class TopPanel : BlockBlastTwo.TopPanel
    {
        protected override Color BarColor()
        {
            return ReferanceHandler.instance.TileColors[1];
        }
        protected override void SetRefrances()
        {
            // With no LevelObjectives in the scene, nothing is bound, and that includes
            // GameHandler.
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
            // Captured from the text as it stands in the scene.
            GameHandler.instance.MovesTextColorStart = MovesText.color;
            GameHandler.instance.TopBar = this;
            Transform[] childs = GetComponentsInChildren<Transform>(true);
            foreach (Transform child in childs)
            {
                if(child.name.Equals("Image - Finger"))
                {
                    child.gameObject.AddComponent<FingerScript>();
                }
            }
            // Takes the first FingerScript among the children, inactive ones included.
            LevelObjectives.instance.Finger = GetComponentInChildren<FingerScript>(true).gameObject;
            // The flag is saved before the finger shows, so later bars skip this step.
            if(PlayerPrefs.GetInt("objfinger") != 1)
            {
                PlayerPrefs.SetInt("objfinger", 1);
                LevelObjectives.instance.Finger.SetActive(true);
            }
        }
    }
}
