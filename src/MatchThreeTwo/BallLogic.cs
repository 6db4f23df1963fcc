/*
 * Plain ball piece that neighbors can hit; its visual is instantiated from the Ball prefab when
 * its UI is created.
 */
using UnityEngine;


namespace MatchThreeTwo
{
	public class BallLogic : PlayObjectBaseLogic
	{
		public override bool GetCanBeHitByNeighbor()
		{
			return true;
		}

		public override PlayObjectBaseUI CreatePlayObjectUI()
		{
			return UnityEngine.GameObject.Instantiate(PrefabsReferance.instance.Ball).GetComponent<PlayObjectBaseUI>();
		}
	}
}
