/*
 * A jar with three lives that cannot be touched but can be hit by neighbours, shown through the
 * JarAllColor prefab.
 */
using UnityEngine;

namespace BlockBlastTwo
{
	public class JarAllColorLogic : PlayObjectBaseLogic
	{
		public JarAllColorLogic()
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

		public override PlayObjectBaseUI CreatePlayObjectUI()
		{
			return GameObject.Instantiate (PrefabsReferance.instance.JarAllColor).GetComponent<PlayObjectBaseUI> ();
		}
	}
}
