/*
 * A board piece guarded by arm tiles in the ring around it, which can't be hit until every arm is
 * cleared. An arm clears when an object on its tile is reported destroyed through the GameHandler
 * destroyed-event list, or when Explode finds its tile empty after a fall-down. Once all arms are
 * gone, Explode adds the piece's tile to repeatHitTiles, drops its lives to 1 and unregisters from
 * the fall-down hook.
 */
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System.Linq;
using UnityEngine;

namespace BlockBlastTwo
{
    public class SquideLogic : PlayObjectBaseLogic
    {
        SquideUI uiObject;
        bool canExplode;
        /// <summary>
        /// Tiles that still hold an arm. This list shrinks as arms clear, and an empty list enables
        /// the explosion.
        /// </summary>
        List<Tile> armsTiles;
        public SquideLogic() : base()
        {

        }

        public override void OnCreate()
        {
            base.OnCreate();
            // A huge life count together with the NON hit type keeps the piece alive until Explode
            // sets its lives to 1.
            objectLives = 1000000;
            PlayobjectDestroyedEvent playObjectDestroyedEvent = new PlayobjectDestroyedEvent();
            playObjectDestroyedEvent.referance = this;
            playObjectDestroyedEvent.getPriotiy = () =>
            {
                // The destroyed-event priority is this piece's row Y.
                return CurrentTile.GetY();
            };
            playObjectDestroyedEvent.action = OnPlayobjectDestroyed;
            GameHandler.instance.OnPlayobjectDestroyedEvents.Add(playObjectDestroyedEvent);
            GameHandler.instance.OnFallDownFinish.Add(this, Explode);
            armsTiles = new List<Tile>(Board.instance.GetAroundTiles(CurrentTile,1));
            // The centre tile is removed so that only the surrounding tiles count as arms.
            armsTiles.Remove(CurrentTile);
        }

        void OnPlayobjectDestroyed(PlayObjectBaseLogic objectLogic)
        {
            Tile onDestroyTile = objectLogic.CurrentTile;
            int x =  onDestroyTile.GetX() - CurrentTile.GetX();
            int y = onDestroyTile.GetY() - CurrentTile.GetY();
            // Destroyed objects outside the remaining arm tiles are ignored. Each arm is removed
            // once, so a second destruction on the same tile does nothing.
            if (!armsTiles.Contains(onDestroyTile))
            {
                return;
            }
            armsTiles.Remove(onDestroyTile);
            if (uiObject != null)
            {
                uiObject.OnHitArm(onDestroyTile);
            }
            if (armsTiles.Count == 0)
            {
                canExplode = true;
            }
        }

        bool Explode(CounterByReferance counter, bool ignoreCreationAndMove, List<Tile> repeatHitTiles)
        {
            if (ignoreCreationAndMove)
            {
                return false;
            }
            // The loop runs backwards so RemoveAt doesn't shift entries that haven't been visited
            // yet. A tile with no objects at all counts as a cleared arm.
            for (int i = armsTiles.Count - 1;  i >= 0; i--) 
            {
                if (armsTiles[i].ObjectsInTile.Count == 0)
                {
                    Tile targetTile = armsTiles[i];
                    armsTiles.RemoveAt(i);
                    if (uiObject != null)
                    {
                        uiObject.OnHitArm(targetTile);
                    }
                }
            }
            if (armsTiles.Count == 0)
            {
                canExplode = true;
            }
            if (!canExplode)
            {
                return false;
            }
            // Returns true only after adding its own tile to repeatHitTiles and setting lives to
            // 1.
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


        public override CanBeHitTypes GetCanBeHitType()
        {
            return canExplode ? PlayObjectBaseLogic.CanBeHitTypes.ALL : CanBeHitTypes.NON;
        }

        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            uiObject = GameObject.Instantiate(PrefabsReferance.instance.Squide).GetComponent<SquideUI>();
            return uiObject;
        }

        protected override void OnDestroy(bool disableEvent)
        {
            // Only the first event entry that references this piece is removed; the loop stops
            // there.
            for (int i = 0; i < GameHandler.instance.OnPlayobjectDestroyedEvents.Count; i++)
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
