/*
 * Picks the balloon sprite by colour, scales it to ball size and registers its clips as legacy
 * animations. The looping idle clip starts after a random delay of up to one second.
 */
using System;
using UnityEngine;

namespace BubbleShooter
{
    public class BalloonUI : BallBaseUI
    {
        public SpriteRenderer MainSprite;
        public Sprite[] BubblesSprites;

        Animation mation;
        public AnimationClip[] clips;
        public override void OnCreate()
        {
            // Colour A maps to index 0, so ColorType NON would index -1.
            MainSprite.sprite = BubblesSprites[(int)logicBase.ColorType - 1];
            transform.localScale = GraphicHelper.GetScaleToBallSize(MainSprite.sprite);
            mation = GetComponentInChildren<Animation>();
            foreach(var c in clips)
            {
                c.legacy = true;
                mation.AddClip(c, c.name);
            }
            mation.wrapMode = WrapMode.Loop;
            Invoke("Delay", UnityEngine.Random.Range(0, 1f));
            base.OnCreate();
        }

        void Delay()
        {
            mation.Play("idle");
        }
    }
}
