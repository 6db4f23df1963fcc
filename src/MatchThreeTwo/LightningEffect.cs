/*
 * Plays a lightning burst from this object's position to a set of tiles. HitTiles starts a
 * coroutine that fires one pooled Lightning bolt per tile, staggered by grid distance, while the
 * central sprites fade and grow in. It waits until the last bolt ends, calls onFinish and hides
 * itself. OnEnable resets the sprites to transparent and zero scale, so each activation starts
 * from nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
namespace MatchThreeTwo
{
    public class LightningEffect : MonoBehaviour
    {
        SpriteRenderer[] sprites;
        Color mainColor;
        Color alpha;
        List<GameObject> lightnings = new List<GameObject>();

        Transform mainSprite;
        Vector3 normalScale;
        public float SpinnigSpeed = 30f;
        void Awake()
        {
            sprites = GetComponentsInChildren<SpriteRenderer>();
            // The first renderer's colour is the fade target for every sprite; alpha is that same
            // colour made fully transparent.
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
        public void HitTiles(List<Tile> affectedTiles, System.Action onFinish)
        {
            StartCoroutine(ShowLightnings(affectedTiles, onFinish));
        }
        void Update()
        {
            // Spins at SpinnigSpeed degrees per second about z.
            mainSprite.localEulerAngles += Vector3.forward * SpinnigSpeed * Time.deltaTime;
        }
        IEnumerator ShowLightnings(List<Tile> affectedTiles, System.Action onFinish)
        {
            float fadeTime = .3f;
            float largetDelay = 0f;
            float duration = .3f;
            float offest = .4f;
            // Grows the pool of Lightning instances to the tile count; it is never shrunk.
            for (int i = lightnings.Count; i < affectedTiles.Count; i++)
            {
                lightnings.Add(GameObject.Instantiate(ReferanceHandler.instance.Lightning));
            }
            for (int i = 0; i < affectedTiles.Count; i++)
            {
                var sourcePos = transform.position;
                var targetPos = affectedTiles[i].transform.position;
                var tileDistance = Vector2.Distance(new Vector2(affectedTiles[i].GetX(), affectedTiles[i].GetY()), new Vector2(TouchListener.GetTileFromTouch(transform.position).GetX(), TouchListener.GetTileFromTouch(transform.position).GetY()));
                // The delay is the grid distance from the tile under this effect times 0.1, so a
                // tile 3 cells away starts 0.3 s later.
                float delay = tileDistance * 0.1f;
                largetDelay = delay > largetDelay ? delay : largetDelay;

                var lightning = lightnings[i].GetComponent<Lightning>();
                lightning.gameObject.SetActive(true);
                // Each bolt gets duration 0.7 and a delay of its own delay minus 0.1. The latest
                // bolt therefore ends at about fadeTime + largetDelay + duration, matching the
                // wait below.
                lightning.Init(sourcePos, targetPos, duration + offest, delay + fadeTime - offest);
            }


            float startTime = Time.time;
            float normalize = 0;
            // With MoveDownSpeed at zero the fade and the wait are both skipped, and onFinish runs
            // at once.
            if (GameHandler.instance.MoveDownSpeed == 0) fadeTime = 0;
            while (normalize < 1 && GameHandler.instance.MoveDownSpeed != 0)
            {
                normalize = (Time.time - startTime) / fadeTime;
                normalize = normalize > 1 ? 1 : normalize;
                for (int i = 0; i < sprites.Length; i++)
                {
                    sprites[i].color = Color.Lerp(alpha, mainColor, normalize);
                }
                mainSprite.localScale = Vector3.Lerp(Vector3.zero, normalScale, normalize);
                yield return null;
            }

            if (GameHandler.instance.MoveDownSpeed != 0) yield return new WaitForSeconds(largetDelay + duration);

            onFinish();
            this.gameObject.SetActive(false);
        }
    }
}
