/*
 * Plays a short ice-spread animation on one tile. Over 0.2 seconds, a masked ice sprite grows in
 * from the tile edge on the side the spread starts from, while a particle sweeps across the tile.
 * Start sizes the sprites to one tile, records the mask's resting scale and hides the object;
 * StartEffect reactivates it for each run. A CounterByReferance is held up for the whole run so
 * that work waiting on it comes afterward.
 */
using System.Collections;
using UnityEngine;

namespace BlockBlastTwo
{
    public class SpreadingIceEffect : MonoBehaviour
    {

        public static SpreadingIceEffect instance;

        public SpriteRenderer IceSprite;
        public SpriteMask IceMask;
        public ParticleSystem ParticleEffect;
        public SpriteRenderer spriteHolder;

        /// <summary>
        /// The mask scale as set in the scene, captured in Start. Each run grows the mask from zero
        /// along one axis back to this value.
        /// </summary>
        Vector3 iceMaskScale;

        /// <summary>
        /// Setting test while the object is active runs one effect at its current position, in
        /// direction directionn, on the next Update.
        /// </summary>
        public bool test;

        public Vector3 directionn;

        #region Default Code
        public void Start()
        {
            instance = this;
            spriteHolder.transform.localScale = GraphicHelper.GetScaleToTileSize(spriteHolder.sprite, 1f);
            IceSprite.transform.localScale = GraphicHelper.GetScaleToTileSize(spriteHolder.sprite, 1f);

            iceMaskScale = IceMask.transform.localScale;
            // Hiding the object stops Update, and it stays hidden until StartEffect activates it.
            gameObject.SetActive(false);
        }

        public void Update()
        {
            if (test)
            {
                test = false;
                StartEffect(transform.localPosition, directionn, new CounterByReferance());
            }
        }



        public void StartEffect(Vector3 centerPosition, Vector3 direction, CounterByReferance counter)
        {
            // Activation must come first, because Unity cannot start a coroutine on an inactive
            // object.
            gameObject.SetActive(true);
            StartCoroutine(RunEffectC(centerPosition, direction, counter));
        }

        IEnumerator RunEffectC(Vector3 centerPosition, Vector3 direction, CounterByReferance counter)
        {
            // The counter is raised before any waiting and lowered only after the animation ends,
            // so anything checking it waits the full 0.2 seconds.
            counter.counter++;
            transform.position = centerPosition;

            // Each axis counts only past 0.5. The branches below run in the order up, down, left,
            // right, and later ones overwrite earlier values, so (0.7, 0.7) sets both up and right
            // and the right settings win. With no component past 0.5, every vector stays zero and
            // the mask stays at zero scale.
            bool left = direction.x < -0.5f;
            bool right = direction.x > 0.5f;
            bool up = direction.y > 0.5f;
            bool down = direction.y < -0.5f;

            Vector3 particleStartPosition = Vector3.zero;
            Vector3 particleEndPosition = Vector3.zero;
            float particleAngel = 0;

            Vector3 effectStartPosition = Vector3.zero;
            Vector3 effectEndPosition = Vector3.zero;
            Vector3 effectStartScale = Vector3.zero;
            Vector3 effectEndScale = Vector3.zero;
            if (up)
            {
                particleStartPosition = new Vector3(0, -Board.instance.GetTileSize() * 0.5f, 0);
                particleEndPosition = new Vector3(0, Board.instance.GetTileSize() * 0.5f, 0);
                particleAngel = 0;

                effectStartPosition = new Vector3(0, -Board.instance.GetTileSize() * 0.5f, 0);
                effectEndPosition = new Vector3(0, 0, 0);
                // Vertical spreads start the mask at zero height and the sprite half a tile off
                // center on the side it grows from. Both then reach full height at the center.
                effectStartScale = new Vector3(iceMaskScale.x * 1, iceMaskScale.y * 0, 1);
                effectEndScale = new Vector3(iceMaskScale.x * 1, iceMaskScale.y * 1, 1);
            }
            if (down)
            {
                particleStartPosition = new Vector3(0, Board.instance.GetTileSize() * 0.5f, 0);
                particleEndPosition = new Vector3(0, -Board.instance.GetTileSize() * 0.5f, 0);
                particleAngel = 0;


                effectStartPosition = new Vector3(0, Board.instance.GetTileSize() * 0.5f, 0);
                effectEndPosition = new Vector3(0, 0, 0);
                effectStartScale = new Vector3(iceMaskScale.x * 1, iceMaskScale.y * 0, 1);
                effectEndScale = new Vector3(iceMaskScale.x * 1, iceMaskScale.y * 1, 1);
            }
            if (left)
            {
                particleStartPosition = new Vector3(Board.instance.GetTileSize() * 0.5f, 0, 0);
                particleEndPosition = new Vector3(-Board.instance.GetTileSize() * 0.5f, 0, 0);
                // Horizontal spreads rotate the particle by 90 degrees and grow the mask in width
                // instead.
                particleAngel = 90;

                effectStartPosition = new Vector3(Board.instance.GetTileSize() * 0.5f, 0, 0);
                effectEndPosition = new Vector3(0, 0, 0);
                effectStartScale = new Vector3(iceMaskScale.x * 0, iceMaskScale.y * 1, 1);
                effectEndScale = new Vector3(iceMaskScale.x * 1, iceMaskScale.y * 1, 1);
            }
            if (right)
            {
                particleStartPosition = new Vector3(-Board.instance.GetTileSize() * 0.5f, 0, 0);
                particleEndPosition = new Vector3(Board.instance.GetTileSize() * 0.5f, 0, 0);
                particleAngel = 90;

                effectStartPosition = new Vector3(-Board.instance.GetTileSize() * 0.5f, 0, 0);
                effectEndPosition = new Vector3(0, 0, 0);
                effectStartScale = new Vector3(iceMaskScale.x * 0, iceMaskScale.y * 1, 1);
                effectEndScale = new Vector3(iceMaskScale.x * 1, iceMaskScale.y * 1, 1);
            }


            ParticleEffect.transform.eulerAngles = new Vector3(0, 0, particleAngel);
            ParticleEffect.transform.localPosition = particleStartPosition;
            ParticleEffect.gameObject.SetActive(true);

            spriteHolder.transform.localPosition = effectStartPosition;
            IceMask.transform.localScale = effectStartScale;

            float startTime = Time.time;
            float normalize = 0f;
            float duration = 0.2f;

            while (normalize < 1)
            {
                normalize = (Time.time - startTime) / duration;
                // Clamping makes the last frame land exactly on the end values before the loop
                // exits.
                normalize = normalize > 1 ? 1 : normalize;
                ParticleEffect.transform.localPosition = Vector3.Lerp(particleStartPosition, particleEndPosition, normalize);
                spriteHolder.transform.localPosition = Vector3.Lerp(effectStartPosition, effectEndPosition, normalize);
                IceMask.transform.localScale = Vector3.Lerp(effectStartScale, effectEndScale, normalize);
                yield return null;
            }

            ParticleEffect.gameObject.SetActive(false);
            // This cleanup runs only if the coroutine finishes; stopping it early, such as by
            // deactivating the object, leaves the counter raised.
            gameObject.SetActive(false);
            counter.counter--;
        }

        #endregion
    }
}
