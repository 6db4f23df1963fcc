/*
 * Defines ice, which can be hit by all types and by neighbors. When hit, it puts a normal bubble
 * into its own tile before the base hit handling runs.
 */
using UnityEngine;

namespace BubbleShooter
{
    public class IceLogic : BallBaseLogic
    {
        public override CanBeHitTypes GetCanBeHitType()
        {
            return CanBeHitTypes.ALL;
        }
        public override bool GetCanBeHitByNeighbor()
        {
            return true;
        }
        public override BallBaseUI CreatePlayObjectUI()
        {
            return GameObject.Instantiate(PrefabReferance.instance.ICE).GetComponent<BallBaseUI>();
        }
        public override void OnHit(BallBaseLogic hitter, CounterByReferance counter)
        {
            // The new bubble takes the hitter's color when the hitter is a normal bubble.
            // Otherwise it gets a random color from RandomManager, shifted by one so that a result
            // of 0 maps to color value 1.
            var ballColor = hitter.MainType == BallObjectType.NORMAL_BUBBLE
                ? hitter.ColorType
                : (BallObjectColor)(RandomManager.GetRandom(0, GameHandler.instance.MaxColor) + 1);
            // The bubble is created in the ice's current tile before base.OnHit, so it exists when
            // the base hit logic runs.
            GameGrid.CommonCreateBall(BallObjectType.NORMAL_BUBBLE, ballColor, CurrentTile);
            base.OnHit(hitter, counter);
        }
    }
}
