/*
 * View for the helicopter. Init parents and scales it and starts an idle loop that restarts
 * itself. After a random wait the loop plays a random idle clip that differs from the last one,
 * waits for that clip's length, and schedules the next. SwitchTiles is the animated swap that
 * HelicopterLogic starts. It raises the shared counter, spins the propeller fast, waits its
 * staggered delay and lifts the sprites' sorting. It then flies in two half-duration legs to a
 * jump point and down onto the target while the object below slides across to the old spot.
 * Finally it snaps both to exact board positions, runs the logical swap, lowers the counter and
 * sorting, and slows the propeller after a pause.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace MatchThreeTwo
{
    public class HelicopterUI : PlayObjectBaseUI
    {
        public SpriteRenderer SizeRefSprite;
        public Animator bodyMator;
        public Animator propelorMator;
        public override void Init()
        {
            base.Init();
            transform.SetParent(Board.instance.BoardParent, false);
            transform.localScale = GraphicHelper.GetScaleToTileSize(SizeRefSprite.sprite, 1f);
            gameObject.SetActive(true);
            // A random first delay of 0.5 to 5 s keeps helicopters from idling in step. The index
            // 0 lies outside 1 to 4, so the first pick is always accepted.
            StartCoroutine(IdleAnimationsLoop(Random.Range(0.5f, 5f),0));
        }

        IEnumerator IdleAnimationsLoop(float delay, int lastAnimIndex)
        {
            yield return new WaitForSeconds(delay);
            int animIndex = lastAnimIndex;
            // The integer Random.Range excludes its upper bound, so picks are 1 to 4. It rerolls
            // until the pick differs, for example last 2 gives 1, 3 or 4.
            while (animIndex == lastAnimIndex)
            {
                animIndex = Random.Range(1, 5);
            }
            string animName = "idle" + animIndex;
            float animDuration = 0f;
            // If no clip has that name, animDuration stays 0 and the next wait starts at once.
            foreach (var item in bodyMator.runtimeAnimatorController.animationClips)
            {
                if (item.name.Equals(animName))
                {
                    animDuration = item.length;
                    break;
                }
            }
            bodyMator.Play(animName);
            yield return new WaitForSeconds(animDuration);
            bodyMator.StopPlayback();
            // Each round starts a new coroutine and lets this one end, so the loop lasts as long
            // as the component's coroutines keep running.
            StartCoroutine(IdleAnimationsLoop(Random.Range(3f, 7f),animIndex));
        }

        public IEnumerator SwitchTiles(Tile otherTile, System.Action action, CounterByReferance counter, int delayCounter)
        {
            // The counter is raised before any waiting, so the pending swap counts even during its
            // stagger delay.
            counter.counter++;
            propelorMator.Play("spinfast");
            yield return new WaitForSeconds(delayCounter * 0.2f);
            var childs = GetComponentsInChildren<SpriteRenderer>();
            foreach (var item in childs)
            {
                // Sprites draw 4 orders higher during the flight, and the same array is lowered by
                // 4 afterward to restore them exactly.
                item.sortingOrder += 4;
            }
            Vector3 myTilePos = objectLogic.CurrentTile.GetPosition();
            Vector3 otherTilePos = otherTile.GetPosition();
            // The jump point is halfway across in x and half a tile above the target's y. For
            // example, my tile (0,0), target (0,-1) and tile size 1 give (0,-0.5,0).
            Vector3 jumpPos = new Vector3(myTilePos.x + (otherTilePos.x - myTilePos.x) * 0.5f, otherTilePos.y + Board.instance.GetWorldTileSize() * 0.5f, 0);
            // Read before moving, this is the object that slides the other way into the
            // helicopter's old spot.
            Transform otherObject = otherTile.GetMainObject() == null ? null : otherTile.GetMainObject().GetUI().transform;
            float startTime = Time.time;
            float normalize = 0;
            float duration = 0.3f;
            while (normalize < 1)
            {
                // Each leg lasts duration*0.5 = 0.15 s. Clamping to 1 places the last frame
                // exactly on the end point and ends the loop.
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
                if (otherObject != null)
                    otherObject.position = Vector3.Lerp(otherTilePos, myTilePos, normalize);
                yield return null;
            }
            if (otherObject!=null)
                otherObject.transform.localPosition = GraphicHelper.GetPositionInBoardLocal(objectLogic.CurrentTile.GetX(), objectLogic.CurrentTile.GetY());
            transform.transform.localPosition = GraphicHelper.GetPositionInBoardLocal(otherTile.GetX(), otherTile.GetY());
            // The logical tile swap happens only after both visuals are at their final board
            // positions.
            action();
            counter.counter--;
            foreach (var item in childs)
            {
                item.sortingOrder -= 4;
            }
            // The propeller keeps its fast spin for 0.4 s after the counter has been released.
            yield return new WaitForSeconds(0.4f);
            propelorMator.Play("spin");
        }
    }
}
