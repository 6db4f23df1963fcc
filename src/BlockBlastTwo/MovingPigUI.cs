/*
 * Drives the board view of a pig piece: it sizes and parents itself to the board, then plays idle
 * animations in random order until it is destroyed. SwitchTiles animates a swap with the main
 * object on another tile. The pig hops to a point above the midpoint, then drops onto the other
 * tile while that object slides the other way. The shared counter is raised at the start and
 * lowered after the caller's action runs, so a caller watching it can tell when the swap has
 * finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BlockBlastTwo
{
    public class MovingPigUI : PlayObjectBaseUI
    {
        public SpriteRenderer SizeRefSprite;
        /// <summary>
        /// Found in Init; the idle loop and the scale come from the pig's own sprite and children.
        /// </summary>
        private Animator mator;

        public override void Init()
        {
            base.Init();
            transform.SetParent(Board.instance.BoardParent, false);
            transform.localScale = GraphicHelper.GetScaleToTileSize(SizeRefSprite.sprite, 1);

            gameObject.SetActive(true);

            // The Animator is stopped here and started only by the idle loop, so the pig stays
            // still until the first random delay ends.
            mator = GetComponentInChildren<Animator>();
            mator.StopPlayback();
            // A last index of 0 lets the first pick be any of idle1 to idle3; the 0.5 to 7 second
            // delay staggers pigs that are created together.
            StartCoroutine(IdleAnimationsLoop(UnityEngine.Random.Range(0.5f, 7), 0));
        }

        private IEnumerator IdleAnimationsLoop(float delay, int lastAnimIndex)
        {
            yield return new WaitForSeconds(delay);

            //pick next animation
            int animIndex = lastAnimIndex;
            // Random.Range with ints excludes the upper bound, so this draws 1, 2 or 3 and repeats
            // until the result differs from the previous animation.
            while (animIndex == lastAnimIndex)
            {
                animIndex = UnityEngine.Random.Range(1, 4);
            }

            string animName = "idle" + animIndex;
            // If no clip has this name the wait stays 0 and the next delay starts at once.
            float animDuration = 0;

            foreach (AnimationClip a in mator.runtimeAnimatorController.animationClips)
            {
                if (a.name.Equals(animName))
                {
                    animDuration = a.length;
                    break;
                }
            }
            mator.Play(animName);

            yield return new WaitForSeconds(animDuration);
            mator.StopPlayback();
            // Each pass starts the next one with a 5 to 7 second pause, so the loop runs as long
            // as the object is active.
            StartCoroutine(IdleAnimationsLoop(UnityEngine.Random.Range(5f, 7f), animIndex));
        }

        public IEnumerator SwitchTiles(Tile otherTile, Action action, CounterByReferance counter, int iDelay)
        {
            counter.counter++;
            // iDelay staggers several swaps; for example, 3 waits 0.6 seconds.
            yield return new WaitForSeconds(iDelay * 0.2f);

            SpriteRenderer[] childs = GetComponentsInChildren<SpriteRenderer>();

            foreach (SpriteRenderer s in childs)
            {
                // Lifts the pig above neighbouring pieces during the hop; the same array is
                // lowered again at the end, so renderers added meanwhile are not touched.
                s.sortingOrder += 4;
            }

            Vector3 myTilePos = objectLogic.CurrentTile.GetPosition();
            Vector3 otherTilePos = otherTile.GetPosition();

            // The hop peak is halfway along x and half a tile above the target; for a swap from
            // (0,0) to (2,0) with tile size 1 it is (1, 0.5).
            Vector3 jumpPos = new Vector3(myTilePos.x + ((otherTilePos.x - myTilePos.x) * 0.5f), otherTilePos.y + (Board.instance.GetWorldTileSize() * 0.5f), 0);

            Transform otherObject = otherTile.GetMainObject().GetUI().transform;

            float startTime = Time.time;
            float normalize = 0;
            float duration = 0.3f;
            while (normalize < 1)
            {
                // Each half of the move takes duration * 0.5, or 0.15 seconds, and is clamped so
                // the final frame lands exactly on the end point.
                normalize = (Time.time - startTime) / (duration * 0.5f);
                normalize = normalize > 1 ? 1 : normalize;
                transform.position = Vector3.Lerp(myTilePos, jumpPos, normalize);

                yield return null;
            }

            startTime = Time.time;
            normalize = 0;
            while (normalize < 1)
            {
                normalize = (Time.time - startTime) / (duration * 0.5f);
                normalize = normalize > 1 ? 1 : normalize;
                transform.position = Vector3.Lerp(jumpPos, otherTilePos, normalize);
                otherObject.position = Vector3.Lerp(otherTilePos, myTilePos, normalize);

                yield return null;
            }

            // Snaps both objects to the exact board coordinates. CurrentTile is still the pig's
            // starting tile here, because the caller's action has not run yet.
            otherObject.transform.localPosition = GraphicHelper.GetPositionInBoardLocal(objectLogic.CurrentTile.GetX(), objectLogic.CurrentTile.GetY());
            transform.transform.localPosition = GraphicHelper.GetPositionInBoardLocal(otherTile.GetX(), otherTile.GetY());

            action();
            counter.counter--;

            foreach (SpriteRenderer s in childs)
            {
                s.sortingOrder -= 4;
            }
        }
    }
}
