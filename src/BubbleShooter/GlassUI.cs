/*
 * Scales the glass visual to ball size from its main sprite before the base creation step.
 */
using UnityEngine;

namespace BubbleShooter
{
    public class GlassUI : BallBaseUI
    {
        public SpriteRenderer MainSprite;

        public override void OnCreate()
        {
            transform.localScale = GraphicHelper.GetScaleToBallSize(MainSprite.sprite);
            base.OnCreate();
        }
    }
}
