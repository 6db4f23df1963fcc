/*
 * Cloud visual. It sizes itself, registers legacy clips, and loops the idle clip after a random
 * delay.
 */
using UnityEngine;

namespace BubbleShooter
{
    public class CloudUI : BallBaseUI
    {
        public SpriteRenderer MainSprite;
        private Animation mation;
        public AnimationClip[] clips;



        public override void OnCreate()
        {
            transform.localScale = GraphicHelper.GetScaleToBallSize(MainSprite.sprite, 1);

            mation = GetComponentInChildren<Animation>();

            foreach (AnimationClip clip in clips)
            {
                clip.legacy = true;
                mation.AddClip(clip, clip.name);
            }


            mation.wrapMode = WrapMode.Loop;
            // A random start between 0 and 1 seconds keeps clouds out of step. Invoke finds Delay
            // by its name string, so renaming the method breaks the call.
            Invoke("Delay", Random.Range(0f, 1f));

            base.OnCreate();
        }

        private void Delay()
        {
            mation.Play("idle");
        }

    }
}
