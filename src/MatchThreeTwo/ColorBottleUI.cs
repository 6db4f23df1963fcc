/*
 * Renders a colour bottle on the board. It plays an explosion when its logic runs out of lives and
 * swaps its sprite when ColorBottleLogic assigns a colour. ChangeColor reads the colour from the
 * logic object, not from its subType argument.
 */
namespace MatchThreeTwo
{
    using UnityEngine;

    public class ColorBottleUI : PlayObjectBaseUI
    {
        public SpriteRenderer MainSprite;
        public Sprite[] colorBallSprites;

        public override void Init()
        {
            base.Init();
            transform.SetParent(Board.instance.BoardParent, false);
            transform.localScale = GraphicHelper.GetScaleToTileSize(MainSprite.sprite, 1f);
            gameObject.SetActive(true);
        }

        public override void OnHitEvent(HitTreeData data, CounterByReferance counter)
        {
            // Runs only at zero lives, and only if the logic has not disabled break effects.
            if (objectLogic.objectLives == 0 && !objectLogic.disableBreakEffect)
            {
                ExplodeEffect effect = ReferanceHandler.Get(ReferanceHandler.instance.ItemExplodeEffect).GetComponent<ExplodeEffect>();
                effect.gameObject.SetActive(true);
                effect.transform.position = transform.position;
                effect.transform.localScale = transform.lossyScale;
                // Feeds the burst the sprite of the first child SpriteRenderer found, which may be
                // MainSprite itself.
                effect.ShowEffect(GetComponentInChildren<SpriteRenderer>().sprite);
            }
            base.OnHitEvent(data, counter);
        }

        public void ChangeColor(PlayObjectBaseLogic.PlayObjectColor subType, CounterByReferance counter)
        {
            GameObject Plus = ReferanceHandler.Get(ReferanceHandler.instance.EndGameBoostCreationEffect);
            Plus.transform.position = transform.position;
            Plus.SetActive(true);

            // Indexes the sprite array by colour value minus one, the inverse of the plus-one used
            // in ColorBottleLogic.
            MainSprite.sprite = colorBallSprites[(int)objectLogic.SubType - 1];
            // The click lockout is tied to the caller's counter.
            StartCoroutine(OnCantClick(counter));
        }
    }
}
