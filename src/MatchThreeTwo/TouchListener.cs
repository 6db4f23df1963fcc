using UnityEngine;

namespace MatchThreeTwo
{
    public class TouchListener : MonoBehaviour
    {
        private Vector3 lastMousePosition;

        void Update()
        {
            Vector3 mousePosition = Input.mousePosition;
            mousePosition.z = 10;
            mousePosition = Camera.main.ScreenToWorldPoint(mousePosition);
            mousePosition.z = 0;

            if (Input.GetMouseButtonDown(0))
            {
                OnMouseDown(mousePosition);
            }
            else if (Input.GetMouseButton(0))
            {
                if (lastMousePosition != mousePosition)
                {
                    OnMouseMoved(mousePosition);
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                OnMouseUp(mousePosition);
            }
        }

        private void OnMouseDown(Vector3 mousePosition)
        {
            lastMousePosition = mousePosition;
            GameHandler.instance.OnTouchDownTile(GetTileFromTouch(mousePosition));
        }

        private void OnMouseMoved(Vector3 mousePosition)
        {
            lastMousePosition = mousePosition;
            GameHandler.instance.OnTouchMoveTile(GetTileFromTouch(mousePosition));
        }

        private void OnMouseUp(Vector3 mousePosition)
        {
            GameHandler.instance.OnTouchUpTile(GetTileFromTouch(mousePosition));
        }

        public static Tile GetTileFromTouch(Vector3 position)
        {
            Tile targetTile = Board.instance.BoardTiles[0][0];
            position.z = targetTile.GetPosition().z;
            for (int i = 0; i < Board.instance.BoardTiles.Count; i++)
            {
                for (int y = 0; y < Board.instance.BoardTiles[i].Count; y++)
                {
                    Tile tile = Board.instance.BoardTiles[i][y];
                    if (Vector3.Distance(position, tile.GetPosition()) < Vector3.Distance(position, targetTile.GetPosition()))
                    {
                        targetTile = tile;
                    }
                }
            }
            if (Vector3.Distance(targetTile.GetPosition(), position) > Board.instance.GetWorldTileSize() * 0.6f)
            {
                targetTile = null;
            }
            return targetTile;
        }
    }
}
