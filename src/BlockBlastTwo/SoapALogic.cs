/*
 * A soap piece that, once hit during a move, removes itself after the fall-down and leaves a
 * bubble on its tile. All instances share a static list and one fall-down callback, registered by
 * whichever soap is created first. Each instance's hitted flag is cleared when a move finishes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace BlockBlastTwo
{
	public class SoapALogic : PlayObjectBaseLogic
	{
		public static List<SoapALogic> logics = new List<SoapALogic>();
		bool hitted = false;
		SoapAUI uiObject;
		public static bool staticEventManaged;

		public override void OnCreate()
		{
			base.OnCreate();
			GameHandler.instance.OnMoveFinishEvent += OnMoveFinish;


			// Large lives keep ordinary hits from destroying it, so it stays until the bubble step
			// removes it.
			objectLives = 1000000;
			// The first soap clears the list and registers CreateBubble, passing itself as the
			// owner key; later soaps only join the list.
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
			// Walks the shared list backwards and handles each soap hit since the last move
			// finish; returns true if at least one was.
			for (int i = logics.Count - 1; i >= 0; i--)
			{
				SoapALogic logic = logics[i];
				if (!logic.hitted)
				{
					continue;
				}
				Tile tile = logic.CurrentTile;

				// Bubble creation is wrapped in an action, so it can run when the UI flight lands
				// or at once when there is no UI.
				Action action = () =>
				{
					var x = Board.instance.CommonCreateNewPlayObject(tile, PlayObjectType.BUBBLE, PlayObjectColor.NON, false, true, 0, false);
				};

				if (logic.uiObject != null)
				{
					logic.uiObject.CreateBubble(counter, tile, action);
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
			uiObject = GameObject.Instantiate(PrefabsReferance.instance.SoapA).GetComponent<SoapAUI>();
			return uiObject;
		}

	}
}
