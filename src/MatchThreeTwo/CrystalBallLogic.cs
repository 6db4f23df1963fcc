/*
 * Makes crystal balls step to the next color after a move in which any crystal ball took a
 * same-colored hit. OnHit sets the shared static changeColor flag. ChangeColor, registered for
 * fall-down finish in OnCreate, then advances the color and asks the UI to animate it. The
 * move-finish handler clears the flag.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MatchThreeTwo

{
    public class CrystalBallLogic : PlayObjectBaseLogic
    {
        CrystalBallUI uiObject;
        /// <summary>
        /// Static, so one qualifying hit on any crystal ball makes every crystal ball change color
        /// once the falls finish.
        /// </summary>
        static bool changeColor = false;
        static System.Action ass;

        #region Unity functions

        public CrystalBallLogic()
        {
        }
        #endregion
        #region Class functions
        public override void OnCreate()
        {
            base.OnCreate();
            GameHandler.instance.OnFallDownFinish.Add(this, ChangeColor);
            GameHandler.instance.OnMoveFinishEvent+= () => { changeColor = false; };
        }
        public bool ChangeColor(CounterByReferance counter, bool ignoreCreationAndMove, List<Tile> repeatHitTiles)
        {
            // Nothing happens while creation and move are being ignored, or when no crystal ball
            // was hit this move.
            if (ignoreCreationAndMove || !changeColor)
                return false;

            int intColor = (int)SubType;
            intColor += 1;
            // Colors wrap within 1 to min(MaxColor, 5). For example, with MaxColor 4, SubType 4
            // becomes 5, which is over the limit, so it wraps to 1.
            if (intColor > Mathf.Min(GameHandler.instance.MaxColor, 5))
                intColor = 1;
            SubType = (PlayObjectColor)intColor;
            if (uiObject != null)
                uiObject.StartCoroutine(uiObject.ChangeColor(SubType, counter));

            return false;
        }


        public override void OnHit(HitTreeData hitter, CounterByReferance counter, bool ignoreCreation)
        {
            if (GetCanBeHitType() == CanBeHitTypes.NON)
                return;

            // In this class GetCanBeHitType always returns SAME_COLOR, so a hitter of another
            // color is ignored and the flag stays unchanged.
            if (GetCanBeHitType() == CanBeHitTypes.SAME_COLOR && hitter.hitData.playObject.SubType != SubType)
                return;

            if (GetCanBeHitType() == CanBeHitTypes.BOOST && hitter.parent != null && hitter.parent.hitData != null && !hitter.parent.hitData.playObject.GetIsBoost())
                return;

            changeColor = true;
            base.OnHit(hitter, counter, ignoreCreation);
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
            // The UI reference kept here is what ChangeColor uses to start the color animation.
            uiObject = MonoBehaviour.Instantiate(PrefabsReferance.instance.CrystalBall).GetComponent<CrystalBallUI>();
            return uiObject;
        }

        #endregion
    }
}
