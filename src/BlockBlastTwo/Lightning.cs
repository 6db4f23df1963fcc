/*
 * Draws one zig-zag bolt from a source point to a target as a chain of stretched sprite segments.
 * Init places the object at the source, grows the segment pool to fit the distance, hides every
 * segment and starts ShowLightning. The coroutine waits for the delay, plays a sound, then redraws
 * the bolt each frame with new random kinks until the duration ends, and finally deactivates the
 * object. When GameHandler.instance.MoveDownSpeed is zero, the wait and the drawing are skipped
 * and the bolt hides at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BlockBlastTwo {
    public class Lightning : MonoBehaviour
    {
        public GameObject lightningPartPrefab;

        /// <summary>
        /// World length per segment, used only to decide how many segments to draw.
        /// </summary>
        public float Size = 0.3f;
        public float MaxWidth = 0.3f;
        public float PartWidth = 0.3f;
        /// <summary>
        /// Fraction of a segment sprite's height added at each end of a segment, and also used to
        /// shift its centre.
        /// </summary>
        public float PositionOffSet=0.3f;

        private int numberOfParts;

        /// <summary>
        /// Pool kept across Init calls. It only grows and is never trimmed.
        /// </summary>
        private List<SpriteRenderer> parts = new List<SpriteRenderer>();
        public Vector3 offSet = Vector3.zero;

        public void Init(Vector3 source,Vector3 target,float duration,float delay)
        {
            transform.position = source;
            float dist = Vector3.Distance(source, target);
            
            // Truncated. A distance of 1.0 with Size 0.3 gives 3 segments.
            numberOfParts = (int)(dist / Size);

            // Hides every segment first, so segments past the new count stay hidden when the bolt
            // gets shorter.
            for (int i = 0; i < parts.Count; i++)
            {
                parts[i].gameObject.SetActive(false);
            }

            for (int i = parts.Count; i <= numberOfParts; i++)
            {
                SpriteRenderer obj = Object.Instantiate(lightningPartPrefab).GetComponentInChildren<SpriteRenderer>();
                obj.transform.SetParent(transform, false);
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;
                obj.gameObject.SetActive(false);
                parts.Add(obj);

            }
            StartCoroutine(ShowLightning(source, target, duration, delay));
        }

        private IEnumerator ShowLightning(Vector3 source, Vector3 target, float duration, float delay)
        {
            if(GameHandler.instance.MoveDownSpeed != 0)
                yield return new WaitForSeconds(delay);


            if (GameHandler.instance.MoveDownSpeed == 0)
            {
                duration = 0;
            }
            

            Audio.instance.playSound("BlockBlast-Lightning", 0.05f);
            var startTime = Time.time;
            // Also stops early if MoveDownSpeed drops to zero while drawing.
            while (Time.time - startTime < duration && GameHandler.instance.MoveDownSpeed != 0)
            {


                // Points local x at the target. Segments are laid out along local x, and kinks go
                // along local y.
                transform.right = (target - transform.position);

                for (int i = 0; i < parts.Count; i++)
                {
                    // Resets the scale so bounds.size.y below reads an unscaled segment height,
                    // not last frame's stretch.
                    parts[i].transform.localScale = Vector3.one;
                }
                float totalDistance = Vector3.Distance(source, target);
                float partDistance = totalDistance / numberOfParts;
                float partSize = parts[0].bounds.size.y;
                Vector3 lastPosition = Vector3.zero;
                // The side flips each segment. Offsets alternate between the ranges 0 to MaxWidth
                // and -MaxWidth to 0, which gives the zig-zag.
                bool lastLeft = Random.Range(0, 2) == 0;
                for (int i = 0; i < numberOfParts; i++)
                {
                    parts[i].gameObject.SetActive(true);

                    Vector3 spawnPosition = lastPosition;
                    float randomOffset = Random.Range(0, lastLeft ? MaxWidth : -MaxWidth);
                    lastLeft = !lastLeft;
                    // The last endpoint is forced to y 0, so the bolt always ends on the line to
                    // the target.
                    Vector3 end = new Vector3(partDistance * (i + 1), (i == numberOfParts - 1) ? 0 : randomOffset, 0);
                    lastPosition = end;

                    // Segment length plus PositionOffSet sprite heights at each end, in units of
                    // sprite height. Example: height 1, length 0.5, PositionOffSet 0.3 gives a y
                    // scale of 1.1.
                    float sizeMultiplier = (Vector3.Distance(spawnPosition, end) + (partSize * (PositionOffSet*2))) / partSize;
                    float widthMultiplier = (PartWidth) / partSize;
                    parts[i].transform.localScale = new Vector3(widthMultiplier, sizeMultiplier, 1);

                    // Places the segment (0.5 - PositionOffSet) of the way from its start to its
                    // end, which is 20% with the default of 0.3.
                    Vector3 newP = spawnPosition - ((spawnPosition - end) * (0.5f - PositionOffSet));
                    parts[i].transform.localPosition = newP;
                    parts[i].transform.localEulerAngles = (offSet + new Vector3(0, 0, AngleBetweenVector2(newP, end)));
                }


                yield return null;
            }

            gameObject.SetActive(false);
        }

        /// <summary>
        /// Vector2.Angle is unsigned (0 to 180). Negating it when vec2 is below vec1 gives a signed
        /// rotation about z.
        /// </summary>
        private float AngleBetweenVector2(Vector2 vec1, Vector2 vec2)
        {
            Vector2 diference = vec2 - vec1;

            float sign = (vec2.y < vec1.y) ? -1.0f : 1.0f;

            return Vector2.Angle(Vector2.right, diference) * sign;
        }
    }
}
