/*
 * Plays a line-clear stripe: child parts named "left" and "right" fly apart 18 tiles in world
 * space while stretching along x, and the colored child sprites fade out in the second half. Reset
 * caches every child's local position and scale on its first call and restores them on each call,
 * so repeated runs start from the same layout. RunEffect activates, resets, recolors, places and
 * rotates the object, then starts the coroutine. The coroutine holds a shared CounterByReferance
 * only for the first half of the animation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MatchThreeTwo
{
    public class StripesEffect : MonoBehaviour
    {
        Transform left;
        Transform right;

        public float tileSpeed;

        public float scaleM;
        public bool vertical;

        public float debugTileSize;
        public Color debugColorA;
        public Color debugColorB;

        bool cache = false;
        /// <summary>
        /// Filled once by the first Reset and keyed by child transform; the root itself is skipped.
        /// </summary>
        Dictionary<Transform, Vector3> scaleCacheDic = new Dictionary<Transform, Vector3>();
        Dictionary<Transform, Vector3> posCacheDic = new Dictionary<Transform, Vector3>();

        List<SpriteRenderer> colorAList = new List<SpriteRenderer>();
        List<SpriteRenderer> colorBList = new List<SpriteRenderer>();

        void OnEnable()
        {
        }
        public void Reset()
        {
            // The scan, including the root rescale below, runs only once; later calls just restore
            // cached values.
            if (!cache)
            {
                cache = true;
                Transform[] ts = GetComponentsInChildren<Transform>(true);
                foreach (Transform t in ts)
                {
                    if (t == transform) continue;
                    scaleCacheDic.Add(t, t.localScale);
                    posCacheDic.Add(t, t.localPosition);

                    if (t.name.Equals("color_change"))
                    {
                        colorAList.Add(t.GetComponent<SpriteRenderer>());
                    }
                    if (t.name.Equals("color_const"))
                    {
                        colorBList.Add(t.GetComponent<SpriteRenderer>());
                    }
                    if (t.name.Equals("left"))
                    {
                        left = t;
                    }
                    if (t.name.Equals("right"))
                    {
                        right = t;
                    }
                    if (t.name.Equals("SizeRef"))
                    {
                        // Scales the root so the SizeRef sprite's width equals one world tile;
                        // cached child values are local, so they stay valid at this size.
                        transform.localScale *= Board.instance.GetWorldTileSize() / t.GetComponent<SpriteRenderer>().bounds.size.x;
                    }
                }
            }

            foreach (Transform t in scaleCacheDic.Keys)
            {
                t.localPosition = posCacheDic[t];
                t.localScale = scaleCacheDic[t];
            }
        }
        public void RunEffect(Vector3 worldPos, bool vertical, CounterByReferance counter, Color colorA, Color colorB)
        {
            gameObject.SetActive(true);
            Reset();
            foreach (SpriteRenderer s in colorAList)
            {
                s.color = colorA;
            }
            foreach (SpriteRenderer s in colorBList)
            {
                s.color = colorB;
            }

            transform.position = worldPos;
            // Rotating the root turns the stripe for vertical runs; the travel direction itself is
            // chosen separately in RunEffectC.
            transform.localEulerAngles = new Vector3(0, 0, vertical ? 90 : 0);

            StartCoroutine(RunEffectC( vertical, counter, colorA, colorB));
        }
        IEnumerator RunEffectC( bool vertical, CounterByReferance counter, Color colorA, Color colorB)
        {
            if (Board.instance != null)
            {
                debugTileSize = Board.instance.GetWorldTileSize();
            }

            counter.counter++;

            float startTime = Time.time;
            float normalize = 0;
            // Total time covers 18 tiles at tileSpeed seconds each; for tileSpeed 0.05 that is 0.9
            // seconds.
            float duration = tileSpeed * 18f;


            // World positions, so the end points below are offset along world x or y regardless of
            // the root's rotation.
            Vector3 leftPosStart = left.transform.position;
            Vector3 leftScaleStart = left.transform.localScale;
            Vector3 leftScaleEnd = leftScaleStart;
            leftScaleEnd.x *= scaleM;
            Vector3 leftPosEnd = leftPosStart;

            Vector3 rightPosStart = right.transform.position;
            Vector3 rightScaleStart = right.transform.localScale;
            Vector3 rightScaleEnd = rightScaleStart;
            rightScaleEnd.x *= scaleM;
            Vector3 rightPosEnd = rightPosStart;

            if (!vertical)
            {
                leftPosEnd.x -= 18f * debugTileSize;
                rightPosEnd.x += 18f * debugTileSize; 
            }
            else
            {
                leftPosEnd.y -= 18f * debugTileSize;
                rightPosEnd.y += 18f * debugTileSize;
            }

            bool reduceCounter = false;

            while (normalize < 1)
            {
                // Not clamped; the last frame may exceed 1, which Vector3.Lerp and Color.Lerp
                // clamp to the end values.
                normalize = (Time.time - startTime) / duration;

                left.transform.position = Vector3.Lerp(leftPosStart, leftPosEnd, normalize);
                left.transform.localScale = Vector3.Lerp(leftScaleStart, leftScaleEnd, normalize);
                right.transform.position = Vector3.Lerp(rightPosStart, rightPosEnd, normalize);
                right.transform.localScale = Vector3.Lerp(rightScaleStart, rightScaleEnd, normalize);
                // The counter is released once at the halfway point, so waiting code may continue
                // while the fade-out still plays.
                if (normalize >=0.5f && !reduceCounter)
                {
                    reduceCounter = true;
                    counter.counter--;
                }

                if (normalize >0.5f)
                {
                    Color cA0 = colorA;
                    cA0.a = 0;
                    Color cB0 = colorB;
                    cB0.a = 0;
                    foreach (SpriteRenderer s in colorAList)
                    {
                        // normalize * 2 - 1 maps the second half, 0.5 to 1, onto 0 to 1; at
                        // normalize 0.75 the colors are halfway to fully transparent.
                        s.color = Color.Lerp(colorA , cA0, normalize * 2 - 1);
                    }
                    foreach (SpriteRenderer s in colorBList)
                    {
                        s.color = Color.Lerp(colorB , cB0, normalize * 2 - 1);
                    }
                }

                yield return null;
            }

            // Only hides the parts; their moved positions and scales are undone by the next Reset.
            gameObject.SetActive(false);
        }
    }
}
