/*
 * Drives how a color-switch piece looks on the board. It picks a colored sprite, and when its
 * logic object reports no lives left after a hit, it fires curved projectiles at the hit tiles
 * that still hold a main object. It then plays a spinning, pulsing self-destruct and calls
 * Destruct. Init must run first, because it hooks the logic's creation and move-to-center events
 * to coroutines. The projectile flight time, duration, is also what ShowHittedEffect and
 * GetUIHitDelay return, so the self animation lasts that long plus 0.2 seconds. Both coroutines
 * here raise the shared CounterByReferance when they start and lower it when they finish.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace MatchThreeTwo

{

    public class ColorSwitchUI : PlayObjectBaseUI
    {
        /// <summary>
        /// SetGraphic gives MainSpriteAddative the same sprite as MainSprite. EffectA and EffectB
        /// are the two effect sprites that ShowSelfEffect switches on, pulses and turns in opposite
        /// directions.
        /// </summary>
        public SpriteRenderer MainSprite, MainSpriteAddative, EffectA, EffectB;
        /// <summary>
        /// Set by OnDestroySelfDisableEffect. Once it is true, OnHitEvent passes hits to the base
        /// class and skips the projectile and spin effects.
        /// </summary>
        bool disableEffect = false;

        /// <summary>
        /// Seconds each projectile flies. The same value is returned to callers as the hit delay
        /// and becomes the base length of the self animation.
        /// </summary>
        private const float duration = 0.7f;
        private static System.Action aso;

        public float slefEffectTime = 1f;

        #region Unity functions

        public ColorSwitchUI()
        {
        }

        #endregion

        #region Class functions

        public override void Init()
        {
            base.Init();

            // Creation and move-to-center notifications come from the logic object. Each one runs
            // as a coroutine on this component so it can wait across frames.
            objectLogic.OnShowCreationEffectEvent += (counter) => { StartCoroutine(OnShowCreationEffectEventC(counter)); };
            objectLogic.OnMoveToCenterEvent += (center, counter, userSwipe) => { StartCoroutine(OnMoveToCenterEventC(center, counter, userSwipe)); };

            SetGraphic();
            transform.SetParent(Board.instance.BoardParent, false);
            // The scale is computed after SetGraphic, so it fits the sprite just chosen to one
            // tile.
            transform.localScale = GraphicHelper.GetScaleToTileSize(MainSprite.sprite, 1);

            gameObject.SetActive(true);
        }
        public override void SetGraphic()
        {
            // Color SubTypes start at 1, so SubType 1 selects ColorBomb[0].
            MainSprite.sprite = ReferanceHandler.instance.ColorBomb[(int)objectLogic.SubType - 1];
            MainSpriteAddative.sprite = MainSprite.sprite;
        }
        public override void OnDestroySelfDisableEffect(bool force, bool disableEvents)
        {
            disableEffect = true;
            base.OnDestroySelfDisableEffect(force, disableEvents);
        }

        /// <summary>
        /// Returns the fixed projectile duration whatever the arguments are. ShowHittedEffect
        /// returns the same value when at least one target remains.
        /// </summary>
        public static float GetUIHitDelay(Tile tile, List<Tile> hitableTiles)
        {
            return duration;
        }

        public override void OnHitEvent(HitTreeData data, CounterByReferance counter)
        {
            if (disableEffect)
            {
                base.OnHitEvent(data, counter);
                return;
            }

            // Only the hit that leaves no lives starts the effects. Earlier hits do nothing here
            // and do not reach the base handler.
            if (objectLogic.objectLives == 0)
            {
                // ShowHittedEffect returns 0 or duration, and that becomes the self animation
                // length, so the piece keeps spinning while its projectiles fly.
                float delay = ShowHittedEffect(counter, data);

                StartCoroutine(ShowSelfEffect(counter, data, delay));
            }
        }

        private IEnumerator ShowSelfEffect(CounterByReferance counter, HitTreeData data, float longestDuration)
        {
            // The counter stays raised for the whole animation and drops only just before
            // Destruct.
            counter.counter++;

            // These orders draw the effect sprites behind MainSprite and the additive copy on top
            // of it. The lines below move all four onto one sorting layer.
            MainSprite.sortingOrder = 10001;
            MainSpriteAddative.sortingOrder = 10002;
            EffectA.sortingOrder = 10000;
            EffectB.sortingOrder = 10000;

            MainSpriteAddative.gameObject.SetActive(true);
            EffectA.gameObject.SetActive(true);
            EffectB.gameObject.SetActive(true);

            MainSprite.sortingLayerID = SortingLayerHelper.GetID(111);
            MainSpriteAddative.sortingLayerID = SortingLayerHelper.GetID(111);
            EffectA.sortingLayerID = SortingLayerHelper.GetID(111);
            EffectB.sortingLayerID = SortingLayerHelper.GetID(111);

            var particleEffect = ReferanceHandler.Get(ReferanceHandler.instance.LightningHitIdleParticle);
            particleEffect.transform.position = transform.position;
            particleEffect.gameObject.SetActive(true);

            var effectsBigScale = EffectA.transform.localScale;
            var effectsSmallScale = effectsBigScale * 0.8f;
            EffectA.transform.localScale = effectsSmallScale;
            effectsSmallScale = EffectA.transform.localScale;
            EffectA.transform.localScale = effectsSmallScale;
            EffectA.transform.localScale = effectsSmallScale;
            // toggleTime has two jobs. It adds 0.2 seconds to the run, and it is also the pulse
            // width measured in normalized progress, not in seconds.
            var toggleTime = 0.2f;
            var lastToggle = 0f;
            var toggle = true;
            var startTime = Time.time;
            var normalize = 0f;
            while (normalize < 1)
            {
                // Example: longestDuration 0.7 gives a 0.9 second run. With no targets (0) the run
                // lasts 0.2 seconds.
                normalize = (Time.time - startTime) / (longestDuration + toggleTime);
                EffectA.transform.localEulerAngles = Vector3.forward * 360 * normalize;
                EffectB.transform.localEulerAngles = Vector3.forward * -360 * normalize;
                // Squaring normalize makes the main sprite speed up and end at 20 full turns. Each
                // effect sprite makes one turn, in opposite directions.
                MainSprite.transform.localEulerAngles = Vector3.forward * 360 * 20 * normalize * normalize;

                // Inside each 0.2 window the effect sprites grow from 0.8x to full size while the
                // main sprite shrinks to 0.9, or the reverse. On the frame the window is passed,
                // only lastToggle advances and the direction flips.
                if (normalize - lastToggle < toggleTime)
                {
                    var calculatedNormalize = (normalize - lastToggle) * (1f / toggleTime);
                    if (toggle)
                    {
                        EffectA.transform.localScale = Vector3.Lerp(effectsSmallScale, effectsBigScale, calculatedNormalize);
                        EffectB.transform.localScale = Vector3.Lerp(effectsSmallScale, effectsBigScale, calculatedNormalize);
                        MainSprite.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * 0.9f, calculatedNormalize);
                    }
                    else
                    {
                        EffectA.transform.localScale = Vector3.Lerp(effectsBigScale, effectsSmallScale, calculatedNormalize);
                        EffectB.transform.localScale = Vector3.Lerp(effectsBigScale, effectsSmallScale, calculatedNormalize);
                        MainSprite.transform.localScale = Vector3.Lerp(Vector3.one * 0.9f, Vector3.one, calculatedNormalize);
                    }
                }
                else
                {
                    lastToggle += toggleTime;
                    toggle = !toggle;
                }

                // Between 0.8 and 0.9 progress everything swells toward 1.3x, and the factor
                // reaches 1 at 0.9. These lerps start from the current scale, so they override the
                // pulse set earlier in the same frame.
                if (normalize > 0.8f)
                {
                    var calculatedNormalize = (normalize - 0.8f) * 10f;
                    EffectA.transform.localScale = Vector3.Lerp(EffectA.transform.localScale, effectsBigScale * 1.3f, calculatedNormalize);
                    EffectB.transform.localScale = Vector3.Lerp(EffectB.transform.localScale, effectsBigScale * 1.3f, calculatedNormalize);
                    MainSprite.transform.localScale = Vector3.Lerp(MainSprite.transform.localScale, Vector3.one * 1.3f, calculatedNormalize);
                }

                // Past 0.9 a second lerp pulls all three sprites toward zero scale, and the factor
                // reaches 1 when progress reaches 1.
                if (normalize > 0.9f)
                {
                    var calculatedNormalize = (normalize - 0.9f) * (1f / (1 - 0.9f));
                    EffectA.transform.localScale = Vector3.Lerp(EffectA.transform.localScale, Vector3.zero, calculatedNormalize);
                    EffectB.transform.localScale = Vector3.Lerp(EffectB.transform.localScale, Vector3.zero, calculatedNormalize);
                    MainSprite.transform.localScale = Vector3.Lerp(MainSprite.transform.localScale, Vector3.zero, calculatedNormalize);
                }
                yield return null;
            }

            // The loop exits on the frame where progress reaches 1. Only then is the counter
            // released, the idle particle hidden and the piece destroyed.
            counter.counter--;

            particleEffect.SetActive(false);

            Destruct();
        }

        private float ShowHittedEffect(CounterByReferance counter, HitTreeData data)
        {
            // Works on a copy, so the hit tree's own children list is left as it is. Children
            // whose tile has no main object are dropped, and an empty result returns 0 with no
            // projectiles and no sound.
            var finalList = new List<HitTreeData>(data.childrens);
            for (int i = finalList.Count - 1; i >= 0; i--)
            {
                if (finalList[i].hitData.tile.GetMainObject() == null)
                {
                    finalList.RemoveAt(i);
                }
            }

            if (finalList.Count == 0)
                return 0f;

            bool somethingChanged = false;
            // Bubble sort by the angle from this piece to each tile, in ascending order, so
            // projectiles launch in angular order around it. Passes repeat until one makes no
            // swap.
            do
            {
                somethingChanged = false;
                for (int i = finalList.Count - 1; i >= 1; i--)
                {
                    var angle1 = ColorDestroyEffect.AngleBetweenVector2(transform.position, finalList[i].hitData.tile.transform.position);
                    var angle2 = ColorDestroyEffect.AngleBetweenVector2(transform.position, finalList[i - 1].hitData.tile.transform.position);
                    if (angle2 > angle1)
                    {
                        var temp = finalList[i - 1];
                        finalList[i - 1] = finalList[i];
                        finalList[i] = temp;
                        somethingChanged = true;
                    }
                }
            } while (somethingChanged);

            float farTime = 0f;
            for (int i = 0; i < finalList.Count; i++)
            {
                var distance = Vector3.Distance(transform.position, finalList[i].hitData.tile.transform.position);
                farTime = distance > farTime ? distance : farTime;
            }

            var singleTime = finalList.Count * 0.05f;

            for (int i = 0; i < finalList.Count; i++)
            {
                var tile = finalList[i].hitData.tile;
                var tilePosition = tile.GetPosition();

                var mainAndSub = new MainAndSub(objectLogic.MainType, objectLogic.SubType);

                // One pooled projectile per remaining target, starting at this piece and curving
                // to the tile over duration seconds.
                var effect = ReferanceHandler.Get(ReferanceHandler.instance.ColorSwitchProjectile);
                effect.transform.position = transform.position;
                var curveLerp = effect.GetComponent<CurveLerp>();
                curveLerp.forceUp = true;
                curveLerp.bendMultiplyN = 0.02f;
                curveLerp.bendMultiplyP = 0.1f;
                curveLerp.duration = duration;

                System.Action delay = () =>
                {

                };

                curveLerp.Show(tilePosition, false, delay);
            }

            // One sound plays per activation, however many projectiles were launched.
            Audio.instance.playSound("BlockBlast2-EndGameProjectile", 0.05f);

            return duration;
        }

        /// <summary>
        /// Raises MainSprite by 10 sorting orders for creationEffectDuration so the new piece draws
        /// above nearby pieces. The counter is held until the order is put back.
        /// </summary>
        private IEnumerator OnShowCreationEffectEventC(CounterByReferance counter)
        {
            counter.counter++;
            MainSprite.sortingOrder += 10;
            yield return new WaitForSeconds(creationEffectDuration);
            MainSprite.sortingOrder -= 10;
            counter.counter--;
        }
        #endregion
    }
}
