/*
 * A toy piece that can be neither touched nor hit; it removes itself once a fall finishes with it
 * on a bottom spot.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BlockBlastTwo
{
    public class ToyLogic : PlayObjectBaseLogic
    {
        public ToyLogic()
        {
            // Registered in the constructor and keyed by this object, so OnDestroy can remove
            // exactly this handler.
            GameHandler.instance.OnFallDownFinish.Add(this, OnFallDownFinish);
        }

        bool OnFallDownFinish(CounterByReferance counter, bool ignoreCreationAndMove, List<Tile> repeatHitTiles)
        {
            // Returns true only when the toy removed itself; on any other tile it stays and
            // reports false.
            if (CurrentTile.IsBottomSpot)
            {
                DestroySelfDisableEffect(true);
                return true;
            }
            return false;
        }

        protected override void OnDestroy(bool disableEvents)
        {
            GameHandler.instance.OnFallDownFinish.Remove(this);
            base.OnDestroy(disableEvents);
        }

        public override bool GetCanBeTouched()
        {
            return false;
        }

        public override CanBeHitTypes GetCanBeHitType()
        {
            return CanBeHitTypes.NON;
        }

        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            return GameObject.Instantiate(PrefabsReferance.instance.Toy).GetComponent<PlayObjectBaseUI>();
        }
    }
}
