/*
 * Shows a crate with the boost it hides drawn inside. SetBoostType sets the inner sprite to the
 * colour's item sprite, or to the colour's bomb sprite for bombs. It also shows a horizontal or
 * vertical stripe overlay, only for missiles. OnHitEvent swaps the crate sprite to a front layer
 * while lives remain, and plays the item explosion at zero lives unless the break effect is
 * disabled. It then always calls the base handler.
 */
using UnityEngine;

namespace MatchThreeTwo
{
    public class BoostCrateUI : PlayObjectBaseUI
    {
        [SerializeField] public SpriteRenderer MainSprite;
        [SerializeField] public SpriteRenderer BoostSprite;
        [SerializeField] public SpriteRenderer StripesSprite;
        [SerializeField] public Sprite[] FrontLayers;
        [SerializeField] public Sprite HorzStripe;
        [SerializeField] public Sprite VertStripe;
        [SerializeField] public Sprite[] bombs;

        public override void Init()
        {
            base.Init();
            transform.SetParent(Board.instance.BoardParent, false);
            transform.localScale = GraphicHelper.GetScaleToTileSize(MainSprite.sprite);
            gameObject.SetActive(true);
        }

        public override void OnHitEvent(HitTreeData data, CounterByReferance counter)
        {
            if (objectLogic.objectLives==0 && !objectLogic.disableBreakEffect)
            {
                ExplodeEffect clone = ReferanceHandler.Get(ReferanceHandler.instance.ItemExplodeEffect).GetComponent<ExplodeEffect>();
                clone.gameObject.SetActive(true);
                clone.transform.position = transform.position;
                clone.transform.localScale = transform.lossyScale;
                clone.ShowEffect(GetComponentInChildren<SpriteRenderer>().sprite,false);

                Audio.instance.playSound("BlockBlast2-egghit");
            }
            else if(objectLogic.objectLives>0)
            {
                // Lives L select FrontLayers[L-1], e.g. 2 lives shows FrontLayers[1] and 1 life
                // shows FrontLayers[0], so the array must cover the largest L that reaches here.
                MainSprite.sprite = FrontLayers[objectLogic.objectLives - 1];
                StartCoroutine(OnCantClick(counter));

                Audio.instance.playSound("BlockBlast2-egghit");
            }

            base.OnHitEvent(data, counter);
        }

        public void SetBoostType(PlayObjectBaseLogic.PlayObjectType boostType, PlayObjectBaseLogic.PlayObjectColor boostColor)
        {
            // For bombs the stripe sprite is left as it was; the SetActive call at the end hides
            // it.
            if (boostType== PlayObjectBaseLogic.PlayObjectType.MISSLE_HORIZONTAL)
            {
                StripesSprite.sprite = HorzStripe;
            }
            if (boostType == PlayObjectBaseLogic.PlayObjectType.MISSLE_VERTICAL)
            {
                StripesSprite.sprite = VertStripe;
            }
            // Colour 1 maps to index 0, both in Items and in bombs below.
            BoostSprite.sprite = ReferanceHandler.instance.Items[(int)boostColor-1];
            if (boostType == PlayObjectBaseLogic.PlayObjectType.BOMB)
            {
                BoostSprite.sprite = bombs[(int)boostColor-1];
            }
            StripesSprite.gameObject.SetActive(boostType== PlayObjectBaseLogic.PlayObjectType.MISSLE_HORIZONTAL || boostType== PlayObjectBaseLogic.PlayObjectType.MISSLE_VERTICAL);
        }
    }
}
