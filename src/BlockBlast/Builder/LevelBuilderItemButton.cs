/*
 * Applies a level-builder palette item to the board. On Start it caches the sprite of this
 * object's Image and wires the child Button. Each click then writes this item's id and sprite to
 * every cell currently selected in LevelBuilderInput.instance. The layer is chosen by the flags:
 * front sets the sub type and front sprite, isBack sets the back layer, and otherwise the main
 * layer is set.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BlockBlast.Builder
{
    public class LevelBuilderItemButton : MonoBehaviour
    {
        public Sprite sprite;
        public int id;
        public bool front;
        public bool isBack;
        public bool isObjective;
        public Sprite objectiveSprite;
        [Header("objective rules")]
        public int objectivePointer;
        public int objectivePointerB;
        public bool canBeBiggerThanCount;
        public int forceMinColors;
        public bool isFourTile;
        public bool CantBeZero;
        void Start()
        {
            // The sprite is read from this object's own Image at startup, so any value assigned to
            // the field in the inspector is replaced.
            sprite = GetComponent<Image>().sprite;

            var but = GetComponentInChildren<Button>();
            // Clearing the listeners first means a click runs only this handler, even if listeners
            // were set up on the button earlier.
            but.onClick.RemoveAllListeners();
            but.onClick.AddListener(delegate 
            {
                foreach(var x in LevelBuilderInput.instance.SelectedCells)
                {
                    // front is tested before isBack, so a button with both flags set writes only
                    // the sub type and the front sprite.
                    if (front)
                    {
                        x.SetSubType(id);
                        x.front.sprite = sprite;
                    }
                    else if(isBack)
                    {
                        x.SetBackType(id);
                        x.back.sprite = sprite;
                    }
                    else
                    {
                        x.SetMainType(id);
                        x.main.sprite = sprite;
                    }
                }
            });
        }

    }
}
