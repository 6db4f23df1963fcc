/*
 * The visual side of the toy piece. After attaching to the board at one-tile size, it starts a
 * coroutine that waits, plays one of four idle clips that differs from the previous one, waits for
 * the clip's length and then restarts itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MatchThreeTwo
{
    public class ToyUI : PlayObjectBaseUI
    {
        public SpriteRenderer SizeRefSprite;
        private Animator mator;

        public override void Init()
        {
            base.Init();
            transform.SetParent(Board.instance.BoardParent, false);
            transform.localScale = GraphicHelper.GetScaleToTileSize(SizeRefSprite.sprite, 1);
            gameObject.SetActive(true);
            mator = GetComponentInChildren<Animator>();
            mator.StopPlayback();

            // The first idle comes after 0.5 to 15 seconds. Passing index 0 matches no clip, so
            // any first pick is accepted.
            StartCoroutine(IdleAnimationsLoop(Random.Range(.5f, 15), 0));
        }

        private IEnumerator IdleAnimationsLoop(float delay, int lastAnimIndex)
        {
            yield return new WaitForSeconds(delay);

            int animIndex = lastAnimIndex;
            // The int overload yields 1 to 4 and the loop rerolls repeats. For example, a last
            // index of 2 leaves 1, 3 or 4.
            while (animIndex == lastAnimIndex)
                animIndex = Random.Range(1, 5);

            string animName = ("ToyIdle" + animIndex);
            float animDuration = 0;
            // If no clip matches the name, the duration stays 0 and the next idle is scheduled
            // straight away.
            foreach (AnimationClip item in mator.runtimeAnimatorController.animationClips)
                if (item.name.Equals(animName))
                {
                    animDuration = item.length;
                    break;
                }

            mator.Play(animName);
            yield return new WaitForSeconds(animDuration);
            mator.StopPlayback();
            // Later idles use the int overload, so they wait a whole number of seconds from 5 to
            // 14.
            StartCoroutine(IdleAnimationsLoop(Random.Range(5, 15), animIndex));
        }
    }
}
