/*
 * Plain per-cell layout record: grid coordinates, whether the cell exists, and its three object
 * layers.
 */
using UnityEngine;
using MatchThreeTwo;


namespace MatchThree
{
    public class TileData
    {
        public int X;
        public int Y;
        public bool Exist;
        public PlayObject.PlayObjectType BackPlayObject;
        public PlayObject.PlayObjectType MainPlayObject;
        public PlayObject.PlayObjectType FrontPlayObject;
    }
}
