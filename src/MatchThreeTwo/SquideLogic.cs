/*
 * Makes a piece ringed by arms on its surrounding tiles that can only be destroyed once every arm
 * is gone. An arm goes away when an object on its tile is destroyed, or when its tile is found
 * empty after fall-down. With no arms left, the piece becomes hittable by anything, drops to one
 * life and adds its own tile to the repeat-hit list so it is hit again. Until then its huge life
 * count and the NOT_WITH_BOMB hit type keep it alive.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MatchThreeTwo
{
    public class SquideLogic : PlayObjectBaseLogic
    {
        SquideUI uiObject;
        bool canExplode;
        List<Tile> armsTiles;
        public SquideLogic() { }
        public override void OnCreate()
        {
            base.OnCreate();
            // A very large life count, so ordinary hits cannot destroy it while arms remain.
            objectLives = 1000000;

            PlayobjectDestroyedEvent playobjectDestroyedEvent = new PlayobjectDestroyedEvent();
            playobjectDestroyedEvent.referance = this;
            // Destroyed-object listeners are ordered by this piece's row.
            playobjectDestroyedEvent.getPriotiy = () => { return CurrentTile.GetY(); };
            playobjectDestroyedEvent.action = OnPlayobjectDestroyed;
            GameHandler.instance.OnPlayobjectDestroyedEvents.Add(playobjectDestroyedEvent);
            GameHandler.instance.OnFallDownFinish.Add(this, Explode);
            // The surrounding-tile set can include the centre tile, which is removed so only arm
            // tiles remain.
            armsTiles = new List<Tile>(Board.instance.GetAroundTiles(CurrentTile, 1));
            armsTiles.Remove(CurrentTile);
        }
        /// <summary>
        /// Reacts only when the destroyed object sat on one of the remaining arm tiles; removing
        /// the last arm makes the piece explodable and forces a hit when the match finishes.
        /// </summary>
        private void OnPlayobjectDestroyed(PlayObjectBaseLogic objectLogic)
        {
            Tile tile = objectLogic.CurrentTile;
            int diffX = tile.GetX() - CurrentTile.GetX();
            int diffY = tile.GetY() - CurrentTile.GetY();
            if (!armsTiles.Contains(tile))
                return;

            armsTiles.Remove(tile);
            if (uiObject != null)
                uiObject.OnHitArm(tile);
            if (armsTiles.Count == 0)
            {
                canExplode = true;
                this.forceHitOnFinishMatch = true;
                return;
            }
        }

        /// <summary>
        /// Runs after fall-down: removes arms whose tiles are empty, then, if none remain, queues
        /// its own tile for a repeat hit with one life left.
        /// </summary>
        bool Explode(CounterByReferance counter, bool ignoreCreationAndMove, List<Tile> repeatHitTiles)
        {
            if (ignoreCreationAndMove)
                return false;

            // Iterates backwards so RemoveAt does not skip the next element.
            for (int i = armsTiles.Count - 1; i >= 0; i--)
            {
                if (armsTiles[i].ObjectsInTile.Count == 0)
                {
                    Tile t = armsTiles[i];
                    armsTiles.RemoveAt(i);
                    if (uiObject != null)
                        uiObject.OnHitArm(t);
                }
            }

            if (armsTiles.Count == 0)
                canExplode = true;

            if (!canExplode)
                return false;

            // Unsubscribes first, so the explosion is queued only once.
            GameHandler.instance.OnFallDownFinish.Remove(this);
            repeatHitTiles.Add(CurrentTile);
            objectLives = 1;

            return true;

        }
        public override bool GetCanBeTouched()
        {
            return false;
        }


        public override bool GetIsFallDown()
        {
            return false;
        }
        /// <summary>
        /// Bombs can hit the piece only after all arms are gone.
        /// </summary>
        public override CanBeHitTypes GetCanBeHitType()
        {
            return canExplode == true ? CanBeHitTypes.ANY : CanBeHitTypes.NOT_WITH_BOMB;
        }
        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            uiObject = GameObject.Instantiate(PrefabsReferance.instance.Squide).GetComponent<SquideUI>();
            return uiObject;
        }

        /// <summary>
        /// Removes only the first destroyed-event entry that refers to this piece.
        /// </summary>
        protected override void OnDestroy(bool disableEvent)
        {
            for(int i = 0; i < GameHandler.instance.OnPlayobjectDestroyedEvents.Count; i++)
            {
                if (GameHandler.instance.OnPlayobjectDestroyedEvents[i].referance == this)
                {
                    GameHandler.instance.OnPlayobjectDestroyedEvents.RemoveAt(i);
                    break;
                }
            }
            base.OnDestroy(disableEvent);
        }
    }
}
