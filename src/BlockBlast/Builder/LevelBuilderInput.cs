/*
 * Implements drag-rectangle selection of level builder cells. A left-button drag draws a rectangle
 * from four UI line images on the canvas. Shortly after release, the cells whose world positions
 * lie strictly inside the rectangle are selected. Holding Shift adds to the existing selection
 * instead of replacing it. Single-cell clicks go through SelectCell, which sets the static Clicked
 * flag so that the next Update skips its mouse handling.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BlockBlast.Builder
{
    public class LevelBuilderInput : MonoBehaviour
    {
        public static LevelBuilderInput instance;

        /// <summary>
        /// The edge images in order top, right, bottom, left, as ShowLine positions them; at least
        /// four are needed.
        /// </summary>
        public Image[] lines;
        /// <summary>
        /// World-space anchor of the current drag, set on press.
        /// </summary>
        Vector3 mouseDown;
        Vector3 lastMousePosition;
        /// <summary>
        /// The corners of the last drawn rectangle, kept in world space so that SetSelectedCells
        /// can test cell positions against them after the lines are hidden.
        /// </summary>
        Vector3 topRight;
        Vector3 bottomLeft;
        public RectTransform canvas;
        public List<LevelBuilderCell> SelectedCells = new List<LevelBuilderCell>();
        public bool ShiftPressed;
        public static bool Clicked;

        void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// Frames left until the drag selection is applied; 0 means nothing is pending.
        /// </summary>
        int countFramesDelay;
        void Update()
        {
            // Consuming the flag skips mouse, Shift and countdown processing for this whole frame.
            if (Clicked)
            {
                Clicked = false;
                return;
            }
            Vector3 mousePosition = Input.mousePosition;
            // Uses z = 10 as the depth for ScreenToWorldPoint, then flattens to 0 so later
            // position comparisons ignore depth.
            mousePosition.z = 10;
            mousePosition = Camera.main.ScreenToWorldPoint(mousePosition);
            mousePosition.z = 0;

            if (Input.GetMouseButtonDown(0))
            {
                OnMouseDown(mousePosition);
            }
            else if (Input.GetMouseButton(0))
            {
                // Redraws only when the pointer actually moved.
                if (lastMousePosition != mousePosition)
                {
                    OnMouseMoved(mousePosition);
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                OnMouseUp(mousePosition);
            }
            ShiftPressed = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);

            if (countFramesDelay > 0)
            {
                countFramesDelay--;
                // Release sets 2 and the same Update lowers it to 1. The selection therefore runs
                // on the next frame, unless a Clicked frame pauses the countdown.
                if (countFramesDelay == 0)
                {
                    SetSelectedCells();
                }
            }

        }

        void OnMouseDown(Vector3 mousePosition)
        {
            mouseDown = mousePosition;
            // Draws a zero-size rectangle at the press point right away.
            OnMouseMoved(mousePosition);
          
        }
        void OnMouseMoved(Vector3 mousePosition)
        {
            lastMousePosition = mousePosition;
            ShowLine();
        }
        void OnMouseUp(Vector3 mousePosition)
        {
            foreach (var item in lines)
            {
                item.gameObject.SetActive(false);
            }          
            countFramesDelay = 2;
        }

        void ShowLine()
        {
            // Corners take the per-axis max and min of the anchor and the pointer; for example,
            // anchor (2,1) and pointer (0,3) give topRight (2,3) and bottomLeft (0,1).
            topRight = lastMousePosition.y > mouseDown.y ? lastMousePosition : mouseDown;
            topRight.x = lastMousePosition.x > mouseDown.x ? lastMousePosition.x : mouseDown.x;
            bottomLeft = lastMousePosition.y > mouseDown.y ? mouseDown : lastMousePosition;
            bottomLeft.x = lastMousePosition.x > mouseDown.x ? mouseDown.x : lastMousePosition.x;
            // Converts the corners to canvas-local space so that the line images can be placed and
            // sized in UI units.
            Vector3 WidthHigh = canvas.InverseTransformPoint(topRight);
            Vector3 start = canvas.InverseTransformPoint(bottomLeft);
            WidthHigh.z = 0;
            start.z = 0;
            Vector3 localScale = WidthHigh - start;
            foreach (var item in lines)
            {
                item.gameObject.SetActive(true);

            }           
            // Edge thickness is in canvas units; each edge is centered on its side, with its
            // length taken from the rectangle size.
            int Thick = 5;
            lines[0].transform.localPosition = WidthHigh - new Vector3(localScale.x / 2, 0, 0);
            lines[0].rectTransform.sizeDelta = new Vector2(localScale.x, Thick);
            lines[1].transform.localPosition = WidthHigh - new Vector3(0, localScale.y / 2, 0);
            lines[1].rectTransform.sizeDelta = new Vector2(Thick, localScale.y);

            lines[2].transform.localPosition = start + new Vector3(localScale.x / 2, 0, 0);
            lines[2].rectTransform.sizeDelta = new Vector2(localScale.x, Thick);
            lines[3].transform.localPosition = start + new Vector3(0, localScale.y / 2, 0);
            lines[3].rectTransform.sizeDelta = new Vector2(Thick, localScale.y);
        }


        void SetSelectedCells()
        {
            // Without Shift, the old selection is cleared before the rectangle is applied, so a
            // click with no drag empties it.
            if (!ShiftPressed)
            {
                foreach (var selectedCell in SelectedCells)
                {
                    selectedCell.SelectedIndicator.SetActive(false);
                }
                SelectedCells.Clear();
            }
            foreach (var cell in LevelBuilderHandler.instance.AllCells)
            {
                if (cell == null)
                {
                    continue;
                }
                // The comparisons are strict, so a cell exactly on an edge is excluded and a
                // zero-size rectangle selects nothing.
                if (cell.transform.position.x < topRight.x && cell.transform.position.x > bottomLeft.x)
                {
                    if (cell.transform.position.y < topRight.y && cell.transform.position.y > bottomLeft.y)
                    {
                        if (!SelectedCells.Contains(cell))
                        {
                            SelectedCells.Add(cell);
                            cell.SelectedIndicator.SetActive(true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Toggles one cell. Without Shift the list is cleared first, so the clicked cell is always
        /// added; with Shift, clicking a selected cell removes it.
        /// </summary>
        public void SelectCell(LevelBuilderCell selectedCell)
        {
            Clicked = true;
            if (!ShiftPressed)
            {
                foreach (var cell in SelectedCells)
                {
                    cell.SelectedIndicator.SetActive(false);
                }
                SelectedCells.Clear();
            }
            if (!SelectedCells.Contains(selectedCell))
            {
                SelectedCells.Add(selectedCell);
                selectedCell.SelectedIndicator.SetActive(true);
            }
            else
            {
                SelectedCells.Remove(selectedCell);
                selectedCell.SelectedIndicator.SetActive(false);
            }

        }
    }
}
