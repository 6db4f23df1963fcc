/*
 * Sizes the change-colour visual to one ball, based on its main sprite.
 */
using UnityEngine;

namespace BubbleShooter
{
    public class ChangeColorUI : BallBaseUI
    {

        public SpriteRenderer MainSprite;

        public override void OnCreate()
        {
            transform.localScale = GraphicHelper.GetScaleToBallSize(MainSprite.sprite, 1);

            base.OnCreate();
        }


    }
}
