/*
 * Shows a spinning orb that fades and grows in, fires a Lightning bolt from itself to each
 * affected tile, and calls back when done. Awake records the children's colour and the main
 * sprite's scale, OnEnable resets them to invisible and zero size, and Update spins the main
 * sprite. Bolts to tiles farther from the orb's own tile start later, 0.1 s per tile of distance,
 * and the coroutine waits for the last bolt before calling onFinish and hiding itself. When
 * MoveDownSpeed is zero, the fade and wait are skipped and onFinish runs inside the HitTiles call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BlockBlastTwo {
    
    public class LightningEffect : MonoBehaviour
    {
        public float SpinnigSpeed = 30;

        /// <summary>
        /// Bolt objects reused across hits. The list grows to the largest tile count seen and is
        /// never trimmed.
        /// </summary>
        private List<GameObject> lightnings = new List<GameObject>();

        private SpriteRenderer[] sprites;
        private Color mainColor;
        private Color alpha;

        private Transform mainSprite;
        private Vector3 normalScale;
        void Awake()
        {
            sprites = GetComponentsInChildren<SpriteRenderer>();
            // The first child sprite's colour is the fade-in target for every child sprite.
            mainColor = sprites[0].color;
            alpha = mainColor;
            alpha.a = 0;
            mainSprite = GetComponentInChildren<SpriteRenderer>().transform;
            normalScale = mainSprite.localScale;
        }

        void OnEnable()
        {
            for (int i = 0; i < sprites.Length; i++)
            {
                sprites[i].color = alpha;
            }

            mainSprite.localScale = Vector3.zero;
        }

        /// <summary>
        /// I have not been able to make the pro version of lightnings, creation of more gameobjects before main sphere already increases workload dramatically
        /// So here is a simplified version
        /// </summary>
        public void HitTiles(List<Tile> affectedTiles,System.Action onFinish)
        {
            StartCoroutine(ShowLightnings(affectedTiles,onFinish));
        }

        void Update()
        {
            mainSprite.localEulerAngles += Vector3.forward* SpinnigSpeed * Time.deltaTime;
        }

        private IEnumerator ShowLightnings(List<Tile> affectedTiles,System.Action onFinish)
        {
            float fadeTime = 0.3f;
            float largetDelay = 0f;
            float duration = 0.3f;
            float offest = 0.4f; 
            for (int i = lightnings.Count; i < affectedTiles.Count; i++)
            {
                lightnings.Add(Instantiate(ReferanceHandler.instance.Lightning));
            }

            for (int i = 0; i < affectedTiles.Count; i++)
            {
                Vector3 start = transform.position;
                Vector3 end = affectedTiles[i].transform.position;
                // Grid distance from the orb's tile to the target tile, times 0.1. Example: tiles
                // (2,2) and (5,2) give 0.3 s.
                float delay = (Vector2.Distance(new Vector2(affectedTiles[i].GetX(), affectedTiles[i].GetY()), new Vector2(TouchListener.GetTileFromTouch(transform.position).GetX(), TouchListener.GetTileFromTouch(transform.position).GetY()))) * 0.1f;
                largetDelay = delay > largetDelay ? delay : largetDelay;
                Lightning lightning = lightnings[i].GetComponent<Lightning>();

                lightning.gameObject.SetActive(true);
                // Each bolt starts 0.1 s before the 0.3 s fade ends, plus its distance delay, and
                // runs for 0.7 s.
                lightning.Init(start, end, duration+offest, delay + fadeTime-offest);
            }

            float startTime = Time.time;
            float normalize = 0;

            if (GameHandler.instance.MoveDownSpeed == 0)
            {
                fadeTime = 0;
            }


            while (normalize < 1 && GameHandler.instance.MoveDownSpeed != 0)
            {
                // Fraction of the fade elapsed, clamped to 1, so the final frame shows the exact
                // colour and scale.
                normalize = (Time.time - startTime) / fadeTime;
                normalize = normalize > 1 ? 1 : normalize;

                for (int i = 0; i < sprites.Length; i++)
                {
                    sprites[i].color = Color.Lerp(alpha, mainColor, normalize);
                }

                mainSprite.localScale = Vector3.Lerp(Vector3.zero, normalScale, normalize);

                yield return null;
            }

            if (GameHandler.instance.MoveDownSpeed != 0)
            {
                // The last bolt ends at largest delay + 0.6 s. That equals the 0.3 s fade plus
                // this wait of largest delay + 0.3 s.
                yield return new WaitForSeconds(largetDelay + duration);
            }

            // onFinish runs before the object is hidden, so the bolts finish before the caller
            // continues.
            onFinish();
            gameObject.SetActive(false);
        }

    }
}
