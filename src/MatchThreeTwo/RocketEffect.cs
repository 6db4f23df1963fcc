/*
 * Plays a two-way rocket. Two missiles start at the centre and slide in opposite directions along
 * one axis, and the shared counter is lowered once. The whole effect deactivates itself one second
 * after they arrive, which frees it in ReferanceHandler's pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MatchThreeTwo
{

    public class RocketEffect : MonoBehaviour
    {
        public bool Vertical;
        public float Speed;
        public Transform[] Missles;
        public float Range = 10;
        public CounterByReferance Counter;
        void Awake()
        {
            // Scales the effect so a missile sprite is 1.2 tiles wide; for example, a tile size of
            // 1 and a missile width of 0.5 give a scale of 2.4. This runs once per object, so a
            // reused effect keeps its first scale.
            var size = Board.instance.GetWorldTileSize() * 1.2f;
            var mislesSize = Missles[0].GetComponentInChildren<SpriteRenderer>().bounds.size.x;
            var curScale = size / mislesSize;
            this.transform.localScale = Vector3.one * curScale;
        }

        /// <summary>
        /// Runs again on every activation, restarting both missiles from zero. When Vertical is
        /// true, missile 0 goes down and missile 1 goes up; otherwise missile 0 goes left and
        /// missile 1 goes right.
        /// </summary>
        public void OnEnable()
        {

            if (Vertical)
            {
                var target = new Vector3(0, -Range, 0);
                var source = Vector3.zero;
                StartCoroutine(Animate(Missles[0], target, source));
                var target1 = new Vector3(0, Range, 0);
                var source1 = Vector3.zero;
                StartCoroutine(Animate(Missles[1], target1, source1));

            }
            else
            {
                var target = new Vector3(-Range, 0, 0);
                var source = Vector3.zero;
                StartCoroutine(Animate(Missles[0], target, source));
                var target1 = new Vector3(Range, 0, 0);
                var source1 = Vector3.zero;
                StartCoroutine(Animate(Missles[1], target1, source1));
            }



        }

        /// <summary>
        /// Speed is the flight time in seconds. The counter check runs after the yield, so the
        /// counter is lowered after the first frame. The first missile to get there sets Counter to
        /// null, so the second does not lower it again.
        /// </summary>
        IEnumerator Animate(Transform missle, Vector3 target, Vector3 source)
        {
            float startTime = Time.time;
            float normalize = 0;

            while (normalize < 1)
            {
                normalize = (Time.time - startTime) / Speed;
                missle.localPosition = Vector3.Lerp(source, target, normalize);
                yield return null;
                if (normalize < .5f && Counter != null)
                {
                    Counter.counter--;
                    Counter = null;
                }
            }
            yield return new WaitForSeconds(1);
            gameObject.SetActive(false);
        }
    }

}
