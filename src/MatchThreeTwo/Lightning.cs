/*
 * Draws one zigzag bolt from a source to a target as a chain of stretched sprite segments. Init
 * sizes a reusable segment pool from the distance and starts ShowLightning. After a delay,
 * ShowLightning rebuilds the zigzag with new random offsets every frame until the duration ends,
 * then hides the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MatchThreeTwo
{
    public class Lightning : MonoBehaviour
    {
        public float Size = 0.3f;
        public float MaxWidth = 0.3f;
        public float PartWidth = 0.3f;
        public float PositionOffSet = 0.3f;
        public Vector3 offSet = Vector3.zero;
        public GameObject lightningPartPrefab;
        int numberOfParts;
        private List<SpriteRenderer> parts = new List<SpriteRenderer>();
        public void Init(Vector3 source, Vector3 target, float duration, float delay)
        {
            transform.position = source;
            float totalDistance = Vector3.Distance(source, target);
            // The cast truncates, so a distance of 1.0 with Size 0.3 gives 3 segments.
            numberOfParts = (int)(totalDistance / Size);
            for (int i = 0; i < parts.Count; i++)
            {
                parts[i].gameObject.SetActive(false);
            }
            // The pool grows to numberOfParts + 1 entries and never shrinks; new segments start
            // hidden.
            for (int i = parts.Count; i <= numberOfParts; i++)
            {
                var newPart = Instantiate(lightningPartPrefab).GetComponentInChildren<SpriteRenderer>();
                newPart.transform.SetParent(this.transform, false);
                newPart.transform.localPosition = Vector3.zero;
                newPart.transform.localScale = Vector3.one;
                newPart.gameObject.SetActive(false);
                parts.Add(newPart);
            }
            StartCoroutine(ShowLightning(source, target, duration, delay));
        }


        IEnumerator ShowLightning(Vector3 source, Vector3 target, float duration, float delay)
        {
            // With MoveDownSpeed at zero there is no delay, duration becomes 0, the loop never
            // runs and the object is hidden at once.
            if (GameHandler.instance.MoveDownSpeed != 0) yield return new WaitForSeconds(delay);
            if (GameHandler.instance.MoveDownSpeed == 0) duration = 0;
            Audio.instance.playSound("BlockBlast-Lightning", 0.05f);
            float startTime = Time.time;
            while (Time.time - startTime < duration && GameHandler.instance.MoveDownSpeed != 0)
            {
                // Segments are laid out along local x, so turning the object aims them at the
                // target.
                transform.right = target - transform.position;

                for (int i = 0; i < parts.Count; i++)
                {
                    // Scales are reset so the bounds read below give an unstretched segment height
                    // rather than last frame's stretched one.
                    parts[i].transform.localScale = Vector3.one;
                }
                float totalDistance = Vector3.Distance(source, target);
                float partDistance = totalDistance / numberOfParts;
                float partSize = parts[0].bounds.size.y;
                Vector3 lastPosition = Vector3.zero;
                bool lastLeft = Random.Range(0, 2) == 0;
                for (int i = 0; i < numberOfParts; i++)
                {
                    parts[i].gameObject.SetActive(true);
                    var laastPart = lastPosition;
                    // The offset falls in 0..MaxWidth or -MaxWidth..0 and switches side each
                    // segment; the last segment ends at y 0, on the target.
                    var offset = Random.Range(0f, lastLeft ? MaxWidth : -MaxWidth);
                    lastLeft = !lastLeft;
                    var curPartPositon = new Vector3(partDistance * (i + 1), i == numberOfParts - 1 ? 0 : offset, 0);
                    lastPosition = curPartPositon;
                    // The stretch is the segment length plus an overlap of PositionOffSet heights
                    // at each end, divided by the height: length 0.3, height 0.5 and
                    // PositionOffSet 0.3 give (0.3 + 0.3) / 0.5 = 1.2.
                    float newScaleY = (Vector3.Distance(laastPart, curPartPositon) + (partSize * PositionOffSet * 2f))/ partSize ;
                    float newScaleX = PartWidth / partSize;
                    parts[i].transform.localScale = new Vector3(newScaleX, newScaleY, 1f);
                    // Places the segment 0.5 - PositionOffSet of the way from the previous point
                    // to the current one.
                    Vector3 newPosition = laastPart - ((laastPart - curPartPositon) * (.5f - PositionOffSet));
                    parts[i].transform.localPosition = newPosition;
                    parts[i].transform.localEulerAngles = offSet + new Vector3(0, 0, AngleBetweenVector2(newPosition, curPartPositon));
                }
                yield return null;
                
            }
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Vector2.Angle gives 0..180; negating it when vec2 lies below vec1 yields a signed angle
        /// from -180 to 180.
        /// </summary>
        private float AngleBetweenVector2(Vector2 vec1, Vector2 vec2)
        {
            Vector2 diference = vec2 - vec1;
            float sign = (vec2.y < vec1.y) ? -1.0f : 1.0f;
            return Vector2.Angle(Vector2.right, diference) * sign;
        }
    }
}
