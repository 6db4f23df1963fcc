/*
 * Scales the earth bomb's visual and registers its clips on the child Animation under their own
 * names. Explode raises the shared counter, plays "Shake3" back and forth for 0.8 seconds, stops,
 * runs the given action and lowers the counter again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BubbleShooter
{
    public class EarthBombUI : BallBaseUI
    {
        public SpriteRenderer MainSprite;
        public AnimationClip[] clips;
        Animation mation;
        public override void OnCreate()
        {
            transform.localScale = GraphicHelper.GetScaleToBallSize(MainSprite.sprite);
            mation = GetComponentInChildren<Animation>();
            foreach (var item in clips)
            {
                // The legacy Animation component only plays clips that are marked legacy, so the
                // flag is set before AddClip.
                item.legacy = true;
                mation.AddClip(item, item.name);
            }
            base.OnCreate();
        }
        public IEnumerator Explode(Action action, CounterByReferance counter)
        {
            // The counter covers both the wait and the action, so waiters only continue after the
            // bomb's effect has run.
            counter.counter++;
            mation.Play("Shake3");
            mation.wrapMode = WrapMode.PingPong;
            yield return new WaitForSeconds(0.8f);
            mation.Stop();
            action();
            counter.counter--;
        }
    }
}
