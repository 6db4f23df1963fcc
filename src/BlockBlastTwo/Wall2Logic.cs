/*
 * A wall that blocks touch and falling and cannot be hit until ten destroyed cubes of its own
 * SubType have been counted. Once armed, it waits for the next finished fall, adds its own tile to
 * the repeat-hit list and unregisters, and from then on it reports a normal hit type so that hit
 * can land.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BlockBlastTwo
{
    public class Wall2Logic : PlayObjectBaseLogic
    {
        private bool canExplode;
        private int cubesToCollect = 10;

        public override void OnCreate()
        {
            base.OnCreate();

            PlayobjectDestroyedEvent events = new PlayobjectDestroyedEvent();
            events.referance = this;
            // The destroyed-event's priority is the wall's current row, read each time it is
            // asked.
            events.getPriotiy = new System.Func<int>(() =>
            {
                return CurrentTile.GetY();
            });
            events.action = OnPlayobjectDestroyed;
            GameHandler.instance.OnPlayobjectDestroyedEvents.Add(events);
            GameHandler.instance.OnFallDownFinish.Add(this, Explode);
        }

        private void OnPlayobjectDestroyed(PlayObjectBaseLogic objectLogic)
        {
            // Only plain and colour-changing cubes of the wall's SubType count, and fillConsumed
            // marks a cube as used so no other wall counts it again.
            bool playObjectMatch = objectLogic.MainType == PlayObjectType.NORMAL_CUBE ||
                       objectLogic.MainType == PlayObjectType.CUBE_CHANGE_COLOR;

            if (playObjectMatch && SubType == objectLogic.SubType &&
                !objectLogic.fillConsumed)
            {
                objectLogic.fillConsumed = true;
                cubesToCollect--;

                // At ten collected the wall arms itself and removes its own destroyed listener, so
                // later cubes are neither counted nor consumed.
                if (cubesToCollect <= 0)
                {
                    canExplode = true;
                    // Remove the event from the list.
                    for (int i = 0; i < GameHandler.instance.OnPlayobjectDestroyedEvents.Count; i++)
                    {
                        if (GameHandler.instance.OnPlayobjectDestroyedEvents[i].referance == this)
                        {
                            GameHandler.instance.OnPlayobjectDestroyedEvents.RemoveAt(i);
                            break;
                        }
                    }
                }
            }
        }

        private bool Explode(CounterByReferance counter, bool ignoreCreationAndMove, List<Tile> repeatHitTiles)
        {
            // Before arming, or on passes flagged ignoreCreationAndMove, nothing happens; once
            // armed it unregisters from fall events and queues its tile for a repeat hit.
            if (ignoreCreationAndMove || !canExplode)
                return false;

            GameHandler.instance.OnFallDownFinish.Remove(this);
            repeatHitTiles.Add(CurrentTile);
            return true;
        }

        public override bool GetCanBeTouched()
        {
            return false;
        }

        public override CanBeHitTypes GetCanBeHitType()
        {
            // Hittable only once armed, which is what lets the queued repeat hit affect it.
            return canExplode ? CanBeHitTypes.NORMAL : CanBeHitTypes.NON;
        }

        public override bool GetIsMain()
        {
            return false;
        }

        public override bool GetIsFallDown()
        {
            return false;
        }

        public override bool GetIsBlockTileTouch()
        {
            return true;
        }

        public override bool GetIsBlockFallDown()
        {
            return true;
        }

        public override int GetDestroyPriority()
        {
            return 1;
        }

        public override bool GetCanBeHitByNeighbor()
        {
            return true;
        }

        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            return GameObject.Instantiate(PrefabsReferance.instance.Wall2).GetComponent<PlayObjectBaseUI>();
        }
    }
}
