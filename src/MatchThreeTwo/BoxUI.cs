/*
 * Shows a box scaled to one tile, and plays the break effect with its sprite when lives reach zero
 * unless that effect is disabled.
 */
using UnityEngine;

namespace MatchThreeTwo
{
    public class BoxUI : PlayObjectBaseUI
    {

        public override void Init()
        {
            base.Init();

            transform.SetParent(Board.instance.BoardParent, false);
            transform.localScale = GraphicHelper.GetScaleToTileSize(GetComponentInChildren<SpriteRenderer>().sprite, 1);
            gameObject.SetActive(true);
        }

        public override void OnHitEvent(HitTreeData data, CounterByReferance counter)
        {
            // Plays only at exactly zero lives with the break effect enabled, before the base hit
            // handling.
            if (objectLogic.objectLives == 0  && !objectLogic.disableBreakEffect)
            {
                ExplodeEffect explodeObjectClone = ReferanceHandler.Get(ReferanceHandler.instance.ItemExplodeEffect).GetComponent<ExplodeEffect>();
                explodeObjectClone.gameObject.SetActive(true);
                explodeObjectClone.transform.position = transform.position;
                explodeObjectClone.transform.localScale = transform.lossyScale;
                explodeObjectClone.ShowEffect(GetComponentInChildren<SpriteRenderer>().sprite, false);

            }
            base.OnHitEvent(data, counter);
        }
    }
}
