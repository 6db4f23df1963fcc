/*
 * A wood obstacle that reports the BOOST hit type and creates its UI from the WOOD prefab.
 */
using UnityEngine;

namespace BubbleShooter
{
    public class WoodLogic : BallBaseLogic
    {
        public override CanBeHitTypes GetCanBeHitType()
        {
            return CanBeHitTypes.BOOST;
        }

        public override BallBaseUI CreatePlayObjectUI()
        {
            return UnityEngine.Object.Instantiate(PrefabReferance.instance.WOOD).GetComponent<BallBaseUI>();
        }
    }
}
