/*
 * Models one cell of a hexagonal level-editor grid, storing three layer type ids (back, main,
 * front) and drawing them as images. Every layer setter stores its id and then redraws through
 * SetGraphics, which looks up sprites by id in LevelBuilderHandler's button array. SetNeighbors
 * reads LevelBuilderGrid's AllCellsDic, so it must run only after every cell is in that table. The
 * static getters then return the stored directional links, which stay null where no neighbor was
 * found.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;

namespace BubbleShooter
{
    public class LevelBuilderGridCell : MonoBehaviour
    {
        public GameObject SelectedIndicator;

        public Image back;
        public Image main;
        public Image front;

        public int IndexX;
        public int IndexY;


        /// <summary>
        /// Layer type ids: 0 means the layer is empty, and values of 1 or more are matched against
        /// item button ids.
        /// </summary>
        public int BackType;
        public int MainType;
        public int FrontType;

        public int validationInt;

        /// <summary>
        /// SetNeighbors appends to this list without clearing it, so calling it twice duplicates
        /// entries.
        /// </summary>
        public List<LevelBuilderGridCell> Neighbors = new List<LevelBuilderGridCell>();
        LevelBuilderGridCell UpLeftN;
        LevelBuilderGridCell UpRightN;
        LevelBuilderGridCell LeftN;
        LevelBuilderGridCell RightN;
        LevelBuilderGridCell DownLeftN;
        LevelBuilderGridCell DownRightN;


        void Start()
        {
            SetGraphics();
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
        public void SetBackType(int type)
        {
            BackType = type;
            SetGraphics();
        }
        public void SetFrontType(int type)
        {
            FrontType = type;
            SetGraphics();
        }
        /// <summary>
        /// Front and back images are hidden when their type is 0. A main type of 0 shows the
        /// editor's empty sprite at alpha 0.3, and any other main type is drawn at alpha 0.8.
        /// </summary>
        public void SetGraphics()
        {
            front.gameObject.SetActive(FrontType != 0);
            back.gameObject.SetActive(BackType != 0);
            main.color = new Color(1, 1, 1, 0.8f);
            if (MainType == 0)
            {
                main.color = new Color(1, 1, 1, 0.3f);
                main.sprite = ReferanceHandler.instance.EditorEmpty;
            }
            LevelBuilderItemButton[] items = LevelBuilderHandler.instance.ButtonsArray;
            // A nonzero id that matches no button leaves that image's previous sprite in place.
            if ((MainType >= 1) || (FrontType >= 1) || (BackType >= 1))
            {
                for (int i = 0; i < items.Length; i++)
                {
                    if ((items[i].id == MainType) && (MainType >= 1))
                    {
                        main.sprite = items[i].sprite;
                    }
                    if ((items[i].id == FrontType) && (FrontType >= 1))
                    {
                        front.sprite = items[i].sprite;
                    }
                    if ((items[i].id == BackType) && (BackType >= 1))
                    {
                        back.sprite = items[i].sprite;
                    }
                }
            }
        }
        /// <summary>
        /// The outer index of AllCellsDic is the column x and the inner index is the row y. The
        /// row-count checks use column x's length for every column.
        /// </summary>
        public void SetNeighbors(int x, int y)
        {
            int offset;
            // Even and odd rows are staggered. Even rows look at columns x and x+1 above and
            // below, and odd rows look at x-1 and x.
            if (y % 2 == 0)
            {
                offset = 0;
            }
            else
            {
                offset = -1;
            }
            int shift;
            if (y % 2 == 0)
            {
                shift = 1;
            }
            else
            {
                shift = 0;
            }
            // Left and right neighbors are on the same row, so only the column bounds are checked.
            if (x > 0)
            {
                Neighbors.Add(LevelBuilderGrid.instance.AllCellsDic[x - 1][y]);
                LeftN = Neighbors[Neighbors.Count - 1];
            }
            if (x < LevelBuilderGrid.instance.AllCellsDic.Count - 1)
            {
                Neighbors.Add(LevelBuilderGrid.instance.AllCellsDic[x + 1][y]);
                RightN = Neighbors[Neighbors.Count - 1];
            }

            // With an even y, shift is 1, so x=0 skips up-left and keeps up-right at [1][y+1].
            // With an odd y, shift is 0, so x=0 skips up-left at column -1 and keeps up-right at
            // [0][y+1].
            if ((x + offset >= shift) && (x + offset < LevelBuilderGrid.instance.AllCellsDic.Count) && (y + 1 < LevelBuilderGrid.instance.AllCellsDic[x].Count))
            {
                Neighbors.Add(LevelBuilderGrid.instance.AllCellsDic[x + offset][y + 1]);
                UpLeftN = Neighbors[Neighbors.Count - 1];
            }
            if ((x + offset + 1 >= shift) && (x + offset + 1 < LevelBuilderGrid.instance.AllCellsDic.Count) && (y + 1 < LevelBuilderGrid.instance.AllCellsDic[x].Count))
            {
                Neighbors.Add(LevelBuilderGrid.instance.AllCellsDic[x + offset + 1][y + 1]);
                UpRightN = Neighbors[Neighbors.Count - 1];
            }
            // The downward links use the same column test as the upward links, and y-1 ≥ 0 guards
            // the bottom row.
            if ((x + offset >= shift) && (x + offset < LevelBuilderGrid.instance.AllCellsDic.Count) && (y - 1 >= 0))
            {
                Neighbors.Add(LevelBuilderGrid.instance.AllCellsDic[x + offset][y - 1]);
                DownLeftN = Neighbors[Neighbors.Count - 1];
            }
            if ((x + offset + 1 >= shift) && (x + offset + 1 < LevelBuilderGrid.instance.AllCellsDic.Count) && (y - 1 >= 0))
            {
                Neighbors.Add(LevelBuilderGrid.instance.AllCellsDic[x + offset + 1][y - 1]);
                DownRightN = Neighbors[Neighbors.Count - 1];
            }
        }
        /// <summary>
        /// These static getters return whatever SetNeighbors stored, which is null for an edge cell
        /// or before SetNeighbors has run.
        /// </summary>
        public static LevelBuilderGridCell GetUpLeftN(LevelBuilderGridCell cur)
        {
            return cur.UpLeftN;
        }
        public static LevelBuilderGridCell GetDownLeftN(LevelBuilderGridCell cur)
        {
            return cur.DownLeftN;
        }
        public static LevelBuilderGridCell GetLeftN(LevelBuilderGridCell cur)
        {
            return cur.LeftN;
        }
        public static LevelBuilderGridCell GetRightN(LevelBuilderGridCell cur)
        {
            return cur.RightN;
        }
        public static LevelBuilderGridCell GetUpRightN(LevelBuilderGridCell cur)
        {
            return cur.UpRightN;
        }
        public static LevelBuilderGridCell GetDownRightN(LevelBuilderGridCell cur)
        {
            return cur.DownRightN;
        }


    }
}
