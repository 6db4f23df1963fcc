/*
 * Works like SoapALogic, but a hit soap fills its own tile and the tiles around it with bubbles.
 * All instances share a static list and one fall-down callback registered by the first soap. Each
 * instance's hitted flag is cleared when a move finishes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace BlockBlastTwo
{
	public class SoapBLogic : PlayObjectBaseLogic
	{
		public static List<SoapBLogic> logics = new List<SoapBLogic>();
		bool hitted = false;
		SoapBUI uiObject;
		public static bool staticEventManaged;

		public override void OnCreate()
		{
			base.OnCreate();
			GameHandler.instance.OnMoveFinishEvent += OnMoveFinish;


			// Large lives keep ordinary hits from destroying it before the bubble step.
			objectLives = 1000000;
			// The first soap clears the list and registers CreateBubble as owner; later ones only
			// join the list.
			if (!staticEventManaged)
			{
				staticEventManaged = true;
				logics.Clear();
				GameHandler.instance.OnFallDownFinish.Add(this, CreateBubble);
			}
			

			logics.Add(this);
		}
		void OnMoveFinish()
		{
			hitted = false;
		}
		static bool CreateBubble(CounterByReferance counter, bool ignoreCreationAndMove, List<Tile> reapeatHitTiles)
		{
			if (ignoreCreationAndMove)
			{
				return false;
			}
			bool valid = false;
			for (int i = logics.Count - 1; i >= 0; i--)
			{
				SoapBLogic logic = logics[i];
				if (!logic.hitted)
				{
					continue;
				}
				// Drops tiles that don't exist, hold exactly two objects, or hold one object that
				// isn't touchable. Empty tiles and touchable single objects remain.
				List<Tile> tiles = Board.instance.GetAroundTiles(logic.CurrentTile, 1);
				for (int j = tiles.Count - 1; j >= 0; j--)
				{
					if (!tiles[j].IsExist() || tiles[j].ObjectsInTile.Count == 2 || ((tiles[j].ObjectsInTile.Count == 1) && (tiles[j].GetTouchableObject() == null)))
					{
						tiles.RemoveAt(j);
					}
				}
				// The soap's own tile is added back whatever the filter decided, so the list
				// handed to the UI always has at least one tile.
				if (!tiles.Contains(logic.CurrentTile))
				{
					tiles.Add(logic.CurrentTile);
				}

				// One action creates a bubble on every listed tile; it runs after the UI flights
				// land or at once when there is no UI.
				Action action = () =>
				{
					for (int j = 0; j < tiles.Count; j++)
					{
						var tmp = Board.instance.CommonCreateNewPlayObject(tiles[j], PlayObjectType.BUBBLE, PlayObjectColor.NON, false, true, 0, false);

					}
				};

				if (logic.uiObject != null)
				{
					logic.uiObject.CreateBubble(counter, tiles, action);
				}
				else
				{
					logic.DestroySelfDisableEffect(true);
					action();
				}
				valid = true;
			}
			return valid;
		}

		public override void OnHit(HitTreeData hitter, CounterByReferance counter)
		{
			hitted = true;
			base.OnHit(hitter, counter);
		}
		public override bool GetCanBeTouched()
		{
			return false;
		}
		public override bool GetCanBeHitByNeighbor()
		{
			return true;
		}
		public override PlayObjectBaseUI CreatePlayObjectUI()
		{
			uiObject = GameObject.Instantiate(PrefabsReferance.instance.SoapB).GetComponent<SoapBUI>();
			return uiObject;
		}

	}
}
