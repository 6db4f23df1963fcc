/*
 * Holds one border piece to create: its world position, the tile index it belongs to and which
 * side of that tile it is on.
 */
using UnityEngine;

namespace MatchThreeTwo
{
    public class BorderCreationData
    {
        public BType Btype;
        public Vector3 position;
        public Vector2Int tileIndex;

        public BorderCreationData(Vector3 pos, Vector2Int index, BType type)
        {
            position = pos;
            tileIndex = index;
            Btype = type;
        }

        public enum BType
        {
            UP,
            DOWN,
            LEFT,
            RIGHT
        }
    }
}
