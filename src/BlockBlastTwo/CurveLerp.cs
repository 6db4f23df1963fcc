/*
 * Moves an object from its current position to a target along an arc, spinning it and optionally
 * scaling it and turning a separate transform to face its direction of travel. Show records the
 * endpoints and starts the MoveSpin coroutine, which runs once per frame until the time fraction
 * reaches 1. It then invokes the callback and either hides the object for reuse or destroys it. A
 * static pool shared by all instances keeps effect objects per MainAndSub type; Add registers
 * objects and Get hands back an inactive one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BlockBlastTwo
{
    public class CurveLerp : MonoBehaviour
    {
        /// <summary>
        /// Shared across every instance; each key's list holds pooled objects, active or not.
        /// </summary>
        static Dictionary<MainAndSub, List<GameObject>> Pool = new Dictionary<MainAndSub, List<GameObject>>();
        public Vector3 startPos;
        public Vector3 endPos;

        [HideInInspector]
        public float endScale = 1;
        [HideInInspector]
        public float startScale = 1;


        [HideInInspector]
        public float duration = 1;

        [HideInInspector]
        public float rotationSpeed = 600f;



        public bool LookAt;

        public Transform LookAtT;

        public Vector3 LookAtOffSet;

        public float bendMultiplyP = 1;

        public float bendMultiplyN = 1;

        /// <summary>
        /// The object must already sit at its start point, since its current position becomes
        /// startPos.
        /// </summary>
        public void Show(Vector3 target, bool destroy = true, Action onFinish = null)
        {
            transform.localEulerAngles = Vector3.zero;

            gameObject.SetActive(true);
            startPos = transform.position;
            endPos = target;

            // A zero speed leaves spinning off; otherwise the sign is chosen from direction,
            // clockwise-style positive 600 when moving toward smaller x.
            if (rotationSpeed != 0)
            {
                if (startPos.x > endPos.x)
                {
                    rotationSpeed = 600;
                }
                else
                {
                    rotationSpeed = -600;
                }
            }
            StartCoroutine(MoveSpin(destroy, onFinish));
        }

        private IEnumerator MoveSpin(bool destroy, Action onFinish)
        {
            var startScaleV = Vector3.one * startScale;
            var endScaleV = Vector3.one * endScale;

            var startPosition = startPos;
            var endPosition = endPos;
            // With both multipliers at 1 the bend height falls between 2.5 and 4.5 units.
            var randomBend = UnityEngine.Random.Range(2.5f * bendMultiplyN, 4.5f * bendMultiplyP);

            // The arc bows upward when travelling downward and downward otherwise, with an equal
            // push along z.
            var bendinggg = new Vector3(0, startPos.y > endPos.y ? randomBend : -randomBend, randomBend);

            var timeToTravel = duration;
            var startTime = Time.time;
            float normalize = 0;
            while (normalize < 1)
            {
                // The fraction is capped at 1 so the final frame lands exactly on endPosition and
                // ends the loop.
                normalize = (Time.time - startTime) / timeToTravel;
                normalize = normalize > 1 ? 1 : normalize;
                var currentPos = Vector3.Lerp(startPosition, endPosition, normalize);
                // Sine of fraction times pi is 0 at both ends and 1 at fraction 0.5, so the offset
                // peaks midway and vanishes at the endpoints.
                currentPos.x += bendinggg.x * Mathf.Sin(Mathf.Clamp01(normalize) * Mathf.PI);
                currentPos.y += bendinggg.y * Mathf.Sin(Mathf.Clamp01(normalize) * Mathf.PI);
                currentPos.z += bendinggg.z * Mathf.Sin(Mathf.Clamp01(normalize) * Mathf.PI);

                if (LookAt)
                {
                    // The angle is taken from the previous position to the new one, before the
                    // transform is moved.
                    var angle = ColorDestroyEffect.AngleBetweenVector2(new Vector2(transform.position.x, transform.position.y), new Vector2(currentPos.x, currentPos.y));
                    LookAtT.eulerAngles = LookAtOffSet + new Vector3(0, 0, angle);
                }
                transform.position = currentPos;
                transform.localEulerAngles += Vector3.forward * Time.deltaTime * rotationSpeed;
                if (endScale != startScale)
                {
                    transform.localScale = Vector3.Lerp(startScaleV, endScaleV, normalize);
                }
                yield return null;
            }

            // The callback runs before the object is hidden or destroyed.
            onFinish?.Invoke();
            if (destroy == false)
            {
                gameObject.SetActive(false);
                // Scale is reset so the next Show from the pool starts at startScale.
                transform.localScale = Vector3.one * startScale;
            }
            else
            {
                Destroy(gameObject);
            }
            yield break;

        }

        /// <summary>
        /// Keys are found by comparing Main and Sub field values, so a new MainAndSub instance with
        /// equal fields reaches the existing list; returns null when no inactive object exists.
        /// </summary>
        public static GameObject Get(MainAndSub types)
        {
            MainAndSub a = null;
            foreach (var item in Pool.Keys)
            {
                if (item.Main == types.Main && item.Sub == types.Sub)
                {
                    a = item;
                    break;
                }
            }
            if (a == null)
            {
                a = types;
                Pool.Add(a, new List<GameObject>());
            }
            for (var i = Pool[a].Count - 1; i >= 0; i--)
            {
                if (Pool[a][i] != null)
                {
                    if (Pool[a][i].activeSelf == false)
                    {
                        return Pool[a][i];
                    }
                }
                else
                {
                    // Destroyed objects compare equal to null in Unity and are dropped from the
                    // list here.
                    Pool[a].Remove(Pool[a][i]);
                }
            }
            return null;
        }

        /// <summary>
        /// Does not check for duplicates, so adding the same object twice lists it twice.
        /// </summary>
        public static void Add(MainAndSub types, GameObject effect)
        {
            MainAndSub a = null;
            foreach (var item in Pool.Keys)
            {
                if (item.Main == types.Main && item.Sub == types.Sub)
                {
                    a = item;
                    break;
                }
            }
            if (a == null)
            {
                a = types;
                Pool.Add(a, new List<GameObject>());
            }
            Pool[a].Add(effect);
        }
    }
}
