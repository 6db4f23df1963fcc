/*
 * View for a layered jar. Init parents and scales it. On each hit a jar left at zero lives shows
 * the explode effect unless break effects are off. A jar with lives left hides the layers above
 * the remaining count and starts OnCantClick. Every hit then plays the glass sounds and throws ten
 * shard sprites before the base handles it. Shards come from a static pool keyed by sprite and
 * shared by all jar views: internalGet returns an inactive pooled object for the sprite, dropping
 * destroyed entries, or null, in which case a new CurveSprite with a child renderer is built and
 * added to the pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace MatchThreeTwo
{
    public class JarAllColorUI : PlayObjectBaseUI
    {
        public SpriteRenderer MainSprite;
        public GameObject[] CubesLayers;
        public Sprite[] SpriteEffectBreak;
        public override void Init()
        {
            base.Init();
            transform.SetParent(Board.instance.BoardParent, false);
            transform.localScale = GraphicHelper.GetScaleToTileSize(MainSprite.sprite, 1f);
            gameObject.SetActive(true);
        }
        public override void OnHitEvent(HitTreeData data, CounterByReferance counter)
        {
            if (objectLogic.objectLives == 0 && !objectLogic.disableBreakEffect)
            {
                var explode = ReferanceHandler.Get(ReferanceHandler.instance.ItemExplodeEffect).GetComponent<ExplodeEffect>();
                explode.gameObject.SetActive(true);
                explode.transform.position = transform.position;
                explode.transform.localScale = transform.lossyScale;
                explode.ShowEffect(GetComponentInChildren<SpriteRenderer>().sprite, false);
            }
            else if (objectLogic.objectLives > 0)
            {
                // Hides layers from the top down. For example, with 3 layers, lives 2 hides index
                // 2 and lives 1 hides indexes 2 and 1.
                for (int i = CubesLayers.Length - 1; i >= objectLogic.objectLives; i--)
                {
                    CubesLayers[i].SetActive(false);
                }
                StartCoroutine(OnCantClick(counter));
            }
            // Runs on every hit, including the final one that shows the explode effect.
            CreateHitEffect();
            base.OnHitEvent(data, counter);
        }

        public void CreateHitEffect()
        {
            Audio.instance.playSound("BlockBlast2-glasshit", 0.05f);
            Audio.instance.playSound("BlockBlast2-jarfallitems", 0.05f);
            // Shards take the world scale of the first layer's sprite so they match the jar's size
            // on screen.
            Vector3 tileSize = CubesLayers[0].GetComponentInChildren<SpriteRenderer>().transform.lossyScale;
            for (int i = 0; i < 10; i++)
            {
                // The integer Random.Range excludes its upper bound, so any index of the array can
                // be picked.
                Sprite sprite = SpriteEffectBreak[UnityEngine.Random.Range(0, SpriteEffectBreak.Length)];
                GameObject currentObject = internalGet(sprite);
                if (currentObject == null)
                {
                    currentObject = Instantiate(ReferanceHandler.instance.CurveSprite);
                    GameObject Sprite = new GameObject();
                    Sprite.transform.SetParent(currentObject.transform);
                    Sprite.transform.localScale = tileSize;
                    Sprite.transform.localPosition = Vector3.zero;
                    Sprite.SetActive(true);
                    Sprite.AddComponent<SpriteRenderer>().sprite = sprite;
                    Sprite.GetComponent<SpriteRenderer>().sortingOrder = 3;
                    // internalGet has just added the key if it was missing, so this lookup always
                    // finds a list.
                    Pool[sprite].Add(currentObject);
                }
                currentObject.transform.position = transform.position;
                currentObject.transform.localScale = Vector3.one;
                float offsetX = 4f;
                Vector3 endPosition = transform.position;
                endPosition.y = -10f;
                // Spreads the shards evenly over 4 units: i=0 lands at x-2, i=9 at x+2, 4/9 apart.
                // All land at world y -10.
                endPosition.x += (offsetX * ((float)i / 9f)) - (offsetX * 0.5f);
                currentObject.GetComponent<CurveLerp>().Show(endPosition, false, null);
            }
        }

        static GameObject internalGet(Sprite sprite)
        {
            if (!Pool.ContainsKey(sprite))
                Pool.Add(sprite, new List<GameObject>());
            // Going backward keeps indices valid while destroyed entries are removed. Destroyed
            // Unity objects compare equal to null.
            for (int i = Pool[sprite].Count - 1; i >= 0; i--)
            {
                if (Pool[sprite][i] != null)
                {
                    // Only inactive objects count as free, so shards still in flight are never
                    // handed out twice.
                    if (!Pool[sprite][i].activeSelf)
                        return Pool[sprite][i];
                }
                else
                {
                    Pool[sprite].Remove(Pool[sprite][i]);
                }
            }
            return null;
        }

        /// <summary>
        /// Static, so all jar views share the shards and they outlive any single jar.
        /// </summary>
        static Dictionary<Sprite, List<GameObject>> Pool = new Dictionary<Sprite, List<GameObject>>();
    }
}
