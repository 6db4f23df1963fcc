/*
 * The chick egg view. It is scaled from FrontLayers[3], which also serves as the spin-fall sprite
 * on every hit. Each hit plays the egg sound.
 */
using UnityEngine;


namespace BlockBlastTwo
{
    public class ChickEggUI : PlayObjectBaseUI
    {
        public SpriteRenderer MainSprite;
        public SpriteRenderer ChickSprite;
        public Sprite[] FrontLayers;


        public override void Init()
        {
            base.Init();
            transform.SetParent(Board.instance.BoardParent, false);

            transform.localScale =
                GraphicHelper.GetScaleToTileSize(FrontLayers[3], sizeMultiplyVal: 1);

            BreakEffect.instance.Cache(MainSprite.sprite);

            gameObject.SetActive(true);
        }

        public override void OnHitEvent(HitTreeData data, CounterByReferance counter)
        {
            if(objectLogic.objectLives == 0 && !objectLogic.disableBreakEffect)
            {
                BreakEffect.instance.transform.position = transform.position;
                BreakEffect.instance.CreateSpinFallDown(FrontLayers[3]);
                Audio.instance.playSound("BlockBlast2-egghit", 0.05f);
            }
            else if(objectLogic.objectLives > 0)
            {
                BreakEffect.instance.transform.position = transform.position;
                BreakEffect.instance.CreateSpinFallDown(FrontLayers[3]);
                // With n lives left, the egg shows FrontLayers[n - 1]. After the first hit, lives
                // 3 selects FrontLayers[2].
                MainSprite.sprite = FrontLayers[objectLogic.objectLives-1];
                StartCoroutine(OnCantClick(counter));
                Audio.instance.playSound("BlockBlast2-egghit", 0.05f);
            }
            base.OnHitEvent(data, counter);
        }
    }
}
