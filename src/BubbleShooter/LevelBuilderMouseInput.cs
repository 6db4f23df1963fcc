/*
 * Lets the level builder select grid cells either by dragging a rectangle with the left mouse
 * button or through SelectCell for single cells. Update turns the mouse position into world space,
 * stores the drag start on press, and redraws four UI line images as the rectangle outline while
 * the button is held. On release it hides the lines and, two frames later, selects every cell
 * inside the last drawn rectangle. Holding Shift adds to the current selection instead of
 * replacing it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BubbleShooter
{
    public class LevelBuilderMouseInput : MonoBehaviour
    {
        public static LevelBuilderMouseInput instance;
        public Image[] lines;
        private Vector3 mouseDown;
        private Vector3 lastMousePosition;
        private Vector3 topRight;
        private Vector3 bottomLeft;
        public RectTransform canvas;
        public List<LevelBuilderGridCell> SelectedCells = new List<LevelBuilderGridCell>();
        public bool ShiftPressed = false;
        /// <summary>
        /// Set by SelectCell; the next Update clears it and skips all mouse handling for that
        /// frame, so the same click is not also processed as a drag.
        /// </summary>
        public static bool Clicked = false;
        /// <summary>
        /// Frames left before SetSelectedCells runs after a release; zero means nothing is pending,
        /// and the countdown pauses on frames skipped because of Clicked.
        /// </summary>
        int countFramesDelay;
        void Awake()
        {
            instance = this;
        }
        void Update()
        {
            if (Clicked)
            {
                Clicked = false;
            }
            else
            {
                Vector3 mousePosition = Input.mousePosition;
                // ScreenToWorldPoint needs a distance from the camera in z; z is then reset to 0
                // so the position lies in the same plane as the cells.
                mousePosition.z = 10;
                mousePosition = Camera.main.ScreenToWorldPoint(mousePosition);
                mousePosition.z = 0;

                if (Input.GetMouseButtonDown(0))
                {
                    OnMouseDown(mousePosition);
                }
                else if (Input.GetMouseButton(0))
                {
                    // The outline is only rebuilt when the pointer has actually moved since the
                    // last update.
                    if (lastMousePosition != mousePosition)
                    {
                        OnMouseMoved(mousePosition);
                    }
                }
                else if (Input.GetMouseButtonUp(0))
                {
                    OnMouseUp(mousePosition);
                }
                // Sampled every handled frame; SetSelectedCells reads this value when the delayed
                // selection fires.
                ShiftPressed = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
                if (countFramesDelay > 0)
                {
                    countFramesDelay--;
                    if (countFramesDelay == 0)
                    {
                        SetSelectedCells();
                    }
                }
            }
        }
        void OnMouseDown(Vector3 mousePosition)
        {
            mouseDown = mousePosition;
            OnMouseMoved(mousePosition);
        }

        void OnMouseMoved(Vector3 mousePosition)
        {
            lastMousePosition = mousePosition;
            ShowLine();
        }
        void OnMouseUp(Vector3 mousePosition)
        {
            for (int i = 0; i < lines.Length; i++)
            {
                lines[i].gameObject.SetActive(false);
            }
            // The rectangle left in topRight and bottomLeft by the last ShowLine is applied when
            // Update counts this down to zero.
            countFramesDelay = 2;
        }
        void ShowLine()
        {
            // Normalises the two drag points into corners, e.g. a drag from (2,1) to (0,3) gives
            // topRight (2,3) and bottomLeft (0,1).
            topRight = lastMousePosition.y > mouseDown.y ? lastMousePosition : mouseDown;
            topRight.x = lastMousePosition.x > mouseDown.x ? lastMousePosition.x : mouseDown.x;
            bottomLeft = lastMousePosition.y > mouseDown.y ? mouseDown : lastMousePosition;
            bottomLeft.x = lastMousePosition.x > mouseDown.x ? mouseDown.x : lastMousePosition.x;

            // The corners are in world space; the lines are UI images, so they are placed in the
            // canvas's local space.
            Vector3 topRightUI = canvas.InverseTransformPoint(topRight);
            Vector3 bottomLeftUI = canvas.InverseTransformPoint(bottomLeft);

            topRightUI.z = 0;
            bottomLeftUI.z = 0;

            Vector3 size = topRightUI - bottomLeftUI;
            for (int i = 0; i < lines.Length; i++)
            {
                lines[i].gameObject.SetActive(true);
            }
            // Outline thickness in canvas units.
            var lineDepth = 5;

            // lines must hold at least four images: 0 is the top edge, 1 the right, 2 the bottom,
            // 3 the left, each placed at its edge's midpoint and sized to that edge's length.
            lines[0].transform.localPosition = topRightUI - new Vector3(size.x / 2, 0, 0);
            lines[0].rectTransform.sizeDelta = new Vector2(size.x, lineDepth);

            lines[1].transform.localPosition = topRightUI - new Vector3(0, size.y / 2, 0);
            lines[1].rectTransform.sizeDelta = new Vector2(lineDepth, size.y);

            lines[2].transform.localPosition = bottomLeftUI + new Vector3(size.x / 2, 0, 0);
            lines[2].rectTransform.sizeDelta = new Vector2(size.x, lineDepth);

            lines[3].transform.localPosition = bottomLeftUI + new Vector3(0, size.y / 2, 0);
            lines[3].rectTransform.sizeDelta = new Vector2(lineDepth, size.y);
        }
        void SetSelectedCells()
        {
            if (!ShiftPressed)
            {
                foreach (var item in SelectedCells)
                {
                    item.SelectedIndicator.SetActive(false);
                }
                SelectedCells.Clear();
            }
            foreach (var item in LevelBuilderGrid.instance.AllCells)
            {
                if (item == null)
                {
                    continue;
                }
                // Uses strict comparisons in world space, so a cell whose centre lies exactly on
                // an edge is not selected; cells already in the list are not added twice.
                if (item.transform.position.x < topRight.x)
                    if (item.transform.position.x > bottomLeft.x)
                        if (item.transform.position.y < topRight.y)
                            if (item.transform.position.y > bottomLeft.y)
                            {
                                if (!SelectedCells.Contains(item))
                                {
                                    SelectedCells.Add(item);
                                    item.SelectedIndicator.SetActive(true);
                                }
                            }
            }
        }
        /// <summary>
        /// Without Shift the list is cleared first, so the cell is always selected alone; with
        /// Shift a click toggles the cell in or out of the existing selection.
        /// </summary>
        public void SelectCell(LevelBuilderGridCell selectedCell)
        {
            Clicked = true;
            if (!ShiftPressed)
            {
                foreach (var item in SelectedCells)
                {
                    item.SelectedIndicator.SetActive(false);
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
