/*
 * Runs a fifteen-life boss that, after each fall-down phase, turns a random eligible tile into a
 * spaceship, firing a projectile first when its UI exists. It skips the cast when the move is
 * being ignored, when it has been hit during the current move, or when seven or more spaceships
 * exist. Eligible tiles are those in the all-colours list that are not jail tiles and that hold a
 * touchable object.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace BlockBlastTwo
{
	public class BossCharacterBLogic : PlayObjectBaseLogic
	{
        /// <summary>
        /// The B UI instance, set in CreatePlayObjectUI; it is null until then.
        /// </summary>
        private BossCharacterBUI bossCharacterAUI;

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

        private bool DoMagic(CounterByReferance counter, bool ignoreCreationAndMove, List<Tile> repeatHitTiles)
        {
            // At 7 or more entries in SpaceshipLogic.spaceShips, no new spaceship is made.
            if(ignoreCreationAndMove || gotHit || SpaceshipLogic.spaceShips.Count >= 7)
            {
                return false;
            }

            Tile randomChoice = null;

            List<Tile> tiles = Board.instance.GetTilesAllColors(true);

            // Walking the list backwards lets RemoveAt drop entries without skipping the next one.
            for(int i = tiles.Count - 1; i >= 0; i--)
            {
                if(tiles[i].IsJail())
                {
                    tiles.RemoveAt(i);
                    continue;
                }

                if(tiles[i].GetTouchableObject(true) == null)
                {
                    tiles.RemoveAt(i);
                    continue;
                }
            }

            if (tiles.Count == 0)
            {
                return false;
            }

            int random = RandomManager.GetRandom(0, tiles.Count);
            randomChoice = tiles[random];

            Action spaceShipAction = () => {
                // The tile's main object is destroyed with its effect disabled, and the spaceship
                // is then created in its place.
                randomChoice.GetMainObject().DestroySelfDisableEffect(true, true);
                PlayObjectBaseLogic logic = Board.instance.CommonCreateNewPlayObject(randomChoice, PlayObjectBaseLogic.PlayObjectType.SPACESHIP, PlayObjectBaseLogic.PlayObjectColor.NON, false, true);
            };

            if (bossCharacterAUI != null)
            {
                // The UI coroutine keeps the counter raised until the spaceship has been created.
                bossCharacterAUI.StartCoroutine(bossCharacterAUI.DoMagic(counter, randomChoice, spaceShipAction));
            }
            else
            {
                spaceShipAction();
            }
            // Returns false on every path.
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
            bossCharacterAUI = (UnityEngine.Object.Instantiate(PrefabsReferance.instance.BossCharacterB) as GameObject).GetComponent<BossCharacterBUI>();
            return bossCharacterAUI;
		}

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
            // This flag blocks casting until OnMoveFinish resets it.
            gotHit = true;
            base.OnHit(hitter, counter);
        }
    }
}
