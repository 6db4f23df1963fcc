/*
 * Plays a combine animation for pieces gathered under this object: AddTransform reparents each
 * piece and marks the clicked one, SetTileClicked moves the group onto the clicked tile, and
 * StartEffect runs two coroutines side by side. RotateSelfC spins the whole group while EffectC
 * moves the pieces through four timed phases: spread onto a circle, hold, collapse to the centre
 * while shrinking, then grow and fade the clicked piece. Both coroutines read the same durations,
 * so the spin ends as the last phase begins. The piece list and clicked reference are cleared at
 * the end, so the next effect starts empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
namespace BlockBlastTwo
{
    public class BoostCombineEffect : MonoBehaviour
    {
        public static BoostCombineEffect instance;
        public List<Transform> TransformsList = new List<Transform>();
        /// <summary>
        /// Phase lengths in seconds: A spreads the pieces onto the circle, B holds them, C pulls
        /// them to the centre, D grows and fades the clicked piece.
        /// </summary>
        public float durationA = 2f;
        public float durationB = 2f;
        public float durationC = 2f;
        public float durationD = 2f;
        public float spins = 10f;
        /// <summary>
        /// Multiplier on the board's world tile size that sets the circle radius; at 1 the pieces
        /// sit one tile from the centre.
        /// </summary>
        public float tileDistancePrecent =1f;
        Transform clickedTransform;
        Tile tileClicked;
        /// <summary>
        /// Setting this in the Inspector starts one effect on the next frame with a fresh counter
        /// and a zero destroy count, then resets itself.
        /// </summary>
        public bool test = false;
        /// <summary>
        /// Hides the object at once; StartEffect reactivates it, and its coroutines only run while
        /// it is active.
        /// </summary>
        private void Awake()
        {
            instance = this;
            gameObject.SetActive(false);
        }
        /// <summary>
        /// Total runtime of EffectC; four phases of 2 s give 8 s.
        /// </summary>
        public float GetFullDuration()
        {
            return durationA + durationB + durationC + durationD;
        }
        /// <summary>
        /// SetParent keeps the world position, so the piece's local position is now relative to the
        /// group, which is what IndexToLocalPosition matches against circle slots.
        /// </summary>
        public void AddTransform(Transform addTransform,bool isClicked)
        {
            addTransform.SetParent(transform);
            TransformsList.Add(addTransform);
            if (isClicked)
            {
                clickedTransform = addTransform;
            }
        }
        /// <summary>
        /// The tile becomes the circle centre and collapse point, and the spot where the extra
        /// explosion appears in phase D.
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
                StartEffect(new CounterByReferance(), 0);
            }
        }
        /// <summary>
        /// Circle slot per piece index, built lazily and cleared by StartEffect so each effect
        /// matches its own pieces.
        /// </summary>
        List<Vector3> cachedPositions = new List<Vector3>();
        public void StartEffect(CounterByReferance counter,int colorDestroyCount)
        {
            // With no pieces nothing starts and the counter is left untouched.
            if (TransformsList.Count == 0)
            {
                return;
            }
            gameObject.SetActive(true);
            cachedPositions.Clear();
          StartCoroutine(  RotateSelfC());
         StartCoroutine(   EffectC(counter, colorDestroyCount));
        }
    
        /// <summary>
        /// Rotation eases in with the square of the elapsed fraction: halfway through phases A to
        /// C, 0.5 squared is 0.25, so with 10 spins the angle is 900 of the final 3600 degrees. The
        /// clamp holds the final angle, then the coroutine idles for durationD.
        /// </summary>
        IEnumerator RotateSelfC()
        {
           
            float startTime = Time.time;
            float normalize = 0;
            while (normalize < 1)
            {
                normalize = (Time.time - startTime) / (durationA+durationB+durationC);
                normalize = normalize > 1 ? 1 : normalize;
                transform.localEulerAngles = new Vector3(0, 0, 360*spins * (normalize * normalize));
                yield return null;
            }
            yield return new WaitForSeconds(durationD);
         
        }
        IEnumerator EffectC(CounterByReferance counter, int colorDestroyCount)
        {
            // Marks the effect as running; the matching decrement happens once, midway through
            // phase D or after its loop if that point was never reached.
            counter.counter++;
            // End scale is taken from the clicked piece's scale before any phase changes it: 1.5
            // times for a destroy count of 1, twice for any other count, zero included.
            Vector3 clickedTransformScaleEnd = clickedTransform.transform.localScale * (colorDestroyCount == 1 ? 1.5f : 2f);
            float startTime = Time.time;
            float normalize = 0;
            float duration = durationA;
       
            while (normalize<1)
            {
                normalize = (Time.time - startTime) / duration;
                normalize = normalize > 1 ? 1 : normalize;

                for (int i = 0; i < TransformsList.Count; i++)
                {
                   
                    Vector3 targetPosition = IndexToLocalPosition(i)*(Board.instance.GetWorldTileSize()* tileDistancePrecent);
                    // Each frame lerps from the current position with the elapsed fraction as
                    // weight, so movement is fast early and lands on the target when the fraction
                    // reaches 1.
                    TransformsList[i].localPosition = Vector3.Lerp(TransformsList[i].localPosition, targetPosition, normalize);
                }
                yield return null;
            }
            yield return new WaitForSeconds(durationB);
            startTime = Time.time;
            normalize = 0;
            duration = durationC;

            while (normalize < 1)
            {
                normalize = (Time.time - startTime) / duration;
                normalize = normalize > 1 ? 1 : normalize;
                for (int i = 0; i < TransformsList.Count; i++)
                {
                    TransformsList[i].localPosition = Vector3.Lerp(TransformsList[i].localPosition , Vector3.zero, normalize);
                    // Shrinking uses only the last 40% of the phase, remapped to 0..1: at 0.8 the
                    // weight is (0.8 - 0.6) / 0.4 = 0.5. Other pieces shrink to nothing, the
                    // clicked one to a quarter of its end scale, which phase D grows back from.
                    if (normalize > 0.6f)
                    {
                        Vector3 localScale = TransformsList[i] == clickedTransform ? clickedTransformScaleEnd * 0.25f : Vector3.zero;
                        TransformsList[i].localScale = Vector3.Lerp(TransformsList[i].localScale, localScale, (normalize - 0.6f) * (1 / 0.4f));
                    }
                }
               
                yield return null;
            }
            startTime = Time.time;
            normalize = 0;
            duration = durationD;
            // Only sprites active in the hierarchy are faded, so hidden children keep their
            // colour.
            List<SpriteRenderer> activeSprites = new List<SpriteRenderer>(clickedTransform.GetComponentsInChildren<SpriteRenderer>());
            for (int i = activeSprites.Count - 1; i >= 0; i--)
            {
                if (!activeSprites[i].gameObject.activeInHierarchy)
                {
                    activeSprites.RemoveAt(i);
                }
            }
            // Fade target is opaque white for a destroy count of 1 and fully transparent
            // otherwise.
            Color endColor = new Color(1, 1, 1,colorDestroyCount==1? 1:0);

            GameObject effect = ReferanceHandler.Get(ReferanceHandler.instance.ItemCreationEffect);
            effect.transform.position = clickedTransform.position;
            effect.SetActive(true);
            bool activatedTwoColorDestroyEffect = false;
            bool counterHandled = false;
            while ( normalize < 1)
            {
                normalize = (Time.time - startTime) / duration;
                normalize = normalize > 1 ? 1 : normalize;
                // A destroyed clicked piece compares equal to null in Unity, so the loop stops and
                // the cleanup below still runs.
                if (clickedTransform == null)
                {
                    break;
                }
                clickedTransform.transform.localScale = Vector3.Lerp(clickedTransform.transform.localScale, clickedTransformScaleEnd, normalize);
                // Colour fade uses only the last 20% of the phase, remapped like the shrink above.
                if (normalize > 0.8f)
                {
                    for (int i = 0; i < activeSprites.Count; i++)
                    {
                        activeSprites[i].color = Color.Lerp(activeSprites[i].color, endColor, (normalize - 0.8f) / 0.2f);
                    
                    }
                }
                if (normalize > 0.5f)
                {
                    // For more than one destroy count the nova is shown once, at the clicked tile,
                    // when the phase passes halfway.
                    if (colorDestroyCount > 1)
                    {
                        if (!activatedTwoColorDestroyEffect)
                        {
                            activatedTwoColorDestroyEffect = true;
                            ReferanceHandler.instance.expNova.transform.position = tileClicked.transform.position;
                            ReferanceHandler.instance.expNova.SetActive(true);
                        }
                    }
                    if (!counterHandled)
                    {
                        counterHandled = true;
                        counter.counter = counter.counter - 1;
                    }
                }
             
               
                yield return null;
            }
            TransformsList.Clear();
            clickedTransform = null;
            // Covers a loop that broke before halfway, so the counter still drops once.
            if (!counterHandled)
            {
              counter.counter  = counter.counter - 1;
            }
        }

        /// <summary>
        /// Slots are evenly spaced clockwise from straight up on a unit circle; four pieces give
        /// (0,1), (1,0), (0,-1), (-1,0). Pieces are matched in list order, each taking the nearest
        /// free slot, using their local positions from the first call, before phase A moves any of
        /// them.
        /// </summary>
        private Vector3 IndexToLocalPosition(int index)
        {
            if (cachedPositions.Count == 0)
            {
                List<Vector3> possiblePositions = new List<Vector3>();
                for (int i = 0; i < TransformsList.Count; i++)
                {

                    float spawnRadianAngle = 360 * ((float)i / (float)TransformsList.Count);
                    Vector3 result = new Vector3(Mathf.Sin(Mathf.Deg2Rad * spawnRadianAngle), Mathf.Cos(Mathf.Deg2Rad * spawnRadianAngle), 0);
                    possiblePositions.Add(result);
                }
                for (int i = 0; i < TransformsList.Count; i++)
                {
                    // Starting far away makes the first free slot win the first comparison.
                    Vector3 closestPoint = Vector3.one * 10000;
                    int closestPointIndex = 0;
                    for (int k = 0; k < possiblePositions.Count; k++)
                    {
                        if (Vector3.Distance(TransformsList[i].localPosition, possiblePositions[k]) < Vector3.Distance(TransformsList[i].localPosition, closestPoint))
                        {
                            closestPoint = possiblePositions[k];
                            closestPointIndex = k;
                        }
                    }
                    cachedPositions.Add(closestPoint);
                    // Removing the taken slot keeps two pieces from sharing one.
                    possiblePositions.RemoveAt(closestPointIndex);
                }
            }
                return cachedPositions[index];
            }
        }
}
