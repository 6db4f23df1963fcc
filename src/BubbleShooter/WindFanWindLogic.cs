/*
 * A wind tile piece: never main, never hittable and not moved by conveyor belts, and it reports an
 * up-down direction change. WindFanLogic assigns NextWind to chain it to the following wind piece.
 */
using System;
using UnityEngine;

namespace BubbleShooter
{
    public class WindFanWindLogic : BallBaseLogic
    {
        public WindFanWindLogic NextWind;

        public override ChangeDirectionType GetChangeDirection()
        {
            return ChangeDirectionType.UPDOWN;
        }

        public override CanBeHitTypes GetCanBeHitType()
        {
            return CanBeHitTypes.NON;
        }

        public override bool GetIsMain()
        {
            return false;
        }

        public override bool CanMoveConveyorBelt()
        {
            return false;
        }

        public override BallBaseUI CreatePlayObjectUI()
        {
            return UnityEngine.Object.Instantiate(PrefabReferance.instance.WIND_FAN_WIND).GetComponent<BallBaseUI>();
        }
    }
}
