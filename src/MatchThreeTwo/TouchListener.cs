/*
 * Turns primary mouse-button input into tile events: each frame it converts the pointer to world
 * space and forwards press, drag and release to GameHandler with the cell under the pointer. The
 * board's world rectangle is sampled once in Start and stored statically, and GetTileFromTouch
 * divides it into Board.MaxBoardCells equal cells per axis.
 */
using UnityEngine;

namespace MatchThreeTwo

{
    public class TouchListener : MonoBehaviour
    {
        Vector3 lastMousePosition;

        static Vector3 topRight;
        static Vector3 downLeft;

        void Start()
        {
            initCorners();
        }

        void initCorners()
        {
            RectTransform rectTransform = Board.instance.BoardParent;

            Vector3[] v = new Vector3[4];
            // GetWorldCorners returns corners clockwise from bottom-left, so index 0 is
            // bottom-left and index 2 is top-right.
            rectTransform.GetWorldCorners(v);
            downLeft = v[0];
            topRight = v[2];
        }

        // Update is called once per frame
        void Update()
        {

            Vector3 mousePos = Input.mousePosition;
            // A depth of 10 in front of the camera is needed for ScreenToWorldPoint. z is then
            // flattened to 0, so only x and y matter in comparisons.
            mousePos.z = 10f;
            mousePos = Camera.main.ScreenToWorldPoint(mousePos);
            mousePos.z = 0f;


            if (Input.GetMouseButtonDown(0))
            {
                OnMouseDown(mousePos);
            }
            else if (Input.GetMouseButton(0))
            {
                // Drag events are sent only when the pointer has moved since the last press or
                // move.
                if (lastMousePosition != mousePos)
                {
                    OnMouseMoved(mousePos);
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                OnMouseUp(mousePos);
            }
        }


        void OnMouseDown(Vector3 mousePosition)
        {
            lastMousePosition = mousePosition;
            Tile toucheTile = GetTileFromTouch(mousePosition);

            GameHandler.instance.OnTouchDownTile(toucheTile);
        }

        void OnMouseMoved(Vector3 mousePosition)
        {
            lastMousePosition = mousePosition;
            Tile toucheTile = GetTileFromTouch(mousePosition);
            GameHandler.instance.OnTouchMoveTile(toucheTile);

        }

        void OnMouseUp(Vector3 mousePosition)
        {
            Tile toucheTile = GetTileFromTouch(mousePosition);
            GameHandler.instance.OnTouchUpTile(toucheTile);
        }

        /// <summary>
        /// Returns null outside the board rectangle. Otherwise the index is the distance from the
        /// bottom-left corner divided by the cell size: with a width of 9 and MaxBoardCells 9, each
        /// cell is 1 wide, and x = downLeft.x + 3.4 gives column 3.
        /// </summary>
        public static Tile GetTileFromTouch(Vector3 position)
        {
            if (position.x > topRight.x || position.y > topRight.y || position.x < downLeft.x || position.y < downLeft.y)
                return null;


            float totalx = Mathf.Abs(downLeft.x - topRight.x);
            float totaly = Mathf.Abs(downLeft.y - topRight.y);

            float withOfTile = totalx / Board.MaxBoardCells;
            float heightOfTile = totaly / Board.MaxBoardCells;

            int indexX = (int)(Mathf.Abs(downLeft.x - position.x) / withOfTile);
            int indexY = (int)(Mathf.Abs(downLeft.y - position.y) / heightOfTile);

            return Board.instance.BoardTiles[indexX][indexY];
        }

    }


}
