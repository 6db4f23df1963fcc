/*
 * Converts board tile sizes and grid coordinates into sprite scales and local or world positions.
 * Each lookup uses BlockBlastTwo.Board.instance when it exists and otherwise
 * MatchThreeTwo.Board.instance.
 */
using UnityEngine;
using UnityEngine.UI;
using MatchThreeTwo;

namespace BlockBlastTwo
{
    public class GraphicHelper
    {
        /// <summary>
        /// Falls back to the MatchThreeTwo board only when the BlockBlastTwo board instance is
        /// null.
        /// </summary>
        static float GetTileSize()
        {
            if (BlockBlastTwo.Board.instance != null)
                return BlockBlastTwo.Board.instance.GetTileSize();
            else
                return MatchThreeTwo.Board.instance.GetTileSize();
        }

        static float GetWorldTileSize()
        {
            if (BlockBlastTwo.Board.instance != null)
                return BlockBlastTwo.Board.instance.GetWorldTileSize();
            else
                return MatchThreeTwo.Board.instance.GetWorldTileSize();
        }

        static RectTransform GetBoardParent()
        {
            if (BlockBlastTwo.Board.instance != null)
                return BlockBlastTwo.Board.instance.BoardParent;
            else
                return MatchThreeTwo.Board.instance.BoardParent;
        }

        public static Vector3 GetScaleToTileSize(Sprite referanceSprite, float sizeMultiplyVal = 1f)
        {
            float size = GetTileSize() * sizeMultiplyVal;
            // Uniform scale that makes the sprite's width fill the tile: tile 100, multiplier 1
            // and sprite width 2 give 50 on x and y, with 0 on z.
            float scale = size / referanceSprite.bounds.size.x;
            return new Vector3(scale, scale, 0);
        }

        public static Vector3 GetScaleToTileSizeWorld(Sprite referanceSprite, float sizeMultiplyVal = 1f)
        {
            float size = GetWorldTileSize() * sizeMultiplyVal;
            float scale = size / referanceSprite.bounds.size.x;
            return new Vector3(scale, scale, 0);
        }

        public static Vector3 GetPositionInBoardLocal(int x, int y)
        {
            float tileSize = GetTileSize();
            // The board parent's center is the origin, so tiles are laid out from its left and
            // bottom edges; with width 800 and tile 100, x = 0 gives -400 + 50 = -350, the first
            // tile's center.
            float xPos = (-GetBoardParent().sizeDelta.x / 2) + (((tileSize * x)) + (tileSize * 0.5f));
            float yPos = (-GetBoardParent().sizeDelta.y / 2) + (((tileSize * y)) + (tileSize * 0.5f));
            // z is (12 - y) * 0.01, so row 0 gets 0.12 and row 12 gets 0, putting lower rows at
            // larger z.
            Vector3 zOverride = new Vector3(0,0,(12 - y) * 0.01f); 
            return new Vector3(xPos, yPos) + zOverride;
        }


        public static Vector3 GetPositionInBoardWorld(int x, int y)
        {
            // Same tile center, moved into world space through the board parent's transform.
            return GetBoardParent().TransformPoint(GetPositionInBoardLocal(x, y));
        }
    }
}
