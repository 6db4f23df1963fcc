/*
 * Holds one board cell's grid coordinates, an existence flag and three layer object codes.
 */
using UnityEngine;

namespace BlockBlastTwo
{
    public class TileData 
    {

        public int X;
        public int Y;
        public bool Exist;
        public int BackPlayObject;
        public int MainPlayObject;
        public int FrontPlayObject;
    }
}
