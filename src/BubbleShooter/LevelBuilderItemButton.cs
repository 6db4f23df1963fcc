/*
 * A palette item in the level builder. Clicking its child button writes this item's id and sprite
 * into every cell that LevelBuilderMouseInput currently has selected. The front flag targets the
 * front layer and wins over isBack; isBack targets the back layer; with neither set, the main
 * layer is used.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BubbleShooter
{
    public class LevelBuilderItemButton : MonoBehaviour
    {
        /// <summary>
        /// Overwritten in Start with the sprite of this object's Image, so an inspector value is
        /// replaced.
        /// </summary>
        public Sprite sprite;
        public int id;
        public bool front;
        public bool isBack;
        public bool isObjective;
        public Sprite objectiveSprite;

        [Header("objective rules")]
        public int forceMinColors;
        public bool OnlyOnNormalOrBalloon;
        public bool AloneInTile;

        void Start()
        {
            sprite = this.GetComponent<Image>().sprite;
            Button b = this.GetComponentInChildren<Button>();
            b.onClick.RemoveAllListeners();
            b.onClick.AddListener(() =>
            {
                // SelectedCells is read at click time, so the current selection applies, and an
                // empty selection changes nothing.
                foreach (LevelBuilderGridCell cell  in LevelBuilderMouseInput.instance.SelectedCells)
                {
                    if (front)
                    {
                        cell.SetFrontType(id);
                        cell.front.sprite = this.sprite;
                    }
                    else if(isBack)
                    {
                        cell.SetBackType(id);
                        cell.back.sprite = this.sprite;
                    }
                    else
                    {
                        cell.SetMainType(id);
                        cell.main.sprite = this.sprite;
                    }

                }
                
            });
        }
    }
}
