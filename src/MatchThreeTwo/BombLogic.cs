/*
 * Implements a bomb that arms on its first hit instead of exploding. OnHit sets canExplode and the
 * hit flags, starts the UI glow and returns; only a later hit reaches the base hit handling.
 * OnCreate registers Glow with GameHandler's fall-down-finish event. Once armed, Glow puts the
 * bomb's tile into the repeat-hit list. GetHitableTiles covers the ring of radius 1 around the
 * bomb, or only its own tile after DestroySelfDisableEffect. OnDestroy unregisters the event
 * handler.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MatchThreeTwo
{
    [System.Serializable]
    public class BombLogic : PlayObjectBaseLogic
    {

        /// <summary>
        /// Set only by DestroySelfDisableEffect; after that OnHit skips arming and the hit area
        /// shrinks to the bomb's own tile.
        /// </summary>
        private bool destroySelf = false;
        private BombUI uiObject;
        /// <summary>
        /// Stays false until the first hit, so Glow adds nothing to repeat hits for an unarmed
        /// bomb.
        /// </summary>
        private bool canExplode=false;
        public BombLogic()
        {
        }

        public override bool GetCanHitNeighbor()
        {
            return true;
        }

        public override bool GetIsBoost()
        {
            return true;
        }

        public override int GetSpreadPriority()
        {
            return 1;
        }

        public override bool CanBeUsedForShapesMatch()
        {
            return true;
        }

        public override void OnCreate()
        {
            GameHandler.instance.OnFallDownFinish.Add(this, new System.Func<CounterByReferance, bool, List<Tile>, bool>(Glow));
        }

        /// <summary>
        /// Returns false while unarmed. The Contains check keeps the tile from being listed twice
        /// when the list already holds it.
        /// </summary>
        private bool Glow(CounterByReferance counter, bool ignoreCreationAndMove, List<Tile> repeatHitTiles)
        {
            if (!canExplode)
                return false;
            if (!repeatHitTiles.Contains(CurrentTile))
                repeatHitTiles.Add(CurrentTile);
            return true;
        }


        public override void OnHit(HitTreeData hitter, CounterByReferance counter, bool ignoreCreation)
        {
            // The first hit only arms the bomb and returns before base.OnHit, so that hit does not
            // go through the base hit handling.
            if (!canExplode && !destroySelf)
            {
                hitByPlayerMove = true;
                forceHitOnFinishMatch = true;
                canExplode = true;
                // uiObject stays null until CreatePlayObjectUI has run; in that case the bomb
                // still arms, just without the glow.
                if (uiObject != null)
                {
                    uiObject.StartCoroutine(uiObject.Glow());
                }
                return;
            }
            base.OnHit(hitter, counter, ignoreCreation);
        }

        public override List<Tile> GetHitableTiles()
        {
            // A self-destroying bomb hits only its own tile instead of its neighbours.
            if (destroySelf)
                return new List<Tile>() { CurrentTile };
            else
                return Board.instance.GetAroundTiles(CurrentTile, 1);
        }

        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            var uObject = GameObject.Instantiate(PrefabsReferance.instance.Bomb).GetComponent<BombUI>();
            uiObject = uObject;
            return uObject;
        }

        public override void DestroySelfDisableEffect(bool force, bool disableEvents)
        {
            // The flag is set before the base call, so any OnHit or GetHitableTiles call made
            // after this point already sees the self-destroy state.
            destroySelf = true;
            base.DestroySelfDisableEffect(force, disableEvents);
        }

        protected override void OnDestroy(bool disableEvents)
        {
            // Removes the Glow handler that OnCreate registered under this object as key.
            GameHandler.instance.OnFallDownFinish.Remove(this);
            base.OnDestroy(disableEvents);
        }
    }
}
