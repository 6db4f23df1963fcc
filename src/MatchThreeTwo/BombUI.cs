/*
 * Draws a bomb whose sprite is chosen by the logic's SubType, and drives its effects. Init
 * subscribes coroutines to the logic's creation and move-to-center events, sets the sprites, sizes
 * the object to one tile and stores its world scale in originScale for Glow. Glow is started by
 * BombLogic when the bomb is armed. It plays the blast particle and sound once, then pulses the
 * scale and the front sprite's alpha without end. OnHitEvent plays the blast, camera shock wave
 * and Destruct at zero lives, unless OnDestroySelfDisableEffect has turned effects off.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

namespace MatchThreeTwo {
    public class BombUI : PlayObjectBaseUI {
        [SerializeField] public SpriteRenderer MainSprite;
        [SerializeField] public SpriteRenderer FrontSprite;
        [SerializeField] public List<Sprite> BombsSprites;
        /// <summary>
        /// Set by OnDestroySelfDisableEffect; it makes OnHitEvent skip every visual and go straight
        /// to the base handler.
        /// </summary>
        private bool disableEffect = false;
        /// <summary>
        /// World scale right after Init sized the bomb to a tile; Glow pulses around this size.
        /// </summary>
        private Vector3 originScale;
        public override void Init () {
            base.Init ();
            objectLogic.OnShowCreationEffectEvent += (CounterByReferance counter) => StartCoroutine(OnShowCreationEffectEventC(counter));
            objectLogic.OnMoveToCenterEvent += (center, counter, userSwipe) => StartCoroutine(OnMoveToCenterEventC(center, counter, userSwipe));
            SetGraphic();
            transform.SetParent(Board.instance.BoardParent, false);
            transform.localScale = GraphicHelper.GetScaleToTileSize(MainSprite.sprite);
            originScale = transform.lossyScale;
            gameObject.SetActive (true);
        }

        public override void SetGraphic () {
            // SubType 1 maps to BombsSprites[0], so SubType must be at least 1 and no larger than
            // the list's count.
            MainSprite.sprite = BombsSprites[(int) objectLogic.SubType - 1];
            FrontSprite.sprite = MainSprite.sprite;
        }

        public override void OnSwitch (bool flag) {
            // true raises both sorting orders by 5 and false lowers them by 5, so a true/false
            // pair returns them to where they were.
            int addOrder = (flag) ? 5 : -5;
            MainSprite.sortingOrder += addOrder;
            FrontSprite.sortingOrder += addOrder;
        }

        public override void OnDestroySelfDisableEffect (bool force, bool disableEvents) {
            disableEffect = true;
            base.OnDestroySelfDisableEffect (force, disableEvents);
        }

        public override void OnHitEvent(HitTreeData data, CounterByReferance counter)
        {
            if (disableEffect)
            {
                base.OnHitEvent(data, counter);
                return;
            }
            // When lives are above zero nothing happens here, and unlike the disabled path this
            // path does not call base.OnHitEvent.
            if (objectLogic.objectLives == 0)
            {
                GameObject clone = ReferanceHandler.Get(ReferanceHandler.instance.BombExplodeParticle);
                clone.transform.position = transform.position;
                clone.SetActive(true);
                Audio.instance.playSound("BlockBlast-Bomb");
                ShockWaveCamera.instance.RunEffect(transform.position);
                Destruct();
            }
        }


        IEnumerator OnShowCreationEffectEventC (CounterByReferance counter) {
            // The counter stays raised for creationEffectDuration seconds, so code reading it sees
            // the effect as still running.
            counter.counter++;

            // Both renderers are lifted by 10 so the new bomb draws above its neighbours, then
            // dropped back by the same amount.
            MainSprite.sortingOrder += 10;
            FrontSprite.sortingOrder += 10;
            yield return new WaitForSeconds (creationEffectDuration);
            MainSprite.sortingOrder -= 10;
            FrontSprite.sortingOrder -= 10;

            counter.counter--;
        }

        public IEnumerator Glow()
        {
            GameObject clone = ReferanceHandler.Get(ReferanceHandler.instance.BombExplodeParticle);
            clone.transform.position = transform.position;
            clone.SetActive(true);
            Audio.instance.playSound("BlockBlast-Bomb");
            FrontSprite.gameObject.SetActive(true);
            // The outer loop has no exit; it restarts one 0.5 s pulse after another until the
            // coroutine is stopped with the object.
            while (true)
            {
                float startTime = Time.time;
                float normalize = 0;
                while (normalize < 1)
                {
                    // The clamp keeps the scale from nearing zero, which would make lossyScale.x
                    // tiny in the division below.
                    if (transform.localScale.x < 0.01f)
                        transform.localScale = Vector3.one * 0.01f;
                    MainSprite.color = Color.white;
                    // The local scale is rescaled so the pulse starts at originScale in world
                    // space, e.g. local 1, lossy 2, origin 1 gives a start of 0.5 and an end of
                    // 0.6.
                    Vector3 startScale = transform.localScale * originScale.x / transform.lossyScale.x;
                    Vector3 endScale = startScale * 1.2f;
                    // normalize runs from 0 to 1 over 0.5 s. At 0.25 the lerp factor is 0.5, so
                    // the scale is 1.1 times the start and the front sprite's alpha is 0.5. The
                    // second half reverses both changes.
                    normalize = (Time.time - startTime) / 0.5f;
                    if (normalize < 0.5f)
                    {
                        FrontSprite.color = Color.Lerp(Color.white, new Color(1, 1, 1, 0), normalize * 2);
                        transform.localScale = Vector3.Lerp(startScale, endScale, normalize * 2);
                    }
                    else
                    {
                        FrontSprite.color = Color.Lerp(new Color(1, 1, 1, 0), Color.white, normalize * 2 - 1);
                        transform.localScale = Vector3.Lerp(endScale, startScale, normalize * 2 - 1);
                    }
                    yield return null;
                }
            }
        }
    }
}
