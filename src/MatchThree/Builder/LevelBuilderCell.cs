/*
 * Represents one clickable cell in the level editor grid, holding its grid position and integer
 * main and sub types. It also manages whether the cell belongs to the editor's shared selection
 * list. Clicks add the cell to that selection, clearing it first unless shift is held. Each type
 * change redraws the cell's images from a shared sprite set.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MatchThree.Builder
{
	public class LevelBuilderCell : MonoBehaviour 
	{
        public GameObject SelectedIndicator;
        public Image main;
        public Image front;
        public int IndexX;
        public int IndexY;

        public int MainType;
        public int SubType;

        void Start() 
        {
            SetGraphics();
        }

        /// <summary>
        /// Without shift, every other selected cell is unhighlighted and the list is emptied. The
        /// cell is then added, and the Clicked flag is set only when the cell was not already
        /// selected.
        /// </summary>
        public void OnClick()
        {
           if(LevelBuilderInput.instance.ShiftPressed == false)
           {
               foreach(LevelBuilderCell cell in LevelBuilderInput.instance.SelectedCells)
               {
                   cell.SelectedIndicator.SetActive(false);
               }
               LevelBuilderInput.instance.SelectedCells.Clear();
           }

           if(LevelBuilderInput.instance.SelectedCells.Contains(this) == false)
           {
                LevelBuilderInput.instance.SelectedCells.Add(this);
                SelectedIndicator.SetActive(true);
                LevelBuilderInput.Clicked = true;
          }
        }


        public void SetIndexes(int x , int y)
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
        /// A cell with main type 0 never keeps a sub type; any value passed is stored as 0.
        /// </summary>
        public void SetSubType(int type)
        {
            if(MainType == 0)
            {
                SubType = 0;

            }
            else
            {
                SubType = type;

            }
            SetGraphics();
        }

        /// <summary>
        /// The front image shows only for a non-zero sub type. The colour is reset to white first
        /// so a grey tint from types 0 or 1 doesn't remain. Main types 2 to 6 keep whatever sprite
        /// is already set.
        /// </summary>
        public void SetGraphics()
        {
            front.gameObject.SetActive(SubType == 0 ? false : true);

            main.color = Color.white;
            if (MainType == 0)
            {
                main.color = new Color(0.5f,0.5f,0.5f,0.2f);
                main.sprite = ReferanceHandler.instance.EditorEmpty;
            }
            if (MainType == 1)
            {
                main.color = new Color(0.8f,0.8f,0.8f,1);
                main.sprite = ReferanceHandler.instance.EditorEmpty;
            }
            if (MainType == 7)
            {
                main.sprite = ReferanceHandler.instance.Box;
            }
            if(MainType == 8)
            {
                main.sprite = ReferanceHandler.instance.IceBlock;
            }
            if(MainType == 9)
            {
                main.sprite = ReferanceHandler.instance.JellyFrame;
            }
            if(MainType == 10)
            {
                main.sprite = ReferanceHandler.instance.Ice;
            }
            if(MainType == 11)
            {
                main.sprite = ReferanceHandler.instance.Lock;
            }
            if(MainType == 12)
            {
                main.sprite = ReferanceHandler.instance.Cloud;
            }
            if(MainType == 13)
            {
                // Uses the first mission-key sprite.
                main.sprite = ReferanceHandler.instance.MissionKey [0];
            }
            

        }
    }
}
