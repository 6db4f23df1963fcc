/*
 * The standard coloured bubble. Its logic lets colour matching use it, and ManipulatedBool
 * switches it from a pass-through ball that can only be hit directly to a solid one that
 * neighbours can hit. The UI picks its sprite from the colour. It plays a pop that grows, flashes
 * and fades the bubble before destroying it and telling the logic. It also plays a short pulse
 * when the ball lands without a match.
 */
using System.Collections;
using UnityEngine;

namespace BubbleShooter
{
    public class NormalBallLogic : BallBaseLogic
    {
        public override bool GetIsPassThrough()
        {
            // Passes through unless ManipulatedBool is set.
            if (ManipulatedBool)
            {
                return false;
            }
            return true;
        }

        public override CanBeHitTypes GetCanBeHitType()
        {
            return ManipulatedBool ? CanBeHitTypes.NEIGHBOR : CanBeHitTypes.DIRECT;
        }

        public override bool GetCanHitNeighbor()
        {
            return true;
        }

        public override bool GetCanBeUsedForColorMatch()
        {
            return true;
        }

        public override BallBaseUI CreatePlayObjectUI()
        {
            var asd = Object.Instantiate(PrefabReferance.instance.NORMAL_BUBBLE).GetComponent<BallBaseUI>();
            return asd;
        }
    }

    public class NormalBallUI : BallBaseUI
    {
        public SpriteRenderer MainSprite;
        public SpriteRenderer MainSpriteAddative;
        public Sprite[] BubblesSprites;
        private float nextIdleAnimTime;
        private void Update()
        {
            if(Time.time >= nextIdleAnimTime)
            {
                nextIdleAnimTime = Time.time + Random.Range(5f, 25f);
            }
        }
        public override void OnCreate()
        {
            nextIdleAnimTime = Time.time + Random.Range(5f, 25f);
            // Colours start at 1: colour 1 uses BubblesSprites[0]. The additive overlay copies the
            // same sprite for the flash.
            MainSprite.sprite = BubblesSprites[(int)logicBase.ColorType - 1];
            MainSpriteAddative.sprite = MainSprite.sprite;

            transform.localScale = GraphicHelper.GetScaleToBallSize(MainSprite.sprite, 1f);
            base.OnCreate();
        }
        protected override void PlayExplodeAnim(CounterByReferance counter)
        {
            // Plays at most once per move. hitPhase holds the MovesUsed count of the last pop, and
            // a second request in the same move returns here.
            if (hitPhase == GameHandler.instance.MovesUsed )
            {
                return;
            }
            hitPhase = GameHandler.instance.MovesUsed;
            StartCoroutine(ExplodeC(counter));
        }
        private IEnumerator ExplodeC(CounterByReferance counter)
        {
            if (counter != null)
            {
                counter.counter++;
            }
            Audio.instance.playSound("Pop", 0.05f);
            // Detached from its parent and made kinematic so grid movement and physics no longer
            // move it while it animates.
            transform.SetParent(null);
            this.GetComponent<Rigidbody2D>().isKinematic = true;
            MainSpriteAddative.gameObject.SetActive(true);
            SpriteRenderer[] sprites = this.GetComponentsInChildren<SpriteRenderer>();

            float normalize = 0f;
            float startTime = Time.time;
            Vector3 startScale = transform.localScale;
            Vector3 endScale = startScale * 2f;
            bool reduceCounter = false;
            System.Action ExplodeEff = delegate ()
             {
                 GameObject explodeEffectBubble = ReferanceHandler.Get(ReferanceHandler.instance.BubbleExplode);
                 explodeEffectBubble.transform.position = transform.position;
                 explodeEffectBubble.SetActive(true);

                 ExplodeEffect explodeEffect = ReferanceHandler.Get(ReferanceHandler.instance.ExplodeEffect).GetComponent<ExplodeEffect>();
                 explodeEffect.gameObject.SetActive(true);
                 explodeEffect.transform.position = transform.position;
                 explodeEffect.transform.localScale = transform.lossyScale;
                 explodeEffect.ShowEffect(MainSprite.sprite, false);
             };
            
            // A falling bubble shows the burst at once and skips the animation loop.
            if(isFalling)
            {
                ExplodeEff();
            }
            // Over 0.3 s the bubble grows to twice its size. In the first half the white overlay
            // fades in, reaching alpha 0.5 at normalize 0.25. Past the half, the burst effects
            // fire once and every sprite fades out.
            while (normalize < 1f && !isFalling)
            {
                normalize = (Time.time - startTime) / 0.3f;
                normalize = normalize > 1f ? 1f : normalize;
                transform.localScale = Vector3.Lerp(startScale, endScale, normalize);
                if (normalize > 0.5f)
                {
                    if(ExplodeEff != null)
                    {
                        ExplodeEff();
                        ExplodeEff = null;
                    }
                    for (int i = 0; i < sprites.Length; i++)
                    {
                        // Lerps from the current colour each frame, so the fade compounds; it
                        // reaches zero alpha when normalize hits 1 and t becomes 1.
                        sprites[i].color = Color.Lerp(sprites[i].color, new Color(sprites[i].color.r, sprites[i].color.g, sprites[i].color.b, 0f), normalize * 2f - 1f);
                    }
                }
                else
                {
                    MainSpriteAddative.color = Color.Lerp(new Color(1f, 1f, 1f, 0f), new Color(1f, 1f, 1f, 1f), normalize * 2f);
                }
                // The counter is released at the halfway point, letting waiting code carry on
                // while the fade finishes.
                if (normalize > 0.5f && !reduceCounter)
                {
                    reduceCounter = true;
                    if (counter != null)
                    {
                        counter.counter--;
                    }
                }
                yield return null;
            }


            // Covers the falling path, where the loop never ran, so the counter raised above is
            // always lowered exactly once.
            if (!reduceCounter && counter != null)
            {
                counter.counter--;
            }
            Destroy(this.gameObject);
            // The logic is told its UI is gone only after the object is destroyed.
            logicBase.UIDestroyed();
        }

        public override void OnPositionNoMatch()
        {
            StartCoroutine(OnPositionNoMatchC());
        }

        private IEnumerator OnPositionNoMatchC()
        {
            float normalize = 0f;
            float startTime = Time.time;
            Vector3 startScale = transform.localScale;
            Vector3 endScale = startScale * 1.5f;
            MainSpriteAddative.gameObject.SetActive(true);
            // A 0.2 s pulse. The first half grows to 1.5x and fades the overlay in to alpha 0.5;
            // the second half returns both. At normalize 0.25 the scale is 1.25x.
            while (normalize < 1f)
            {
                normalize = (Time.time - startTime) / 0.2f;
                normalize = normalize > 1f ? 1f : normalize;
                if (normalize < 0.5f)
                {
                    transform.localScale = Vector3.Lerp(startScale, endScale, normalize * 2f);
                    MainSpriteAddative.color = Color.Lerp(new Color(1f, 1f, 1f, 0f), new Color(1f, 1f, 1f, 0.5f), normalize * 2f);
                }
                else
                {
                    transform.localScale = Vector3.Lerp(endScale, startScale, normalize * 2f - 1f);
                    MainSpriteAddative.color = Color.Lerp(new Color(1f, 1f, 1f, 0.5f), new Color(1f, 1f, 1f, 0f), normalize * 2f - 1f);
                }
                yield return null;
            }
            // Hides the overlay again so it does not linger over the bubble.
            MainSpriteAddative.gameObject.SetActive(false);
        }
    }
}
