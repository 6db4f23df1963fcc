/*
 * Shows chains on the board. Init hooks the logic's move-to-center event so the chain view
 * destructs as soon as that event fires. On the hit that brings lives to zero, unless break
 * effects are disabled, the view shows a break effect built from its own sprite.
 */
using UnityEngine;

namespace MatchThreeTwo
{
    public class ChainsUI : PlayObjectBaseUI
    {
        public override void Init()
        {
            base.Init();

            // Any move-to-center event on this object removes the view at once, whatever center or
            // swipe is passed.
            objectLogic.OnMoveToCenterEvent += (center, counter, userSwipe) =>
            {
                Destruct(false);
            };
            this.transform.SetParent(Board.instance.BoardParent, false);
            this.transform.localScale = GraphicHelper.GetScaleToTileSize(GetComponentInChildren<SpriteRenderer>().sprite, 1.0f);
            this.gameObject.SetActive(true);
            // Sets a small negative depth offset after activation, in addition to the scale taken
            // from the sprite.
            offsetZ = -0.001f;
        }

        public override void OnHitEvent(HitTreeData data, CounterByReferance counter)
        {
            if (objectLogic.objectLives == 0 && !objectLogic.disableBreakEffect)
            {
                ExplodeEffect clone = ReferanceHandler.Get(ReferanceHandler.instance.ItemExplodeEffect).GetComponent<ExplodeEffect>();
                clone.gameObject.SetActive(true);
                clone.transform.position = this.transform.position;
                clone.transform.localScale = this.transform.lossyScale;
                clone.ShowEffect(GetComponentInChildren<SpriteRenderer>().sprite, false);
            }
            base.OnHitEvent(data, counter);
        }
    }
}
