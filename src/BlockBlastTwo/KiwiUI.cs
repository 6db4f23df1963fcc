/*
 * Draws a kiwi piece whose sprite follows its remaining lives: FrontLayers[lives - 1] is shown
 * after Init, after a hit that leaves lives, and in UpdateGraphic. A hit that leaves lives, or
 * that ends them with the break effect enabled, spawns a spin-fall copy of FrontLayers[0] at the
 * kiwi and plays the slice sound, then runs the base hit handling. Init must run before Shake
 * because Init is where the child Animator is fetched.
 */
using UnityEngine;

namespace BlockBlastTwo
{
    public class KiwiUI : PlayObjectBaseUI
    {
        public SpriteRenderer MainSprite;
        public Sprite[] FrontLayers;

        Animator mator;

        public override void Init()
        {
            base.Init();

            // Lives must be from 1 to FrontLayers.Length here; with 3 lives, FrontLayers[2] is
            // shown.
            MainSprite.sprite = FrontLayers[objectLogic.objectLives - 1];
            transform.SetParent(Board.instance.BoardParent, false);
            transform.localScale = GraphicHelper.GetScaleToTileSize(MainSprite.sprite);

            BreakEffect.instance.Cache(FrontLayers[0]);

            gameObject.SetActive(true);

            mator = GetComponentInChildren<Animator>();
        }

        public override void OnHitEvent(HitTreeData data, CounterByReferance counter)
        {
            // With zero lives and the break effect disabled, neither branch runs and only the base
            // handling applies.
            if (objectLogic.objectLives == 0 && !objectLogic.disableBreakEffect)
            {
                BreakEffect.instance.transform.position = transform.position;
                BreakEffect.instance.CreateSpinFallDown(FrontLayers[0]);

                Audio.instance.playSound("BlockBlast2-slicefruit", 0.05f);
            }
            else if (objectLogic.objectLives > 0)
            {
                BreakEffect.instance.transform.position = transform.position;
                BreakEffect.instance.CreateSpinFallDown(FrontLayers[0]);

                MainSprite.sprite = FrontLayers[objectLogic.objectLives - 1];

                StartCoroutine(OnCantClick(counter));

                Audio.instance.playSound("BlockBlast2-slicefruit", 0.05f);
            }

            base.OnHitEvent(data, counter);
        }

        public void UpdateGraphic()
        {
            MainSprite.sprite = FrontLayers[objectLogic.objectLives - 1];

            GameObject eff = ReferanceHandler.Get(ReferanceHandler.instance.ItemCreationEffect);
            eff.transform.position = transform.position;
            eff.SetActive(true);
            StartCoroutine(OnCantClick(new CounterByReferance()));

            Audio.instance.playSound("BlockBlast2-slicefruit", 0.05f);
        }

        public void Shake(bool shake)
        {
            if (shake)
                mator.Play("Shake3");
            else
                mator.Play("empty");
        }
    }
}
