/*
 * Runs a fifteen-life boss that casts after each fall-down phase: it picks a random tile of any
 * colour and either replaces that tile's main object with a box or puts front ice on it. Once the
 * boss has been hit, casting is skipped until the move-finish event clears the flag. Both handlers
 * are registered in OnCreate and removed in OnDestroy. When a UI exists, the chosen action runs
 * when the projectile reaches the tile; otherwise it runs at once.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace BlockBlastTwo
{
	public class BossCharacterALogic : PlayObjectBaseLogic
	{
        private BossCharacterAUI bossCharacterAUI;

        private bool gotHit = false;

		public override void OnCreate()
		{
			base.OnCreate ();
            GameHandler.instance.OnFallDownFinish.Add(this, DoMagic);
            GameHandler.instance.OnMoveFinishEvent += OnMoveFinish;
            objectLives = 15;
        }

        private void OnMoveFinish()
        {
            gotHit = false;
        }

        /// <summary>
        /// Registered on OnFallDownFinish. It returns false on every path, and repeatHitTiles is
        /// not read.
        /// </summary>
        private bool DoMagic(CounterByReferance counter, bool ignoreCreationAndMove, List<Tile> repeatHitTiles)
        {
            if(ignoreCreationAndMove || gotHit)
            {
                return false;
            }

            Tile randomChoice = null;

            // With no candidate tiles there is nothing to change.
            List<Tile> tiles = Board.instance.GetTilesAllColors(true);
            if(tiles.Count == 0)
            {
                return false;
            }

            int random = RandomManager.GetRandom(0, tiles.Count);
            randomChoice = tiles[random];

            // Both lambdas capture the chosen tile and may run later, after the projectile lands,
            // so they act on whatever the tile holds at that point.
            Action lockAction = () =>{
                    randomChoice.GetMainObject().DestroySelfDisableEffect(true, true);
                    PlayObjectBaseLogic logic = Board.instance.CommonCreateNewPlayObject(randomChoice, PlayObjectBaseLogic.PlayObjectType.BOX, PlayObjectBaseLogic.PlayObjectColor.NON, false, true);
                };

            Action iceAction = () =>{
                    PlayObjectBaseLogic logic = Board.instance.CommonCreateNewPlayObject(randomChoice, PlayObjectBaseLogic.PlayObjectType.FRONT_ICE, PlayObjectBaseLogic.PlayObjectColor.NON, false, true);
                };

            List<Action> availableAction = new List<Action>();
            availableAction.Add(lockAction);
            // Ice is offered only on tiles that hold a touchable object; otherwise the box is the
            // only choice.
            if(randomChoice.GetTouchableObject(true) != null)
            {
                availableAction.Add(iceAction);
            }

            if(bossCharacterAUI != null)
            {
                // The UI coroutine keeps the counter raised until the action has run.
                bossCharacterAUI.StartCoroutine(bossCharacterAUI.DoMagic(counter, randomChoice, availableAction[RandomManager.GetRandom(0, availableAction.Count)]));
            }
            else
            {
                availableAction[RandomManager.GetRandom(0, availableAction.Count)].Invoke();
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
            bossCharacterAUI = (UnityEngine.Object.Instantiate(PrefabsReferance.instance.BossCharacterA) as GameObject).GetComponent<BossCharacterAUI>();
            return bossCharacterAUI;
		}

        /// <summary>
        /// Unhooking both handlers stops a destroyed boss from casting or from receiving
        /// move-finish callbacks.
        /// </summary>
        protected override void OnDestroy(bool disableEvents)
        {
            GameHandler.instance.OnFallDownFinish.Remove(this);
            GameHandler.instance.OnMoveFinishEvent -= OnMoveFinish;
            base.OnDestroy(disableEvents);
        }

        public override void OnHit(HitTreeData hitter, CounterByReferance counter)
        {
            if(bossCharacterAUI != null)
            {
                bossCharacterAUI.OnPlayobjectDestroyed(hitter.hitData.playObject);
            }
            // This flag is set on every hit, so the boss skips casting at every later fall-down in
            // the same move.
            gotHit = true;
            base.OnHit(hitter, counter);
        }
    }
}
