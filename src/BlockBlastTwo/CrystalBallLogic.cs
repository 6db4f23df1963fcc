/*
 * Defines a crystal ball that can't be touched and is hit by same-colour neighbours. A qualifying
 * hit on any crystal ball sets a flag that is shared by all of them. The next fall-down pass then
 * moves every crystal ball to the next colour, wrapping after the highest colour. When the move
 * ends, the flag is cleared.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BlockBlastTwo
{
    public class CrystalBallLogic : PlayObjectBaseLogic
    {
        public override void OnCreate()
        {
            base.OnCreate();
            GameHandler.instance.OnFallDownFinish.Add(this, ChangeColor);
            // Each instance adds its own handler. Any of them clears the shared flag, so the flag
            // is false again at the end of every move.
            GameHandler.instance.OnMoveFinishEvent += delegate { changeColor = false; };
        }

        /// <summary>
        /// Static, so one hit arms the colour cycle of every crystal ball on the board, not only
        /// the one that was hit.
        /// </summary>
        static bool changeColor = false;
        /// <summary>
        /// Always returns false, including when it changed the colour.
        /// </summary>
        public bool ChangeColor(CounterByReferance counter, bool ignoreCreationAndMove, List<Tile> repeatHitTiles)
        {
            if (ignoreCreationAndMove)
                return false;

            if (changeColor == false)
                return false;

            SubType += 1;

            // Wraps past the highest colour. With MaxColor 4, COLOR4 + 1 gives 5, which becomes
            // COLOR1.
            if ((int)SubType > GameHandler.instance.MaxColor)
            {
                SubType = PlayObjectBaseLogic.PlayObjectColor.COLOR1;
            }

            if (uiObject != null)
            {
                uiObject.StartCoroutine(uiObject.ChangeColor(SubType, counter));
            }

            return false;
        }

        public override void OnHit(HitTreeData hitter, CounterByReferance counter)
        {

            // Filters hits before the flag is set, because GetCanBeHitType is always SAME_COLOR. A
            // hitter of another colour returns here without arming the cycle or reaching
            // base.OnHit.
            if (GetCanBeHitType() == CanBeHitTypes.NON)
                return;
            else if (GetCanBeHitType() == CanBeHitTypes.SAME_COLOR && hitter.hitData.playObject.SubType != SubType)
                return;
            else if (GetCanBeHitType() == CanBeHitTypes.BOOST && hitter.parent != null && hitter.parent.hitData != null && hitter.parent.hitData.playObject.GetIsBoost() == false)
                return;

            changeColor = true;
            base.OnHit(hitter, counter);
        }

        public override bool GetCanBeHitByNeighbor()
        {
            return true;
        }

        public override PlayObjectBaseLogic.CanBeHitTypes GetCanBeHitType()
        {
            return CanBeHitTypes.SAME_COLOR;
        }

        public override bool GetCanBeTouched()
        {
            return false;
        }

        private CrystalBallUI uiObject;

        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            uiObject = GameObject.Instantiate(PrefabsReferance.instance.CrystalBall).GetComponent<CrystalBallUI>();

            return uiObject;
        }
    }
}
