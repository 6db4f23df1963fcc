/*
 * Bomb boost that hits every tile around it within one step, unless it is being removed directly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BlockBlastTwo
{
	[System.Serializable]
	public class BombLogic : PlayObjectBaseLogic
	{
		bool destroySelf = false;
		public override bool GetCanHitNeighbor() {
			return true;
		}
		public override bool GetIsBoost() {
			return true;
		}
		public override int GetSpreadPriority() {
			return 1;
		}
		/// <summary>
		/// Once DestroySelfDisableEffect has been called, destroySelf narrows the hit to the bomb's
		/// own tile, so a forced removal does not blast its neighbours.
		/// </summary>
		public override List<Tile> GetHitableTiles() {
			if (destroySelf)
				return new List<Tile>{ CurrentTile };
			else
				return Board.instance.GetAroundTiles (CurrentTile, 1);
		}
		public override PlayObjectBaseUI CreatePlayObjectUI() {
			return GameObject.Instantiate (PrefabsReferance.instance.Bomb).GetComponent<PlayObjectBaseUI>();
		}
		public override void DestroySelfDisableEffect (bool force,bool disableEvents)
		{
			destroySelf = true;
			base.DestroySelfDisableEffect (force,disableEvents);
		}
	}
}
