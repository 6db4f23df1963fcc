/*
 * Represents one clickable cell of the level editor grid. Each cell stores a main, sub and back
 * type id, keeps its three images in step with those ids, and adds itself to the editor input's
 * shared selection when clicked. Sprites for ids above 1 are looked up among the scene's
 * LevelBuilderItemButton objects, which are found once and shared by every cell.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BlockBlast.Builder
{
    public class LevelBuilderCell : MonoBehaviour
    {
        public GameObject SelectedIndicator;

        public Image main;
        public Image front;
        public Image back;

        public int IndexX;
        public int IndexY;

        public int MainType;
        public int SubType;
        public int BackType;
        /// <summary>
        /// Static, so the scene search runs only in the first cell's Start; every later cell reuses
        /// the result.
        /// </summary>
        private static LevelBuilderItemButton[] array;

        public override string ToString() => IndexX + "," + IndexY + " m = " + MainType + " s = " + SubType + " b = " + BackType;

        private void Start()
        {
            if (array == null)
            {
                array = FindObjectsOfType<LevelBuilderItemButton>();
            }
            SetGraphics();
        }

        /// <summary>
        /// Without Shift held, the current selection is cleared and hidden first; with Shift held,
        /// the click adds to it. The Contains check stops a cell being added twice.
        /// </summary>
        public void OnClick()
        {
            if (!LevelBuilderInput.instance.ShiftPressed)
            {
                foreach (LevelBuilderCell cell in LevelBuilderInput.instance.SelectedCells)
                {
                    cell.SelectedIndicator.SetActive(false);
                }
                LevelBuilderInput.instance.SelectedCells.Clear();
            }

            if (!LevelBuilderInput.instance.SelectedCells.Contains(this))
            {
                LevelBuilderInput.instance.SelectedCells.Add(this);
                SelectedIndicator.SetActive(true);
                LevelBuilderInput.Clicked = true;
            }
        }

        public void SetIndexes(int x, int y)
        {
            IndexX = x;
            IndexY = y;
        }

        public void SetMainType(int type)
        {
            MainType = type;
            SetGraphics();
        }

        /// <summary>
        /// An empty cell (MainType 0) cannot carry a sub type, so any value is forced to 0;
        /// SetBackType keeps the same rule.
        /// </summary>
        public void SetSubType(int type)
        {
            if (MainType == 0)
            {
                SubType = 0;
            }
            else
            {
                SubType = type;
            }
            SetGraphics();
        }

        public void SetBackType(int type)
        {
            if (MainType == 0)
            {
                BackType = 0;
            }
            else
            {
                BackType = type;
            }
            SetGraphics();
        }

        /// <summary>
        /// Type ids 0 and 1 use the built-in empty sprite with a tint: faint grey when empty, and
        /// light grey when 1, made half transparent if a back layer is present. Ids above 1 take
        /// the sprite of the item button whose id matches.
        /// </summary>
        public void SetGraphics()
        {
            front.gameObject.SetActive(SubType != 0);
            back.gameObject.SetActive(BackType != 0);
            
            main.color = Color.white;
            front.color = Color.white;
            back.color = Color.white;

            if (SubType == 0)
            {
                // Layers with type 0 are also made fully transparent, as well as deactivated.
                front.color = new Color(0, 0, 0, 0);
            }

            if (BackType == 0)
            {
                back.color = new Color(0, 0, 0, 0);
            }

            if (MainType == 0)
            {
                main.color = new Color(0.5f, 0.5f, 0.5f, 0.2f);
                main.sprite = ReferanceHandler.instance.EditorEmpty;
            }
            else if (MainType == 1)
            {
                main.color = new Color(0.8f, 0.8f, 0.8f, BackType > 0 ? 0.5f : 1);
                main.sprite = ReferanceHandler.instance.EditorEmpty;
            }

            // Only ids above 1 have button sprites, so the search is skipped when all three ids
            // are 0 or 1.
            if (MainType > 1 || SubType > 1 || BackType > 1)
            {
                for (int i = 0; i < array.Length; i++)
                {
                    if (array[i].id == MainType && MainType > 1)
                    {
                        main.sprite = array[i].sprite;
                    }

                    if (array[i].id == SubType && SubType > 1)
                    {
                        front.sprite = array[i].sprite;
                    }

                    if (array[i].id == BackType && BackType > 1)
                    {
                        back.sprite = array[i].sprite;
                    }
                }
            }
        }
    }
}
