/*
 * Counts same-colored cubes destroyed near a rocketship; after ten it arms, and on the next
 * fall-down it requests a hit on itself. OnCreate registers three hooks: a destroyed-object
 * listener prioritized by the tile's Y, a fall-down callback, and a move-finish handler. The
 * static oneDestroyed flag lets at most one rocketship arm per move and is cleared when a move
 * finishes. Once armed, its hit type changes, and its hittable tiles become Board.GetRowX for its
 * X coordinate.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BlockBlastTwo
{
	public class RocketshipLogic : PlayObjectBaseLogic
	{
		private static bool oneDestroyed = false;
		RocketshipUI uiObject;

		bool canExplode;
		private int cubesToCollect = 10;

		public override void OnCreate()
		{
			base.OnCreate();
			
			PlayobjectDestroyedEvent temp = new PlayobjectDestroyedEvent();
			temp.referance = this;
			temp.getPriotiy = () => CurrentTile.GetY();
			temp.action = OnPlayobjectDestroyed;
			GameHandler.instance.OnPlayobjectDestroyedEvents.Add(temp);

            GameHandler.instance.OnFallDownFinish.Add(this, Explode);
			GameHandler.instance.OnMoveFinishEvent += OnMoveFinish;
		}
        void OnMoveFinish()
        {
			oneDestroyed = false;
        }
        void OnPlayobjectDestroyed(PlayObjectBaseLogic objectLogic)
        {
			// Only plain cubes and color-changing cubes count, and only when their sub type equals
			// this rocketship's.
			bool normalCubeSameColor = objectLogic.MainType == PlayObjectType.NORMAL_CUBE ||
				objectLogic.MainType == PlayObjectType.CUBE_CHANGE_COLOR
				;
			if (normalCubeSameColor && SubType == objectLogic.SubType)
			{
				// fillConsumed marks a destroyed cube as counted, so one cube never feeds two
				// listening rocketships.
				if (objectLogic.fillConsumed)
				{
					return;
				}
				objectLogic.fillConsumed = true;
				cubesToCollect--;
				if (uiObject != null)
				{
					// The fraction passed is remaining / 10; after 3 cubes it is 0.7.
					uiObject.OnPlayobjectDestroyed(objectLogic, cubesToCollect / 10f);
				}
				// If another rocketship already armed this move, this one stays unarmed and keeps
				// counting below zero. It then arms on its first matching cube in a later move.
				if (cubesToCollect <= 0 && !oneDestroyed)
				{
					oneDestroyed = true;
					canExplode = true;
					// Unsubscribes by reference, so an armed rocketship stops consuming cubes.
					for (int i = 0; i < GameHandler.instance.OnPlayobjectDestroyedEvents.Count; i++)
					{
						if (GameHandler.instance.OnPlayobjectDestroyedEvents[i].referance == this)
						{
							GameHandler.instance.OnPlayobjectDestroyedEvents.RemoveAt(i);
							break;
						}
					}

				}
			}
		}
        bool Explode(CounterByReferance counter, bool ignoreCreationAndMove, List<Tile> repeatHitTiles)
        {
			// Returning false leaves the callback registered, so an unarmed rocketship is asked
			// again on every later fall-down.
			if (ignoreCreationAndMove || !canExplode)
			{
				return false;
			}
			GameHandler.instance.OnFallDownFinish.Remove(this);
			// Removes itself from the fall-down hooks first, making the explosion one-shot, and
			// hands its own tile back through repeatHitTiles.
			repeatHitTiles.Add(CurrentTile);
			return true;
        }

        public override bool GetCanBeTouched()
		{
			return false;
		}
        public override CanBeHitTypes GetCanBeHitType()
		{
			return canExplode ? CanBeHitTypes.ROCKETSHIP_SPECIAL : CanBeHitTypes.ROCKETSHIP;
		}
		public override float GetHitDistanceDelay()
		{
			return 0.05f;
		}
		public override bool GetIsHitAsBoost()
		{
			return true;
		}
		public override bool GetIsFallDown()
		{
			return false;
		}
		public override List<Tile> GetHitableTiles()
		{
			if (canExplode)
			{
				return Board.instance.GetRowX(CurrentTile.GetX());
			}
			return new List<Tile>() { CurrentTile };
		}
		public override PlayObjectBaseUI CreatePlayObjectUI()
		{
			uiObject = GameObject.Instantiate(PrefabsReferance.instance.Rocketship).GetComponent<RocketshipUI>();
			return uiObject;
		}
      
    }
}
