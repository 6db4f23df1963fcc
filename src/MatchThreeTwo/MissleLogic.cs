using System;
using UnityEngine;
using System.Collections.Generic;

namespace MatchThreeTwo
{
    /// <summary>
    /// Missle item logic calss.
    /// </summary>
    [Serializable]
    public class MissleLogic : PlayObjectBaseLogic {
        // A flag to destroy the effect of the missle
        private bool destroySelf = false;

        /// <summary>
        /// Gets a value indicating whether this <see cref="MatchThreeTwo.MissleLogic"/> can hit neibors.
        /// </summary>
        /// <returns><c>true</c> if can hit tiles with this object, <c>false</c> otherwise.</returns>
        public override bool GetCanHitNeighbor (  ) {
            return true;
        }
        /// <summary>
        /// Gets the hit distance delay.
        /// </summary>
        /// <returns>The hit distance delay.</returns>
        public override float GetHitDistanceDelay () {
            return 0.05f;
        }
        /// <summary>
        /// Gets a value indicating whether this <see cref="MatchThreeTwo.MissleLogic"/> is a boost.
        /// </summary>
        /// <returns><c>true</c> if this instance is a boost; otherwise, <c>false</c>.</returns>
        public override bool GetIsBoost () {
            return true;
        }
        /// <summary>
        /// Gets the spread priority when the system needs to spread numbers like score.
        /// </summary>
        /// <returns>The spread priority, priority 1 is top.</returns>
        public override int GetSpreadPriority () {
            return 1;
        }
        /// <summary>
        /// Gets a value indicating whether this <see cref="MatchThreeTwo.MissleLogic"/> can be used for shapes match.
        /// </summary>
        /// <returns><c>true</c> if can be used for shapes matching; otherwise, <c>false</c>.</returns>
        public override bool CanBeUsedForShapesMatch () {
            return true;
        }
        /// <summary>
        /// Gets a list of all the hitable tiles.
        /// </summary>
        /// <returns>The hitable tiles.</returns>
        public override List<Tile> GetHitableTiles() {
            if(destroySelf) {
                return new List<Tile>() {CurrentTile};
            }
            // Identify if its missle vertical or horizontal
            return MainType == PlayObjectType.MISSLE_VERTICAL ? Board.instance.GetRowX(CurrentTile.GetX()) : Board.instance.GetRowY(CurrentTile.GetY());
        }
        /// <summary>
        /// Creates the play object user interface.
        /// </summary>
        /// <returns>The play object user interface.</returns>
        public override PlayObjectBaseUI CreatePlayObjectUI () {
            return ((GameObject)MonoBehaviour.Instantiate (PrefabsReferance.instance.Missle)).GetComponent<PlayObjectBaseUI>();
        }
        /// <summary>
        /// Used to disable hit effect
        /// </summary>
        /// <param name="force">If set to <c>true</c> force.</param>
        /// <param name="disableEvents">If set to <c>true</c> disable events.</param>
        public override void DestroySelfDisableEffect (bool force, bool disableEvents) {
            destroySelf = true;
            base.DestroySelfDisableEffect (force, disableEvents);
        }
    }
}
