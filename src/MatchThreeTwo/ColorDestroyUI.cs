/*
 * Plays the colour-destroy boost. When its logic reaches zero lives, it fires lightning from its
 * tile to each hit child, nearest first. It then runs a spin-and-pulse animation timed to the
 * lightning, shakes the camera and destructs at the end. Each coroutine raises the shared counter
 * while it runs and lowers it when done. The static GetUIHitDelay, used by ColorDestroyLogic,
 * estimates the lightning timing from tile positions. After OnDestroySelfDisableEffect, hits go
 * straight to the base handler with no effects.
 */
namespace MatchThreeTwo
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class ColorDestroyUI : PlayObjectBaseUI
    {
        public SpriteRenderer MainSprite;
        public SpriteRenderer MainSpriteAddative;
        public SpriteRenderer EffectA;
        public SpriteRenderer EffectB;

        /// <summary>
        /// Set only by OnDestroySelfDisableEffect; it switches OnHitEvent to the plain base path.
        /// </summary>
        bool disableEffect = false;
        public float slefEffectTime = 1f;

        public override void Init()
        {
            base.Init();

            // The lambdas route logic events into coroutines on this component, so Init must run
            // before those events fire.
            objectLogic.OnShowCreationEffectEvent += (counter) => { StartCoroutine(OnShowCreationEffectEventC(counter)); };
            objectLogic.OnMoveToCenterEvent += (center, counter, userSwipe) => { StartCoroutine(OnMoveToCenterEventC(center, counter, userSwipe)); };

            transform.SetParent(Board.instance.BoardParent, false);
            transform.localScale = GraphicHelper.GetScaleToTileSize(MainSprite.sprite, 1f);
            gameObject.SetActive(true);
        }

        public override void OnDestroySelfDisableEffect(bool force, bool disableEvents)
        {
            disableEffect = true;
            base.OnDestroySelfDisableEffect(force, disableEvents);
        }

        /// <summary>
        /// Estimates the delay from the farthest tile. Example: 3 tiles, the farthest 2 units away,
        /// give bonusDelay 0.15 and a result of 2 × speed × (1 − hidePrecent) + 0.15. An empty list
        /// gives 0.
        /// </summary>
        public static float GetUIHitDelay(Tile tile, List<Tile> hitableTiles)
        {
            float biggest = 0;
            for (int j = 0; j < hitableTiles.Count; j++)
            {
                float vel = Vector3.Distance(tile.GetPosition(), hitableTiles[j].GetPosition());
                biggest = vel > biggest ? vel : biggest;
            }
            float speed = ColorDestroyEffect.speed;
            float bonusDelay = hitableTiles.Count * 0.05f;
            return biggest * speed * (1f - ColorDestroyEffect.hidePrecent) + bonusDelay;
        }

        public override void OnHitEvent(HitTreeData data, CounterByReferance counter)
        {
            if (disableEffect) { base.OnHitEvent(data, counter); return; }
            // At zero lives the base handler is not called, and ShowSelfEffect ends with Destruct
            // instead; at other life counts nothing happens here.
            if (objectLogic.objectLives == 0)
            {
                float effectDelay = ShowHittedEffect(counter, data);
                // The self animation lasts the lightning time plus 0.3 seconds.
                StartCoroutine(ShowSelfEffect(counter, data, effectDelay + 0.3f));
                ShockWaveCamera.instance.RunEffect(transform.position);
            }
        }

        IEnumerator ShowSelfEffect(CounterByReferance counter, HitTreeData data, float longestDuration)
        {
            counter.counter += 1;

            // On the Decore layer, the additive copy draws above the main sprite and both effect
            // rings draw beneath it.
            MainSprite.sortingOrder = 10001;
            MainSpriteAddative.sortingOrder = 10002;
            EffectA.sortingOrder = 10000;
            EffectB.sortingOrder = 10000;

            MainSpriteAddative.gameObject.SetActive(true);
            EffectA.gameObject.SetActive(true);
            EffectB.gameObject.SetActive(true);

            MainSprite.sortingLayerID = SortingLayerHelper.GetID(ELayers.Decore);
            MainSpriteAddative.sortingLayerID = SortingLayerHelper.GetID(ELayers.Decore);
            EffectA.sortingLayerID = SortingLayerHelper.GetID(ELayers.Decore);
            EffectB.sortingLayerID = SortingLayerHelper.GetID(ELayers.Decore);

            GameObject particleEffect = ReferanceHandler.Get(ReferanceHandler.instance.LightningHitIdleParticle);
            particleEffect.transform.position = transform.position;
            particleEffect.gameObject.SetActive(true);

            Vector3 effectsBigScale = EffectA.transform.localScale;
            Vector3 effectsSmallScale = effectsBigScale * 0.8f;
            EffectA.transform.localScale = effectsSmallScale;

            effectsSmallScale = effectsBigScale * 0.8f;
            EffectA.transform.localScale = effectsSmallScale;
            EffectA.transform.localScale = effectsSmallScale;

            // Pulse period in normalised time: every 0.2, the direction of the scale lerp flips.
            float toggleTime = 0.2f;
            float lastToggle = 0f;
            bool toggle = true;

            float startTime = Time.time;
            float normalize = 0f;

            while (normalize < 1f)
            {
                // Runs from 0 at the start to 1 once longestDuration has passed; reaching 1 ends
                // the loop.
                normalize = (Time.time - startTime) / longestDuration;
                EffectA.transform.localEulerAngles = Vector3.forward * 360f * normalize;
                EffectB.transform.localEulerAngles = Vector3.forward * -360f * normalize;
                // Spins by 7200 × n² degrees, speeding up: at n = 0.5 it has turned 1800 degrees,
                // and it ends at 20 full turns.
                MainSprite.transform.localEulerAngles = Vector3.forward * 7200f * normalize * normalize;

                if (normalize - lastToggle < toggleTime)
                {
                    // Maps each 0.2 slice onto 0 to 1; for example, n = 0.3 with lastToggle 0.2
                    // gives a lerp of 0.5.
                    float lerp = (normalize - lastToggle) * 5f;
                    if (toggle)
                    {
                        EffectA.transform.localScale = Vector3.Lerp(effectsSmallScale, effectsBigScale, lerp);
                        EffectB.transform.localScale = Vector3.Lerp(effectsSmallScale, effectsBigScale, lerp);
                        MainSprite.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * 0.9f, lerp);
                    }
                    else
                    {
                        EffectA.transform.localScale = Vector3.Lerp(effectsBigScale, effectsSmallScale, lerp);
                        EffectB.transform.localScale = Vector3.Lerp(effectsBigScale, effectsSmallScale, lerp);
                        MainSprite.transform.localScale = Vector3.Lerp(Vector3.one * 0.9f, Vector3.one, lerp);
                    }
                }
                else
                {
                    // On the frame a slice ends, only the phase advances and no scale is set.
                    // After a long frame, it catches up one slice per frame.
                    lastToggle += toggleTime;
                    toggle = !toggle;
                }

                if (normalize > 0.8f)
                {
                    // From 0.8 to 0.9, the scales lerp from the pulse value toward 1.3 times,
                    // reaching it at 0.9. The next block then shrinks them to zero by 1.0.
                    // Vector3.Lerp clamps t, so an overshooting last frame still ends at zero.
                    float sizeLerp = (normalize - 0.8f) * 10f;
                    EffectA.transform.localScale = Vector3.Lerp(EffectA.transform.localScale, effectsBigScale * 1.3f, sizeLerp);
                    EffectB.transform.localScale = Vector3.Lerp(EffectB.transform.localScale, effectsBigScale * 1.3f, sizeLerp);
                    MainSprite.transform.localScale = Vector3.Lerp(MainSprite.transform.localScale, Vector3.one * 1.3f, sizeLerp);
                }

                if (normalize > 0.9f)
                {
                    float sizeLerp = (normalize - 0.9f) * 10f;
                    EffectA.transform.localScale = Vector3.Lerp(EffectA.transform.localScale, Vector3.zero, sizeLerp);
                    EffectB.transform.localScale = Vector3.Lerp(EffectB.transform.localScale, Vector3.zero, sizeLerp);
                    MainSprite.transform.localScale = Vector3.Lerp(MainSprite.transform.localScale, Vector3.zero, sizeLerp);
                }


                yield return null;
            }

            counter.counter -= 1;
            particleEffect.SetActive(false);
            Destruct(false);
            yield break;
        }

        float ShowHittedEffect(CounterByReferance counter, HitTreeData data)
        {
            List<HitTreeData> list = new List<HitTreeData>(data.childrens);

            for (int i = list.Count - 1; i >= 0; i--)
            {
                // Drops children whose tile no longer holds a main object, so no lightning is sent
                // to an empty tile.
                if (list[i].hitData.tile.GetMainObject() == null)
                {
                    list.RemoveAt(i);
                }
            }

            // Bubble sort, nearest first. Each pass walks from the end and swaps neighbours when
            // the later one is closer, repeating until a pass makes no swap.
            bool notSorted = false;
            do
            {
                notSorted = false;
                for (int i = list.Count - 1; i >= 1; i--)
                {
                    float distA = Vector3.Distance(transform.position, list[i].hitData.tile.transform.position);
                    float distB = Vector3.Distance(transform.position, list[i - 1].hitData.tile.transform.position);

                    if (distA < distB)
                    {
                        HitTreeData from_i = list[i - 1];
                        list[i - 1] = list[i];
                        list[i] = from_i;
                        notSorted = true;
                    }
                }
            } while (notSorted);

            float biggest = 0;
            for (int j = 0; j < list.Count; j++)
            {
                float vel = Vector3.Distance(transform.position, list[j].hitData.tile.transform.position);
                biggest = vel > biggest ? vel : biggest;
            }

            float bonusDelay = list.Count * 0.05f;

            for (int i = 0; i < list.Count; i++)
            {
                // Launches are staggered 0.05 seconds apart in distance order, so nearer tiles are
                // struck first.
                float delay = i * 0.05f;
                Tile target = list[i].hitData.tile;

                GameObject lightning = ReferanceHandler.Get(ReferanceHandler.instance.Lightning);
                lightning.SetActive(true);

                ColorDestroyEffect effect = lightning.GetComponent<ColorDestroyEffect>();
                effect.RunEffect(objectLogic.CurrentTile, target, slefEffectTime, biggest, delay, bonusDelay, false);
            }

            Audio.instance.playSound("BlockBlast2-EndGameProjectile", .05f);
            // For example, a farthest distance of 2 with 4 targets gives 2 × speed + 0.2 plus
            // twice GetHitDistanceDelay. Unlike GetUIHitDelay, it applies no (1 − hidePrecent)
            // factor.
            return biggest * ColorDestroyEffect.speed + bonusDelay + objectLogic.GetHitDistanceDelay() * 2f;
        }

        IEnumerator OnShowCreationEffectEventC(CounterByReferance counter)
        {
            counter.counter += 1;
            MainSprite.sortingOrder += 10;
            // Keeps the sprite 10 sorting orders higher for creationEffectDuration, then restores
            // it.
            yield return new WaitForSeconds(creationEffectDuration);
            MainSprite.sortingOrder -= 10;
            counter.counter -= 1;
            yield break;
        }
    }
}
