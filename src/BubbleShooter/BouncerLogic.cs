/*
 * A bouncer cannot be hit. Instead it turns shots along an axis chosen by ColorType, and it plays
 * its bounce every time the hit check asks about it.
 */
using UnityEngine;

namespace BubbleShooter
{
    public class BouncerLogic : BallBaseLogic
    {
        private BouncerUI uiObject;
        

        public override CanBeHitTypes GetCanBeHitType()
        {
            return CanBeHitTypes.NON;
        }

        public override ChangeDirectionType GetChangeDirection()
        {
            // A maps to UPDOWN and B and C map to the two diagonals. Every other colour maps to
            // LEFTRIGHT.
            if(ColorType== BallObjectColor.A)
                return ChangeDirectionType.UPDOWN;
            if(ColorType== BallObjectColor.B)
                return ChangeDirectionType.DOWNRIGHTTUPLEFT;
            if(ColorType== BallObjectColor.C)
                return ChangeDirectionType.DOWNLEFTUPRIGHT;
            return ChangeDirectionType.LEFTRIGHT;
        }

        public override BallBaseUI CreatePlayObjectUI()
        {
            GameObject g = GameObject.Instantiate(PrefabReferance.instance.BOUNCER);
            return uiObject = g.GetComponent<BouncerUI>();
        }

        public override bool GetCanBeHit(BallBaseLogic hitter)
        {
            // The bounce plays before the base answer, whatever that answer is. It needs uiObject,
            // which is set only in CreatePlayObjectUI.
            uiObject.Bounce();
            return base.GetCanBeHit(hitter);
        }

    }
}
