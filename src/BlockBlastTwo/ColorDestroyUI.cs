/*
 * Shows the colour bomb: its sprite, its lightning strikes on each target, and a spinning, pulsing
 * self-destruct. On a hit at zero lives, ShowHittedEffect fires lightning at the surviving
 * targets, nearest first, and returns how long those strikes take. ShowSelfEffect then animates
 * for that long plus 0.3 seconds and destroys the object. The shared counter is held for that
 * whole time. If the object was removed through OnDestroySelfDisableEffect, none of this runs and
 * the base hit handling is used instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BlockBlastTwo
{
    public class ColorDestroyUI : PlayObjectBaseUI
    {
        public override void Init()
        {
            base.Init();
            // The creation and move-to-centre events are hooked here. The handlers run as
            // coroutines on this view.
            objectLogic.OnShowCreationEffectEvent += counter => StartCoroutine(OnShowCreationEffectEventC(counter));
            objectLogic.OnMoveToCenterEvent += (center, counter) => StartCoroutine(OnMoveToCenterEventC(center, counter));

            var sbtype = objectLogic.SubType;

            // Picks the bomb sprite by SubType - 1, so COLOR1 uses entry 0.
            MainSprite.sprite = ReferanceHandler.instance.ColorBomb[(int)sbtype - 1];

            // The additive overlay mirrors the main sprite. It stays hidden until ShowSelfEffect
            // turns it on.
            MainSpriteAddative.sprite = MainSprite.sprite;

            transform.SetParent(Board.instance.BoardParent, false);
            transform.localScale = GraphicHelper.GetScaleToTileSize(MainSprite.sprite, 1f);
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Set only when the object is removed without effects. It sends every later hit to the
        /// plain base handler.
        /// </summary>
        bool disableEffect;
        public override void OnDestroySelfDisableEffect(bool force, bool disableEvents)
        {
            disableEffect = true;
            base.OnDestroySelfDisableEffect(force, disableEvents);
        }

        /// <summary>
        /// Computes the time until the farthest target is struck: farthest distance × speed × (1 −
        /// hidePrecent), plus 0.05 seconds per target. For example, 3 targets with the farthest 2
        /// units away give 2 × speed × (1 − hidePrecent) + 0.15. An empty list returns 0.
        /// </summary>
        public static float GetUIHitDelay(Tile tile, List<Tile> hitableTiles)
        {

            float longestDistance = 0;
            for (int i = 0; i < hitableTiles.Count; i++)
            {
                float distance = Vector3.Distance(tile.GetPosition(), hitableTiles[i].GetPosition());
                longestDistance = distance > longestDistance ? distance : longestDistance;
            }

            float speed = ColorDestroyEffect.speed;

            float delayCorrection = hitableTiles.Count * 0.05f;

            return longestDistance * speed * (1f - ColorDestroyEffect.hidePrecent) + delayCorrection;
        }

        public override void OnHitEvent(HitTreeData data, CounterByReferance counter)
        {
            if (disableEffect)
            {

                base.OnHitEvent(data, counter);
                return;
            }

            // Hits at nonzero lives do nothing here. At zero lives, the object is removed by
            // Destruct at the end of ShowSelfEffect, not by the base handler.
            if (objectLogic.objectLives == 0)
            {
                float time = ShowHittedEffect(counter, data);
                // The self-animation outlasts the strikes by 0.3 seconds, so the bomb vanishes
                // after the last lightning lands.
                StartCoroutine(ShowSelfEffect(counter, data, time + 0.3f));
                ShockWaveCamera.instance.RunEffect(transform.position, 1f);
            }
        }

        /// <summary>
        /// Animates over longestDuration seconds using normalize from 0 to 1. The rings
        /// counter-rotate one full turn each. The main sprite spins 20 × normalize² turns, which
        /// accelerates to 20 full turns. Every 0.2 of normalize, the pulse reverses.
        /// </summary>
        IEnumerator ShowSelfEffect(CounterByReferance counter, HitTreeData data, float longestDuration)
        {
            counter.counter++;

            // These raised sorting orders keep the main sprite over its additive copy, and both
            // over the rings.
            MainSprite.sortingOrder = 10001;
            MainSpriteAddative.sortingOrder = 10002;
            EffectA.sortingOrder = 10000;
            EffectB.sortingOrder = 10000;

            MainSpriteAddative.gameObject.SetActive(true);
            EffectA.gameObject.SetActive(true);
            EffectB.gameObject.SetActive(true);

            MainSprite.sortingLayerID = SortingLayerHelper.GetID(SortingLayerHelper.TileIndex.BaseSprites);
            MainSpriteAddative.sortingLayerID = SortingLayerHelper.GetID(SortingLayerHelper.TileIndex.BaseSprites);
            EffectA.sortingLayerID = SortingLayerHelper.GetID(SortingLayerHelper.TileIndex.BaseSprites);
            EffectB.sortingLayerID = SortingLayerHelper.GetID(SortingLayerHelper.TileIndex.BaseSprites);


            GameObject particleEffect = ReferanceHandler.Get(ReferanceHandler.instance.LightningHitIdleParticle);
            particleEffect.transform.position = transform.position;
            particleEffect.gameObject.SetActive(true);

            Vector3 effectsBigScale = EffectA.transform.localScale;
            // The pulse swings the rings between 80% and 100% of their authored scale.
            Vector3 effectsSmallScale = effectsBigScale * 0.8f;

            EffectA.transform.localScale = effectsSmallScale;
            EffectA.transform.localScale = effectsSmallScale;
            EffectA.transform.localScale = effectsSmallScale;

            float toggleTime = 0.2f;
            float lastToggle = 0;
            bool toggle = true;

            float startTime = Time.time;
            float normalize = 0f;
            while (normalize < 1f)
            {
                normalize = (Time.time - startTime) / longestDuration;

                EffectA.transform.localEulerAngles = Vector3.forward * 360 * normalize;
                EffectB.transform.localEulerAngles = Vector3.forward * -360 * normalize;
                MainSprite.transform.localEulerAngles = Vector3.forward * 360 * 20 * normalize * normalize;

                if (normalize - lastToggle < toggleTime)
                {
                    // Multiplying by 5 maps each 0.2-wide window onto 0 to 1. For example,
                    // normalize 0.3 with lastToggle 0.2 gives 0.5.
                    float toggleNormalZeroToOne = (normalize - lastToggle) * 5;
                    if (toggle)
                    {
                        EffectA.transform.localScale = Vector3.Lerp(effectsSmallScale, effectsBigScale, toggleNormalZeroToOne);
                        EffectB.transform.localScale = Vector3.Lerp(effectsSmallScale, effectsBigScale, toggleNormalZeroToOne);
                        MainSprite.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * 0.9f, toggleNormalZeroToOne);
                    }
                    else
                    {
                        EffectA.transform.localScale = Vector3.Lerp(effectsBigScale, effectsSmallScale, toggleNormalZeroToOne);
                        EffectB.transform.localScale = Vector3.Lerp(effectsBigScale, effectsSmallScale, toggleNormalZeroToOne);
                        MainSprite.transform.localScale = Vector3.Lerp(Vector3.one * 0.9f, Vector3.one, toggleNormalZeroToOne);
                    }
                }
                else
                {
                    // On the frame a window ends, the pulse only advances lastToggle and flips
                    // direction, and no scale is set.
                    lastToggle += toggleTime;
                    toggle = !toggle;
                }

                if (normalize > 0.8f)
                {
                    // Past 0.8, everything grows toward 1.3×. For example, normalize 0.85 gives a
                    // lerp factor of 0.5.
                    float bigY = (normalize - 0.8f) * 10f;
                    EffectA.transform.localScale = Vector3.Lerp(EffectA.transform.localScale, effectsBigScale * 1.3f, bigY);
                    EffectB.transform.localScale = Vector3.Lerp(EffectB.transform.localScale, effectsBigScale * 1.3f, bigY);
                    MainSprite.transform.localScale = Vector3.Lerp(MainSprite.transform.localScale, Vector3.one * 1.3f, bigY);
                }
                if (normalize > 0.9f)
                {
                    // Past 0.9, everything shrinks toward zero, reaching it as normalize nears 1.
                    float smallY = (normalize - 0.9f) * 10f;
                    EffectA.transform.localScale = Vector3.Lerp(EffectA.transform.localScale, Vector3.zero, smallY);
                    EffectB.transform.localScale = Vector3.Lerp(EffectB.transform.localScale, Vector3.zero, smallY);
                    MainSprite.transform.localScale = Vector3.Lerp(MainSprite.transform.localScale, Vector3.zero, smallY);
                }
                yield return null;
            }

            // The counter is released before Destruct, once the animation itself is done.
            counter.counter--;

            particleEffect.SetActive(false);
            Destruct(false);
        }

        /// <summary>
        /// Returns the strike duration: farthest distance × speed, plus 0.05 seconds per target,
        /// plus twice the logic's hit-distance delay.
        /// </summary>
        float ShowHittedEffect(CounterByReferance counter, HitTreeData data)
        {
            List<HitTreeData> orderedHitData = new List<HitTreeData>(data.childrens);

            for (int i = orderedHitData.Count - 1; i >= 0; i--)
            {
                // Children whose tile no longer has a main object are dropped, so no lightning
                // goes to an empty tile.
                if (orderedHitData[i].hitData.tile.GetMainObject() == null)
                {
                    orderedHitData.RemoveAt(i);
                }
            }

            // Bubble sort by distance from the bomb, nearest first. It repeats passes until one
            // pass makes no swap.
            bool hasOrderChanged;
            do
            {
                hasOrderChanged = false;
                for (int i = orderedHitData.Count - 1; i >= 1; i--)
                {
                    float newCloseness = Vector3.Distance(transform.position, orderedHitData[i].hitData.tile.transform.position);
                    float prevCloseness = Vector3.Distance(transform.position, orderedHitData[i - 1].hitData.tile.transform.position);

                    if (newCloseness < prevCloseness)
                    {
                        HitTreeData temp = orderedHitData[i - 1];
                        orderedHitData[i - 1] = orderedHitData[i];
                        orderedHitData[i] = temp;
                        hasOrderChanged = true;
                    }
                }
            } while (hasOrderChanged);

            float longestDistance = 0;
            for (int i = 0; i < orderedHitData.Count; i++)
            {
                float distance = Vector3.Distance(transform.position, orderedHitData[i].hitData.tile.transform.position);
                longestDistance = distance > longestDistance ? distance : longestDistance;
            }

            float delayCorrection = orderedHitData.Count * 0.05f;

            for (int i = 0; i < orderedHitData.Count; i++)
            {
                // Strikes are staggered by list position. With 4 targets, the delays are 0, 0.05,
                // 0.10 and 0.15, and delayCorrection is 0.2.
                float delay = (i) * 0.05f;
                var end = orderedHitData[i].hitData.tile;

                GameObject g = ReferanceHandler.Get(ReferanceHandler.instance.Lightning);
                g.SetActive(true);
                ColorDestroyEffect bf = g.GetComponent<ColorDestroyEffect>();

                bf.RunEffect(objectLogic.CurrentTile, end, slefEffectTime, longestDistance, delay, delayCorrection, false);
            }

            Audio.instance.playSound("BlockBlast2-EndGameProjectile", 0.05f);

            return longestDistance * ColorDestroyEffect.speed + delayCorrection + objectLogic.GetHitDistanceDelay() * 2;
        }

        public SpriteRenderer MainSprite;
        public SpriteRenderer MainSpriteAddative;

        public SpriteRenderer EffectA;
        public SpriteRenderer EffectB;

        public float slefEffectTime = 1f;

        /// <summary>
        /// Drops the main sprite to sorting order 4 for the creation effect's duration, then
        /// restores its prior order. The counter is held meanwhile.
        /// </summary>
        IEnumerator OnShowCreationEffectEventC(CounterByReferance counter)
        {
            counter.counter++;
            int orderInLayer = MainSprite.sortingOrder;

            MainSprite.sortingOrder = 4;
            yield return new WaitForSeconds(creationEffectDuration);
            MainSprite.sortingOrder = orderInLayer;

            counter.counter--;
        }
    }
}
