/*
 * A fixed machine with a huge life count that counts the hits it takes and shakes its UI on each
 * one. After at least three hits have built up, its per-instance fall-down callback picks three
 * distinct random colored tiles and replaces each one's object with a colorless ball. When a UI
 * exists, the replacements run from the projectile coroutine as each projectile lands; in
 * logic-only play they run at once. The callback returns false on every path.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MatchThreeTwo
{
	public class BallMachineLogic : PlayObjectBaseLogic
	{
		public override void OnCreate()
		{ 
			base.OnCreate();
			// A life count this large keeps hits from wearing the machine down, and
			// GetNeverBeDestroyed keeps it on the board.
			objectLives = 1000000;
            GameHandler.instance.OnFallDownFinish.Add(this, OnFallDownFinish);
		}
        int hitCount = 0;
        bool OnFallDownFinish(CounterByReferance counter, bool ignoreCreationAndMove, List<Tile> repeatHitTiles)
        {
            
            // Skips when creation is suppressed or fewer than three hits have built up. hitCount
            // is not reset here, so hits keep adding up across passes.
            if (ignoreCreationAndMove || hitCount < 3)
            {
                return false;
            }
            List<Tile> availableTiles = new List<Tile>(Board.instance.GetTilesAllColors());
           

            // Fires only when at least eight candidate tiles exist; otherwise the built-up hits
            // are kept for a later pass.
            if(availableTiles.Count < 8)
            {
                return false;
            }

            // Reset only once a shot really fires.
            hitCount = 0;

            
            List<Tile> selectedTiles = new List<Tile>();
            List<Action> actions = new List<Action>();
            while (selectedTiles.Count < 3)
            {
                // Removing each chosen tile from the pool makes the three targets distinct.
                int randIndex = RandomManager.GetRandom(0, availableTiles.Count);
                selectedTiles.Add(availableTiles[randIndex]);
                
                availableTiles.RemoveAt(randIndex);
                Tile tileRef = selectedTiles[selectedTiles.Count-1];
                // Each deferred action destroys the tile's current object with the effect disabled
                // and creates a colorless ball in its place.
                Action action = () =>
                {
                    tileRef.GetMainObject().DestroySelfDisableEffect(true,true);
                    PlayObjectBaseLogic playObject = Board.instance.CommonCreateNewPlayObject(tileRef, PlayObjectBaseLogic.PlayObjectType.BALL, PlayObjectBaseLogic.PlayObjectColor.NON, false, true);
                };
                actions.Add(action);
                
            }

            


            if (uiObject != null)
            {
                uiObject.StartCoroutine(uiObject.ShootProjectile(selectedTiles,counter, actions));
            }
            else
            {
                for (int i = 0; i < actions.Count; i++)
                {
                    actions[i].Invoke();
                }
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
		public override bool GetNeverBeDestroyed()
		{
			return true;
		}
		public override bool GetIsFallDown()
		{
			return false;
		}
		public override void OnHit(HitTreeData hitter, CounterByReferance counter, bool ignoreCreation)
		{
            hitCount++;
            if (uiObject != null)
            {
                uiObject.Shake(hitCount);
            }
            base.OnHit(hitter, counter, ignoreCreation);
		}

		public override PlayObjectBaseUI CreatePlayObjectUI()
		{
            uiObject = UnityEngine.GameObject.Instantiate(PrefabsReferance.instance.BallMachine).GetComponent<BallMachineUI>();
			return uiObject;
		}

        BallMachineUI uiObject;
    }
}
