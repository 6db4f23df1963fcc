/*
 * Runs a short combine animation for a group of board pieces gathered under one container.
 * AddTransform reparents each piece here and marks the clicked one, and SetTileClicked centers the
 * container on the clicked tile; both must come before StartEffect. StartEffect starts two
 * coroutines in the same frame. RotateSelfC spins the container while EffectC moves the pieces
 * onto a ring, holds them there, pulls them to the center and shrinks them, then grows and fades
 * the clicked piece. At the end EffectC hands the pieces back to the board parent and releases the
 * shared counter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MatchThreeTwo
{
    public class BoostCombineEffect : MonoBehaviour
    {
        public static BoostCombineEffect instance;
        /// <summary>
        /// Pieces for the current run. The end of EffectC reparents them to
        /// Board.instance.BoardParent and clears the list.
        /// </summary>
        public List<Transform> TransformsList = new List<Transform>();

        /// <summary>
        /// The four phases run back to back: A gathers the pieces into a ring, B holds, C pulls
        /// them inward and D grows the clicked piece. GetFullDuration returns their sum, which is 8
        /// seconds with the defaults.
        /// </summary>
        public float durationA = 2;
        public float durationB = 2; // waiting
        public float durationC = 2; // sucking reverse
        public float durationD = 2; // boosting

        /// <summary>
        /// Number of full turns the container makes over phases A to C. The angle follows the
        /// square of progress, so with 10 spins the angle at half time is 360 * 10 * 0.25 = 900
        /// degrees.
        /// </summary>
        public float spins = 10;

        /// <summary>
        /// Ring radius as a multiple of Board.instance.GetWorldTileSize().
        /// </summary>
        public float tileDistancePrecent = 1;

        /// <summary>
        /// Inspector trigger. Update resets it and starts a run with a fresh counter.
        /// </summary>
        public bool test;

        private Transform clickedTransform;
        private Tile tileClicked;

        /// <summary>
        /// One ring slot per index of TransformsList. IndexToLocalPosition builds it lazily, and
        /// StartEffect clears it so each run computes slots for its own pieces.
        /// </summary>
        private List<Vector3> cachedPositions = new List<Vector3>();
        /// <summary>
        /// The object stays hidden until StartEffect activates it.
        /// </summary>
        void Awake()
        {
            instance = this;
            gameObject.SetActive(false);
        }

        public float GetFullDuration()
        {
            return durationA + durationB + durationC + durationD;
        }

        /// <summary>
        /// Reparenting makes the container's rotation carry the pieces. Exactly one call should
        /// pass isClicked true before StartEffect, because EffectC reads clickedTransform at once.
        /// </summary>
        public void AddTransform(Transform addTransform, bool isClicked)
        {
            addTransform.SetParent(transform);
            TransformsList.Add(addTransform);
            if (isClicked)
            {
                clickedTransform = addTransform;
            }
        }

        /// <summary>
        /// Centers the ring on the clicked tile. tileClicked is also read later to place the
        /// two-color effect.
        /// </summary>
        public void SetTileClicked(Tile tileClicked)
        {
            this.tileClicked = tileClicked;
            transform.position = tileClicked.GetPosition();
        }

        private void Update()
        {
            if (test)
            {
                test = false;
                // colorDestroyCount 0 takes the non-1 branches, so the clicked piece scales 2x and
                // fades to transparent.
                StartEffect(new CounterByReferance(), 0);
            }
        }

        /// <summary>
        /// Returns at once when no pieces were added. Otherwise EffectC raises counter.counter by
        /// one at its start and lowers it once later: halfway through phase D, or after the loop if
        /// phase D was cut short.
        /// </summary>
        public void StartEffect(CounterByReferance counter, int colorDestroyCount)
        {
            if (TransformsList.Count == 0)
            {
                return;
            }
            gameObject.SetActive(true);

            cachedPositions.Clear();
            StartCoroutine(RotateSelfC());
            StartCoroutine(EffectC(counter, colorDestroyCount));
        }

        IEnumerator RotateSelfC()
        {
            var startTime = Time.time;
            var normalize = 0f;

            while (normalize < 1)
            {
                // Progress is measured over A+B+C combined, so the spin ends as the pieces reach
                // the center.
                normalize = (Time.time - startTime) / (durationA + durationB + durationC);
                normalize = normalize > 1 ? 1 : normalize;
                transform.localEulerAngles = new Vector3(0, 0, 360 * spins * (normalize * normalize));
                yield return null;
            }

            yield return new WaitForSeconds(durationD);
        }

        IEnumerator EffectC(CounterByReferance counter, int colorDestroyCount)
        {
            counter.counter++;

            // The clicked piece ends at 1.5x its current scale when colorDestroyCount is 1,
            // otherwise at 2x.
            var clickedTransformScaleEnd = clickedTransform.transform.localScale * (colorDestroyCount == 1 ? 1.5f : 2);

            var startTime = Time.time;
            var normalize = 0f;

            var duration = durationA;

            while (normalize < 1)
            {
                normalize = (Time.time - startTime) / duration;
                normalize = normalize > 1 ? 1 : normalize;

                for (int i = 0; i < TransformsList.Count; i++)
                {
                    var idealPosition = IndexToLocalPosition(i) * (Board.instance.GetWorldTileSize() * tileDistancePrecent);
                    // Each frame lerps from the current position with a growing t. This eases in
                    // faster than linear and lands exactly on the slot when normalize reaches 1.
                    TransformsList[i].localPosition = Vector3.Lerp(TransformsList[i].localPosition, idealPosition, normalize);
                }
                yield return null;
            }

            yield return new WaitForSeconds(durationB);

            startTime = Time.time;
            normalize = 0f;
            duration = durationC;

            while (normalize < 1)
            {
                normalize = (Time.time - startTime) / duration;
                normalize = normalize > 1 ? 1 : normalize;

                for (int i = 0; i < TransformsList.Count; i++)
                {
                    TransformsList[i].localPosition = Vector3.Lerp(TransformsList[i].localPosition, Vector3.zero, normalize);
                    // Scaling happens only in the last 40% of phase C. The factor (normalize -
                    // 0.6) * 2.5 maps 0.6 to 0 and 1.0 to 1.
                    if (normalize > 0.6f)
                    {
                        // The clicked piece shrinks to a quarter of its end scale, so phase D
                        // grows it from there. All other pieces shrink to zero.
                        var scaleAgain = TransformsList[i] == clickedTransform ? clickedTransformScaleEnd * .25f : Vector3.zero;
                        TransformsList[i].localScale = Vector3.Lerp(TransformsList[i].localScale, scaleAgain, (normalize - 0.6f) * 2.5f);
                    }
                }
                yield return null;
            }

            startTime = Time.time;
            normalize = 0f;
            duration = durationD;

            // Only sprites active in the hierarchy are faded. Inactive children are dropped from
            // the list.
            var activeSprites = new List<SpriteRenderer>(clickedTransform.GetComponentsInChildren<SpriteRenderer>());
            for (int i = activeSprites.Count - 1; i >= 0; i--)
            {
                if (!activeSprites[i].gameObject.activeInHierarchy)
                {
                    activeSprites.RemoveAt(i);
                }
            }
            // The sprites stay opaque when colorDestroyCount is 1 and fade to transparent
            // otherwise.
            var endColor = new Color(1, 1, 1, colorDestroyCount == 1 ? 1 : 0);

            var effect = ReferanceHandler.Get(ReferanceHandler.instance.ItemCreationEffect);
            effect.transform.position = clickedTransform.position;
            effect.SetActive(true);

            bool activatedTwoColorDestroyEffect = false;

            bool counterHandled = false;
            while (normalize < 1)
            {
                normalize = (Time.time - startTime) / duration;
                normalize = normalize > 1 ? 1 : normalize;

                // Stops phase D if the clicked piece has been destroyed elsewhere. The counter is
                // still released after the loop.
                if (clickedTransform == null)
                {
                    break;
                }
                clickedTransform.transform.localScale = Vector3.Lerp(clickedTransform.transform.localScale, clickedTransformScaleEnd, normalize);
                if (normalize > 0.8f)
                {
                    for (int i = 0; i < activeSprites.Count; i++)
                    {
                        // The fade runs only after 80% of phase D. (normalize - 0.8) * 5 maps 0.8
                        // to 0 and 1.0 to 1.
                        activeSprites[i].color = Color.Lerp(activeSprites[i].color, endColor, (normalize - 0.8f) * 5);
                    }
                }

                if (normalize > 0.5f)
                {
                    // Fires once per run, at the tile position, only when more than one color is
                    // destroyed.
                    if (colorDestroyCount > 1 && activatedTwoColorDestroyEffect == false)
                    {
                        activatedTwoColorDestroyEffect = true;
                        var effectTemp = ReferanceHandler.instance.TwoColorDestroyEffect;
                        effectTemp.transform.position = tileClicked.transform.position;
                        effectTemp.SetActive(true);
                    }

                    if (!counterHandled)
                    {
                        counterHandled = true;
                        counter.counter -= 1;
                    }
                }
                yield return null;
            }

            for (int i = 0; i < TransformsList.Count; i++)
            {
                // Skips entries destroyed during the run.
                if (TransformsList[i] != null)
                {
                    TransformsList[i].SetParent(Board.instance.BoardParent);
                }
            }
            TransformsList.Clear();
            clickedTransform = null;

            // Covers a loop that broke before passing the halfway point.
            if (!counterHandled)
            {
                counter.counter -= 1;
            }
        }

        /// <summary>
        /// Maps each piece to an evenly spaced point on a unit circle. Pieces are assigned greedily
        /// in list order, each taking the nearest point still free to its current local position,
        /// and the result is cached for the rest of the run.
        /// </summary>
        Vector3 IndexToLocalPosition(int index)
        {
            if (cachedPositions.Count == 0)
            {
                var allPossiblePositions = new List<Vector3>();
                for (int i = 0; i < TransformsList.Count; i++)
                {
                    // Point 0 is at the top because Sin and Cos are swapped. With 4 pieces the
                    // points are (0,1), (1,0), (0,-1) and (-1,0), going clockwise.
                    var angle = 360f * (i / (float)TransformsList.Count);
                    var position = new Vector3(Mathf.Sin(Mathf.Deg2Rad * angle), Mathf.Cos(Mathf.Deg2Rad * angle));
                    allPossiblePositions.Add(position);
                }

                for (int i = 0; i < TransformsList.Count; i++)
                {
                    // The sentinel lies far away, so the first free point always replaces it.
                    var closest = Vector3.one * 10000;
                    var closestIndex = 0;

                    for (int j = 0; j < allPossiblePositions.Count; j++)
                    {
                        var tryClosest = allPossiblePositions[j];
                        if (Vector3.Distance(TransformsList[i].localPosition, tryClosest) < Vector3.Distance(TransformsList[i].localPosition, closest))
                        {
                            closest = allPossiblePositions[j];
                            closestIndex = j;
                        }
                    }
                    cachedPositions.Add(closest);
                    allPossiblePositions.RemoveAt(closestIndex);
                }
            }
            return cachedPositions[index];
        }
    }
}
