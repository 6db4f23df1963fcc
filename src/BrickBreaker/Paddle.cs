/*
 * Moves the paddle horizontally toward the pointer while the left mouse button is held, at most
 * Speed units per second. The paddle is clamped so it stays inside BricksHandler's WorldWidth. Its
 * width is a multiple of the brick width, set in Start and again whenever the public field a is
 * given a size code.
 */
using BrickBreaker;

using UnityEngine;
namespace BrickBreaker
{
    public class Paddle : MonoBehaviour
    {
        float Size;
        public float Speed;
        /// <summary>
        /// Size code applied in LateUpdate: 0, 1 and 2 give 2, 3 and 4 brick widths, and larger
        /// codes give one. After use it is set back to -1, meaning no pending change.
        /// </summary>
        public int a;
        void Start()
        {
            ChangeSize(1);
        }

        void Update()
        {
            Vector3 mousePosition = Input.mousePosition;
            mousePosition.z = 10;
            mousePosition = Camera.main.ScreenToWorldPoint(mousePosition);
            mousePosition.z = 0;
            if (Input.GetMouseButton(0))
            {
                MoveTo(checkBounds(ref mousePosition.x), true);
            }
        }

        void MoveTo(float x, bool stopAtTarget = false)
        {
            if (Mathf.Abs(transform.position.x - x) < 0.05f)
                return;
            var sp = stopAtTarget ? Mathf.Min(Speed * Time.deltaTime, Mathf.Abs(transform.position.x - x)) : Speed * Time.deltaTime;
            var t = transform.position;
            t.x += x > t.x ? sp : -sp;
            t.x = checkBounds(ref t.x);
            transform.position = t;
        }

        float checkBounds(ref float x)
        {
            if (x < -BricksHandler.instnace.WorldWidth * 0.5f + Size * 0.5f)
                x = -BricksHandler.instnace.WorldWidth * 0.5f + Size * 0.5f;
            if (x > BricksHandler.instnace.WorldWidth * 0.5f - Size * 0.5f)
                x = BricksHandler.instnace.WorldWidth * 0.5f - Size * 0.5f;
            return x;
        }
        void LateUpdate()
        {
            if (a > -1)
            {
                ChangeSize(a);
                a = -1;
            }
        }
        void ChangeSize(int size)
        {
            Size = BricksHandler.instnace.BrickSize.x;
            switch (size)
            {
                case 0:
                    Size *= 2;
                    break;
                case 1:
                    Size *= 3;
                    break;
                case 2:
                    Size *= 4;
                    break;
            }
            var t = transform.localScale;
            t.x *= Size / GetComponent<SpriteRenderer>().bounds.size.x;
            transform.localScale = t;
            // The scale is multiplied by the ratio of target to current width. This small move is
            // larger than MoveTo's 0.05 dead zone, so MoveTo runs and re-clamps the paddle using
            // the new Size.
            MoveTo(transform.position.x - 0.06f);

        }
    }
}
