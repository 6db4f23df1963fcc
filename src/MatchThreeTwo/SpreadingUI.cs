/*
 * Draws the spreading piece. Init sizes and places it, and a final hit shows a break effect and
 * plays a sound. The Spread coroutine plays the ice effect that carries the spread from its source
 * toward the target tile, then runs the logic's conversion action.
 */
using System.Collections;
using UnityEngine;

namespace MatchThreeTwo
{
    public class SpreadingUI : PlayObjectBaseUI
    {
        public override void Init()
        {
            base.Init();
            this.transform.SetParent(Board.instance.BoardParent, false);
            this.transform.localScale = GraphicHelper.GetScaleToTileSize(GetComponentInChildren<SpriteRenderer>().sprite);
            this.gameObject.SetActive(true);
        }
        public override void OnHitEvent(HitTreeData data, CounterByReferance counter)
        {
            // The break effect and sound appear only when the hit leaves zero lives and the break
            // effect is not disabled.
            if (objectLogic.objectLives == 0 && !objectLogic.disableBreakEffect)
            {
                ExplodeEffect effect = ReferanceHandler.Get(ReferanceHandler.instance.ItemExplodeEffect).GetComponent<ExplodeEffect>();
                effect.gameObject.SetActive(true);
                effect.transform.position = this.transform.position;
                effect.transform.localScale = this.transform.lossyScale;
                effect.ShowEffect(GetComponentInChildren<SpriteRenderer>().sprite, false);
                Audio.instance.playSound("BlockBlast2-icehit", 0.05f);
            }

            base.OnHitEvent(data, counter);
        }

        /// <summary>
        /// Keeps the caller's counter raised from start to finish, so fall-down handling waits for
        /// the spread animation.
        /// </summary>
        public IEnumerator Spread(Vector3 sourcePosition, Tile spreadToTile, System.Action spreadingLogicAction, CounterByReferance counter)
        {
            counter.counter++;
            CounterByReferance effectCounter = new CounterByReferance();
            
            // The direction runs from the source tile's local position toward the target tile's
            // local position, normalized so only the heading matters.
            SpreadingIceEffect.instance.StartEffect(spreadToTile.GetPosition(), (spreadToTile.transform.localPosition - sourcePosition).normalized, effectCounter);

            while (!effectCounter.IsFinish())
                yield return null;

            // The board change happens only after the effect reports it has finished.
            spreadingLogicAction.Invoke();
            counter.counter--;
        }
    }
}
