/*
 * Static helpers that scale a sprite to the grid's ball size and measure the signed direction
 * angle from one point to another.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BubbleShooter
{
    public class GraphicHelper
    {
        /// <summary>
        /// Returns a uniform x/y scale, with z 0, that makes the sprite's width equal
        /// GameGrid.BallRadius times multiply. Example: radius 0.5, multiply 2 and sprite width 0.5
        /// give a scale of 2.
        /// </summary>
        public static Vector3 GetScaleToBallSize(Sprite  referanceSprite,float multiply = 1)
        {
            float ballDiameter = GameGrid.instance.BallRadius * multiply;
            float scaleX = ballDiameter / referanceSprite.bounds.size.x;
            return new Vector3(scaleX, scaleX, 0);
        }

        /// <summary>
        /// Angle in degrees of the direction from vec1 to vec2, measured from the positive x axis
        /// and negated when vec2 is below vec1, so it ranges from -180 to 180. Example: (0,0) to
        /// (0,-1) gives -90.
        /// </summary>
        public static float AngleBetweenVector2(Vector2 vec1, Vector2 vec2)
        {
            Vector2 diference = vec2 - vec1;
            float sign = (vec2.y < vec1.y) ? -1.0f : 1.0f;
            return Vector2.Angle(Vector2.right, diference) * sign;
        }
    }
}
