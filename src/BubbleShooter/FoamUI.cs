/*
 * Scales the foam visual and registers its clips on the child Animation. It then starts the "idle"
 * clip, played back and forth, after a random delay.
 */
using UnityEngine;
using Random = UnityEngine.Random;

namespace BubbleShooter
{
    public class FoamUI : BallBaseUI
    {
        public SpriteRenderer MainSprite;
        Animation mation;
        public AnimationClip[] clips;
        public override void OnCreate()
        {
            transform.localScale = GraphicHelper.GetScaleToBallSize(MainSprite.sprite);
            mation = GetComponentInChildren<Animation>();
            foreach (var item in clips)
            {
                item.legacy = true;
                mation.AddClip(item, item.name);
            }
            // PingPong is set before the idle clip starts, so the clip plays back and forth
            // instead of snapping to its start.
            mation.wrapMode = WrapMode.PingPong;
            // A random delay between 0 and 1 seconds offsets each foam's idle animation, so
            // neighboring foams do not move in step.
            Invoke("Delay", Random.Range(0f, 1f));
            base.OnCreate();
        }
        void Delay()
        {
            mation.Play("idle");
        }
    }
}
