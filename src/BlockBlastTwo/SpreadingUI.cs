/*
 * Shows the spreading blocker on the board and animates its growth. Spread raises the caller's
 * counter, plays the spreading effect at the target tile and waits for it to finish. It then runs
 * the replacement action and refreshes the cube signs before lowering the counter, so the caller
 * can wait on that counter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;

namespace BlockBlastTwo
{
    public class SpreadingUI : PlayObjectBaseUI
    {
        public override void Init()
        {
            base.Init();
            transform.SetParent(Board.instance.BoardParent, false);
            transform.localScale = GraphicHelper.GetScaleToTileSize(GetComponentInChildren<SpriteRenderer>().sprite);
            // The sprite is cached with BreakEffect for the spin-fall shown when the piece breaks.
            BreakEffect.instance.Cache(GetComponentInChildren<SpriteRenderer>().sprite);
            gameObject.SetActive(true);
        }

        public override void OnHitEvent(HitTreeData data, CounterByReferance counter)
        {
            // The break effect and sound play only when the last life is gone and the logic has
            // not disabled break effects.
            if (objectLogic.objectLives == 0)
            {
                if (!objectLogic.disableBreakEffect)
                {
                    BreakEffect.instance.transform.position = transform.position;
                    BreakEffect.instance.CreateSpinFallDown(GetComponentInChildren<SpriteRenderer>().sprite);
                    Audio.instance.playSound("BlockBlast2-icehit", 0.05f);
                }
            }
            base.OnHitEvent(data, counter);
        }

        public IEnumerator Spread(Vector3 sourcePosition, Tile spreadToTile, Action spreadingLogicAction, CounterByReferance counter)
        {
            counter.counter++;
            CounterByReferance effectCounter = new CounterByReferance();

            // The effect direction is the normalized board-local vector from the source neighbour
            // to the target tile.
            SpreadingIceEffect.instance.StartEffect(spreadToTile.GetPosition(), (spreadToTile.transform.localPosition - sourcePosition).normalized, effectCounter);
            while (!effectCounter.IsFinish())
            {
                yield return null;
            }
            spreadingLogicAction();
            GameHandler.instance.RefreshCubesSignes();
            counter.counter--;
        }
        
    }

}
