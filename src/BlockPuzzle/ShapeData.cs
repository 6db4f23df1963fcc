/*
 * Builds a random block shape as a list of cell offsets. One of ten fixed layouts is picked, then
 * flipped on each axis and mirrored across the diagonal at random, giving up to eight
 * orientations. The cell at (0,0) stays at the origin under every transform, so it acts as the
 * anchor. The other cells may end up at negative offsets.
 */
using UnityEngine;

namespace BlockPuzzle
{
    public class ShapeData
    {
        /// <summary>
        /// Cell offsets relative to the anchor cell. The constructor keeps the given array
        /// reference, not a copy.
        /// </summary>
        public Vector2Int[] indexes;

        public ShapeData(Vector2Int[] indexes)
        {
            this.indexes = indexes;
        }

        /// <summary>
        /// Each call builds new arrays, so the in-place edits below never affect another shape.
        /// </summary>
        public static ShapeData GetShapeData()
        {
            // Integer Random.Range excludes the upper bound, giving 0 to 9. Every value has a
            // case, so resultData is never null after the switch.
            int shapeTypeIndex = Random.Range(0, 10);
            ShapeData resultData = null;
            switch (shapeTypeIndex)
            {
                case 0:
                    resultData = new ShapeData(new Vector2Int[] {
                        new Vector2Int(0,0),
                    });
                    break;
                case 1:
                    resultData = new ShapeData(new Vector2Int[] {
                        new Vector2Int(0,0),
                        new Vector2Int(1,0),
                    });
                    break;
                case 2:
                    // Four cells in a row; case 3 has five.
                    resultData = new ShapeData(new Vector2Int[]{
                        new Vector2Int(0,0),
                        new Vector2Int(1,0),
                        new Vector2Int(2,0),
                        new Vector2Int(3,0),
                    });
                    break;
                case 3:
                    resultData = new ShapeData(new Vector2Int[]{
                        new Vector2Int(0,0),
                        new Vector2Int(1,0),
                        new Vector2Int(2,0),
                        new Vector2Int(3,0),
                        new Vector2Int(4,0),
                    });
                    break;
                case 4:
                    // Three-cell corner.
                    resultData = new ShapeData(new Vector2Int[]{
                        new Vector2Int(0,0),
                        new Vector2Int(1,0),
                        new Vector2Int(1,1),
                    });
                    break;
                case 5:
                    // Five-cell corner: three cells along x, then two more going up from the end.
                    resultData = new ShapeData(new Vector2Int[]{
                        new Vector2Int(0,0),
                        new Vector2Int(1,0),
                        new Vector2Int(2,0),
                        new Vector2Int(2,1),
                        new Vector2Int(2,2),
                    });
                    break;
                case 6:
                    // 2x2 square; case 7 below is a 3x3 square.
                    resultData = new ShapeData(new Vector2Int[]{
                        new Vector2Int(0,0),
                        new Vector2Int(1,0),
                        new Vector2Int(0,1),
                        new Vector2Int(1,1),
                    });
                    break;
                case 7:
                    resultData = new ShapeData(new Vector2Int[]{
                        new Vector2Int(0,0),
                        new Vector2Int(1,0),
                        new Vector2Int(2,0),
                        new Vector2Int(0,1),
                        new Vector2Int(1,1),
                        new Vector2Int(2,1),
                        new Vector2Int(0,2),
                        new Vector2Int(1,2),
                        new Vector2Int(2,2),
                    });
                    break;
                case 8:
                    // T shape: a row of three with one cell above the middle.
                    resultData = new ShapeData(new Vector2Int[]{
                        new Vector2Int(0,0),
                        new Vector2Int(1,0),
                        new Vector2Int(2,0),
                        new Vector2Int(1,1),
                    });
                    break;
                case 9:
                    // Four-cell step: two cells, then two more shifted up one and over one.
                    resultData = new ShapeData(new Vector2Int[]{
                        new Vector2Int(0,0),
                        new Vector2Int(1,0),
                        new Vector2Int(1,1),
                        new Vector2Int(2,1),
                    });
                    break;
            }
            Vector2Int middleOffset = new Vector2Int(Random.Range(-1, 2), Random.Range(-1, 2));
            // Each flag is a coin toss, since integer Random.Range(0, 2) returns 0 or 1.
            bool horrizontalFlip = Random.Range(0, 2) == 1;
            bool verticalFlip = Random.Range(0, 2) == 1;
            bool flipDiagonal = Random.Range(0, 2) == 1;
            for (int i = 0; i < resultData.indexes.Length; i++)
            {
                Vector2Int index = resultData.indexes[i];
                // verticalFlip negates x, horrizontalFlip negates y, and the swap is applied last.
                // For example, (1,0) with verticalFlip and flipDiagonal becomes (-1,0) and then
                // (0,-1).
                if (verticalFlip)
                {
                    index.x *= -1;
                }
                if (horrizontalFlip)
                {
                    index.y *= -1;
                }
                if (flipDiagonal)
                {
                    index = new Vector2Int(index.y, index.x);
                }
                // Vector2Int is a struct, so the edited copy must be written back into the array.
                resultData.indexes[i] = index;
            }
            return resultData;
        }
    }
}
