/*
 * Plain record pairing a world position and tile grid index with the side of the tile a border
 * belongs to.
 */
using UnityEngine;
namespace BlockBlastTwo
{
    public class BorderCreationData
    {
        public enum BType { UP, DOWN, LEFT, RIGHT }
        public BType Btype;
        public Vector3 position;
        public Vector2Int tileIndex;

        public BorderCreationData(Vector3 pos, Vector2Int index, BType type)
        {
            this.position = pos;
            this.tileIndex = index;
            this.Btype = type;
        } 
    }
}
