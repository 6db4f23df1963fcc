/*
 * Holds the pixel coordinates of one connected template region and paints them as an opaque white
 * shape in a texture, used as a mask sprite.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MatchThreeTwo
{
    public class BreakShape
    {
        public int yStart;
        public List<Vector2Int> pixels = new List<Vector2Int>();


        /// <summary>
        /// Clears a 256 by 256 texture to transparent, sets each stored coordinate to opaque white,
        /// then calls Apply to upload the result.
        /// </summary>
        public Texture2D CreateTexture()
        {
            var texture = new Texture2D(256, 256);
            for (int Y = 0; Y < 256; Y++)
            {
                for (int X = 0; X < 256; X++)
                {
                    texture.SetPixel(X, Y, new Color(0, 0, 0, 0));
                }
            }

            for (int i = 0; i < pixels.Count; i++)
            {
                texture.SetPixel(pixels[i].x, pixels[i].y, new Color(1, 1, 1, 1));
            }

            texture.Apply();

            return texture;
        }
    }
}
