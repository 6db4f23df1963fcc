/*
 * Shows the chick egg. Each hit that leaves lives picks a front sprite by the number of lives
 * left. The final hit shows a break effect, when break effects are enabled. FrontLayers[3] sets
 * the scale and is the image used for every break effect.
 */
using UnityEngine;

namespace MatchThreeTwo
{
    public class ChickEggUI : PlayObjectBaseUI
    {
        public SpriteRenderer MainSprite;
        public SpriteRenderer ChickSprite;

        /// <summary>
        /// Holds at least four sprites: FrontLayers[3] is the full egg and lower indices are later
        /// stages.
        /// </summary>
        public Sprite[] FrontLayers;

        public override void Init()
        {
            base.Init();
            this.transform.SetParent(Board.instance.BoardParent, false);
            this.transform.localScale = GraphicHelper.GetScaleToTileSize(FrontLayers[3], 1.0f);
            this.gameObject.SetActive(true);
        }

        public override void OnHitEvent(HitTreeData data, CounterByReferance counter)
        {
            if (objectLogic.objectLives == 0 && !objectLogic.disableBreakEffect)
            {
                ExplodeEffect clone = ReferanceHandler.Get(ReferanceHandler.instance.ItemExplodeEffect).GetComponent<ExplodeEffect>();
                clone.gameObject.SetActive(true);
                clone.transform.position = this.transform.position;
                clone.transform.localScale = this.transform.lossyScale;
                clone.ShowEffect(FrontLayers[3], false);
                Audio.instance.playSound("BlockBlast2-egghit");
            }
            else if (objectLogic.objectLives > 0)
            {
                ExplodeEffect clone = ReferanceHandler.Get(ReferanceHandler.instance.ItemExplodeEffect).GetComponent<ExplodeEffect>();
                clone.gameObject.SetActive(true);
                clone.transform.position = this.transform.position;
                clone.transform.localScale = this.transform.lossyScale;
                clone.ShowEffect(FrontLayers[3], false);

                // The sprite index is lives remaining minus one at event time; for example, 3
                // lives left shows FrontLayers[2], and 1 left shows FrontLayers[0].
                MainSprite.sprite = FrontLayers[objectLogic.objectLives - 1];
                // OnCantClick is given the shared counter here, unlike the chocolate egg, which
                // passes a fresh one.
                StartCoroutine(OnCantClick(counter));
                Audio.instance.playSound("BlockBlast2-egghit");
            }
            base.OnHitEvent(data, counter);
        }
    }
}
