/*
 * Drives the on-board look of an ordinary colored cube whose sprite is chosen from its logic's
 * subtype, and reacts to that logic's events. Init subscribes to the logic's events, sets the
 * sprite, puts the cube under the board parent, scales it to a tile and shows it. A killing hit
 * plays a short pop-and-glow, spawns an explode effect and only then hands over to the base
 * handler, keeping the shared counter raised in the meantime. Swap and hint callbacks shift
 * sorting orders by fixed amounts, and static state picks a rising match-sound index across one
 * player move.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

namespace MatchThreeTwo
{
    public class NormalCube : PlayObjectBaseUI
    {
        public SpriteRenderer MainSprite;
        public SpriteRenderer MainSpriteAddative;
        public SpriteRenderer BackGlow;
        int waitForJailDestroyCount;

        public override void Init()
        {
            base.Init();

            objectLogic.OnChangeCubeSignEvent += OnChangeCubeSign;
            // Each raise of OnMoveToCenterEvent starts two coroutines: the glow and sorting one in
            // this class, and OnMoveToCenterEventC, which also receives the swipe flag.
            objectLogic.OnMoveToCenterEvent += ((Vector3 center, CounterByReferance counter, bool userSwipe) => StartCoroutine(OnMoveToCenterEvent(center, counter)));
            objectLogic.OnMoveToCenterEvent += ((Vector3 center, CounterByReferance counter, bool userSwipe) => StartCoroutine(OnMoveToCenterEventC(center, counter, userSwipe)));
            SetGraphic();
            transform.SetParent(Board.instance.BoardParent, false);
            transform.localScale = GraphicHelper.GetScaleToTileSize(MainSprite.sprite, 1f);
            gameObject.SetActive(true);
            OnChangeCubeSign(0);
        }


        public override void SetGraphic()
        {
            // Items is indexed by SubType minus one, so subtypes start at 1; subtype 1 uses
            // Items[0]. The glow and additive overlay reuse the same sprite.
            MainSprite.sprite = ReferanceHandler.instance.Items[(int)objectLogic.SubType - 1];
            BackGlow.sprite = MainSprite.sprite;
            MainSpriteAddative.sprite = MainSprite.sprite;
        }

        public override void OnSwitch(bool flag)
        {
            // Switching in adds 5 to both orders and switching out takes 5 away, so calls must
            // come in true/false pairs to restore the starting order.
            int addative = flag ? 5 : -5;
            MainSprite.sortingOrder += addative;
            MainSpriteAddative.sortingOrder += addative;

        }

        public override void OnColorDestroyTouch()
        {
            MainSpriteAddative.gameObject.SetActive(true);
            StartCoroutine(OnColorDestroyTouchC());
        }

        /// <summary>
        /// Fades the additive overlay from clear to opaque over 0.1 seconds. Normalize may pass 1
        /// on the last frame, but Color.Lerp clamps it, so the end alpha is exactly 1.
        /// </summary>
        private IEnumerator OnColorDestroyTouchC()
        {
            float startTime = Time.time;
            float normalize = 0;
            while (normalize < 1)
            {
                normalize = (Time.time - startTime) / 0.1f;
                MainSpriteAddative.color = Color.Lerp(new Color(1f, 1f, 1f, 0f), new Color(1f, 1f, 1f, 1f), normalize);
                yield return null;
            }
        }

        /// <summary>
        /// Only the killing hit, with the break effect enabled, delays the base handler until the
        /// pop animation ends. Every other hit goes to the base at once.
        /// </summary>
        public override void OnHitEvent(HitTreeData data, CounterByReferance counter)
        {
            if (objectLogic.objectLives == 0 && !objectLogic.disableBreakEffect)
            {
                StartCoroutine(DestroyEffectC(data,counter));
            }
            else
                base.OnHitEvent(data, counter);
        }

        IEnumerator DestroyEffectC(HitTreeData data, CounterByReferance counter)
        {
            // The counter stays raised for the 0.05 second pop and is lowered just before the base
            // handler runs. For example it goes 0 to 1 during the animation and back to 0, so
            // anything waiting for zero waits for the pop.
            counter.counter++;
            MainSpriteAddative.gameObject.SetActive(true);
            Vector3 scalestart = transform.localScale;
            Vector3 scaleend = transform.localScale * 1.2f;
            float startTime = Time.time;
            float normalize = 0;
            while (normalize < 1)
            {
                normalize = (Time.time - startTime) / 0.05f;
                MainSpriteAddative.color = Color.Lerp(new Color(1f, 1f, 1f, 0f), new Color(1f, 1f, 1f, 0.4f), normalize);
                transform.localScale = Vector3.Lerp(scalestart, scaleend, normalize);
                yield return null;
            }
            ExplodeEffect effect = ReferanceHandler.Get(ReferanceHandler.instance.ItemExplodeEffect).GetComponent<ExplodeEffect>();
            effect.gameObject.SetActive(true);
            effect.transform.position = transform.position;
            effect.transform.localScale = transform.lossyScale;
            effect.ShowEffect(MainSprite.sprite, false);
            counter.counter--;
            base.OnHitEvent(data, counter);
        }

        protected override void PlayExplosionEffect()
        {
            PlayMatchAudio();
        }

        void OnChangeCubeSign(int nearMatchColorsCount)
        {
        }


        /// <summary>
        /// Showing a hint turns on the glow and lifts all three renderers by 3; hiding takes 3 off
        /// again, so show and hide must be paired.
        /// </summary>
        public override void OnShowAsHint(bool isShow)
        {
            BackGlow.gameObject.SetActive(isShow);
            int addative = isShow ? 3 : -3;

            BackGlow.sortingOrder += addative;
            MainSprite.sortingOrder += addative;
            MainSpriteAddative.sortingOrder += addative;
        }

        IEnumerator WaitForJailDestroyC(int myWaitForJailDestroyCount)
        {
            while (myWaitForJailDestroyCount == waitForJailDestroyCount)
            {
                if (objectLogic.CurrentTile.IsJail())
                {
                    yield return null;
                }
                else
                {
                    OnChangeCubeSign(0);
                }
            }
        }

        IEnumerator OnMoveToCenterEvent(Vector3 center, CounterByReferance counter)
        {
            // A cube already at the center gets orders 7/8/9 and any other gets 5/6/7, so the
            // centered piece draws over the ones moving in. The glow stays on for
            // moveToCenterDuration.
            if (Vector3.Distance(transform.position, center) < 0.01f)
            {
                MainSprite.sortingOrder = 8;
                MainSpriteAddative.sortingOrder = 9;
                BackGlow.sortingOrder = 7;
            }
            else
            {
                MainSprite.sortingOrder = 6;
                MainSpriteAddative.sortingOrder = 7;
                BackGlow.sortingOrder = 5;
            }
            BackGlow.gameObject.SetActive(true);

            yield return new WaitForSeconds(moveToCenterDuration);
            BackGlow.gameObject.SetActive(false);
        }


        /// <summary>
        /// A value of -1 means the GameHandler handlers are not yet hooked, so the first match
        /// sound subscribes them once for all cubes.
        /// </summary>
        static int audioTimes = -1;

        static bool canIncrease = false;
        static bool toggleSound = false;
        static void PlayMatchAudio()
        {
            if (audioTimes == -1)
            {
                audioTimes = 1;
                // A new player move resets the index to 1 and stops counting until a match sound
                // plays.
                GameHandler.instance.OnPlayerMoveEvent += (() => { audioTimes = 1; canIncrease = false; });
                GameHandler.instance.OnPhaseFinish += (() =>
                {
                    // When a phase ends after a match sound, an index below 3 is set to 2 and then
                    // incremented to 3. So after a move, the first phase plays 1 or 2, the next
                    // cascade plays 3, then 4, and 5 at most.
                    if (audioTimes < 3 && canIncrease)
                    {//may it was only a swipe
                        audioTimes = 2;

                    }
                    if (canIncrease)
                        audioTimes++;
                    canIncrease = false;//start counting after fall down finish
                });
            }
            canIncrease = true;

            if (audioTimes > 5)
                audioTimes = 5;
            // Below 3 the index alternates between 1 and 2 through toggleSound, which flips on
            // every call.
            if (audioTimes < 3)
                audioTimes = toggleSound ? 1 : 2;

            Audio.instance.playSound("Match3_match_" + audioTimes, 0.05f);

            Audio.instance.playSound("BlockBlast2-Match",0.05f);
            toggleSound = !toggleSound;
        }
    }
}
