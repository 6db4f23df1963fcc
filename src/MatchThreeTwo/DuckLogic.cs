/*
 * A duck piece with the same alternating rule as the vault, except that it starts open. Every
 * finished move flips whether a neighbour hit can explode it and tells the view to open or close.
 * It can't be touched, and because it doesn't override falling it follows the base falling rules.
 */
using System;
using UnityEngine;

namespace MatchThreeTwo
{
    public class DuckLogic : PlayObjectBaseLogic
    {
        DuckUI uiObject;
        /// <summary>
        /// True at start, so the duck can be hit before any move and closes after the first one.
        /// </summary>
        bool canExplode = true;
        public override void OnCreate()
        {
            base.OnCreate();
            GameHandler.instance.OnMoveFinishEvent += OnMoveFinish;
        }

        private void OnMoveFinish()
        {
            canExplode = !canExplode;
            if (uiObject != null)
                uiObject.ToggleState(canExplode);
        }
        public override bool GetCanBeTouched()
        {
            return false;
        }

        public override PlayObjectBaseLogic.CanBeHitTypes GetCanBeHitType()
        {
            return canExplode ? CanBeHitTypes.EXPLODE_BY_NEIGHBOR : CanBeHitTypes.NON;
        }
        public override bool GetCanBeHitByNeighbor()
        {
            return true;
        }
        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            uiObject= UnityEngine.Object.Instantiate(PrefabsReferance.instance.Duck).GetComponent<DuckUI>();
            return uiObject;
        }
    }
}
