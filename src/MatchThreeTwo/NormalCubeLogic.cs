using UnityEngine;

namespace MatchThreeTwo
{
	/// <summary>
	/// Normal cube logic. This is used for max optimized peroses
	/// </summary>
	public class NormalCubeLogic : PlayObjectBaseLogic {
		/// <summary>
		/// Gets a value indicating whether this <see cref="MatchThreeTwo.NormalCubeLogic"/> can hit neighbors.
		/// </summary>
		/// <returns><c>true</c> if this instance can hit neighbors; otherwise, <c>false</c>.</returns>
		public override bool GetCanHitNeighbor () {
			return true;
		}
		/// <summary>
		/// Gets the spread priority when the system needs to spread numbers like score.
		/// </summary>
		/// <returns>The spread priority, priority 1 is top.</returns>
		public override int GetSpreadPriority () {
			return 2;
		}
		/// <summary>
		/// Gets a value indicating whether this <see cref="MatchThreeTwo.NormalCubeLogic"/> can be used for shapes match.
		/// </summary>
		/// <returns><c>true</c> if this instance can be used for shapes match; otherwise, <c>false</c>.</returns>
		public override bool CanBeUsedForShapesMatch () {
			return true;
		}
	}
}
