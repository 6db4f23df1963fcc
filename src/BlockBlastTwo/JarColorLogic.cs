/*
 * A three-life jar that cannot be touched, can be hit by neighbours, reports SAME_COLOR as its hit
 * type, and uses the JarColor prefab.
 */
using UnityEngine;

namespace BlockBlastTwo
{
	public class JarColorLogic : PlayObjectBaseLogic
	{
		public JarColorLogic()
		{
			objectLives = 3;
		}

		public override bool GetCanBeTouched()
		{
			return false;
		}

		public override bool GetCanBeHitByNeighbor()
		{
			return true;
		}

		public override CanBeHitTypes GetCanBeHitType()
		{
			return CanBeHitTypes.SAME_COLOR;
		}

		public override PlayObjectBaseUI CreatePlayObjectUI()
		{
			return GameObject.Instantiate (PrefabsReferance.instance.JarColor).GetComponent<PlayObjectBaseUI> ();
		}
	}
}
