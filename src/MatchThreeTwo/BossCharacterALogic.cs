/*
 * Runs a boss with 15 lives that, after each fall-down phase in which it was not hit, turns a
 * random coloured tile into a box or covers it with front ice. DoMagic is registered on the
 * fall-down-finish list in OnCreate and removed in OnDestroy. The gotHit flag is set by OnHit and
 * cleared by OnMoveFinish, so a hit during a move suppresses the boss's attack for that move. When
 * a UI exists, the chosen action is passed to BossCharacterAUI.DoMagic so it runs after the
 * projectile lands; otherwise it runs at once.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MatchThreeTwo
{
    public class BossCharacterALogic : PlayObjectBaseLogic
    {
        BossCharacterAUI bossCharacterAUI;
        /// <summary>
        /// True from a hit until the end of the current move; while it is set, DoMagic does
        /// nothing.
        /// </summary>
        bool gotHit = false;

        public override void OnCreate()
        {
            base.OnCreate();
            GameHandler.instance.OnFallDownFinish.Add(this, DoMagic);
            GameHandler.instance.OnMoveFinishEvent += OnMoveFinish;
            objectLives = 15;
        }

        void OnMoveFinish()
        {
            gotHit = false;
        }

        /// <summary>
        /// Always returns false, whether or not it acts.
        /// </summary>
        bool DoMagic(CounterByReferance counter, bool ignoreCreationAndMove, List<Tile> repeatHitTiles)
        {
            // Skipped on passes that ignore creation and moves, and after the boss was hit during
            // this move.
            if (ignoreCreationAndMove || gotHit) { return false; }
            Tile magicTile = null;

            List<Tile> allColorTiles = Board.instance.GetTilesAllColors(true);
            // Nothing to target when the board has no coloured tiles.
            if (allColorTiles.Count == 0) { return false; }

            int index = RandomManager.GetRandom(0, allColorTiles.Count);
            magicTile = allColorTiles[index];

            // Replaces the tile's main object with a box, destroying the old object with its
            // effect disabled.
            System.Action LockThisTile = () => { 
                    magicTile.GetMainObject().DestroySelfDisableEffect(true,true);
                    PlayObjectBaseLogic crateColor = Board.instance.CommonCreateNewPlayObject(magicTile, PlayObjectType.BOX, PlayObjectColor.NON, false, true);
                };

            System.Action FreezeThisTile = () => { 
                PlayObjectBaseLogic iceLayer = Board.instance.CommonCreateNewPlayObject(magicTile, PlayObjectType.FRONT_ICE, PlayObjectColor.NON, false, true);
                };


            List<System.Action> actionBatch = new List<System.Action>();
            actionBatch.Add(LockThisTile);

            // The freeze action is offered only when the tile has a touchable object, so otherwise
            // the lock action is the only choice.
            if (magicTile.GetTouchableObject(true) != null)
            {
                actionBatch.Add(FreezeThisTile);
            }


            if(bossCharacterAUI!=null)
            {
                // The UI coroutine holds the counter raised until the action has run on projectile
                // arrival.
                bossCharacterAUI.StartCoroutine(bossCharacterAUI.DoMagic(counter, magicTile, actionBatch[RandomManager.GetRandom(0, actionBatch.Count)]));
            }else
            {
                // Without a UI, one action is picked at random and applied immediately.
                actionBatch[RandomManager.GetRandom(0, actionBatch.Count)]();
            }

            return false;
        }

        public override bool GetCanBeTouched()
        {
            return false;
        }

        public override bool GetCanBeHitByNeighbor()
        {
            return true;
        }

        public override bool GetIsFallDown()
        {
            return false;
        }

        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            bossCharacterAUI = GameObject.Instantiate(PrefabsReferance.instance.BossCharacterA).GetComponent<BossCharacterAUI>();
            return bossCharacterAUI;
        }

        /// <summary>
        /// Unregisters both handlers that OnCreate added before the base cleanup.
        /// </summary>
        protected override void OnDestroy(bool disableEvents)
        {
            GameHandler.instance.OnFallDownFinish.Remove(this);
            GameHandler.instance.OnMoveFinishEvent -= OnMoveFinish;
            base.OnDestroy(disableEvents);
        }

        public override void OnHit(HitTreeData hitter, CounterByReferance counter, bool ignoreCreation)
        {
            if (bossCharacterAUI != null)
            {
                // Passes the object that caused the hit to the UI, which flies its sprite to the
                // boss if it is a normal cube.
                bossCharacterAUI.OnPlayobjectDestroyed(hitter.hitData.playObject);
            }

            gotHit = true;


            base.OnHit(hitter, counter, ignoreCreation);
        }
    }
}
