/*
 * Animates bubble-shooter balls. A shot ball moves at a fixed speed along its hit points and,
 * except for the fireball, on to its target cell; a newly loaded shooting and waiting ball scale
 * in together. A shot holds two shared counters, raised when it starts and lowered when its
 * movement ends, so callers can wait on them. The fireball instead bursts where its path ends and
 * destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BubbleShooter
{
    public class BallsAnimations : MonoBehaviour
    {
        public static BallsAnimations instance;

        void Awake()
        {
            instance = this;
        }

        public void AnimateBallShoot(BallBaseLogic ball, ShootBallData data, Tile target, CounterByReferance counter, CounterByReferance trackBall)
        {
            // Both counters rise before the coroutine starts, so a caller checking them straight
            // after this call already sees the shot running.
            counter.counter++;
            trackBall.counter++;
            StartCoroutine(AnimateBallShootC(ball, data, target, counter, trackBall));
        }

        IEnumerator AnimateBallShootC(BallBaseLogic ball, ShootBallData data, Tile target, CounterByReferance counter, CounterByReferance trackBall)
        {
            // balls per second
            const float SPEED = 40f;

            Transform parent = GameGrid.instance.BallsParent;
            Transform ballTransform = ball.GetUI().transform;

            List<Vector3> points = new List<Vector3>(data.HitPoints);
            // Non-fireball shots end at the target tile, converted into BallsParent's local space
            // like the hit points; a fireball ends at its last hit point.
            if (target != null && ball.MainType != BallBaseLogic.BallObjectType.FIREBALL)
            {
                points.Add(parent.InverseTransformPoint(target.GetWorldPosition()));
            }

            List<float> lengths = new List<float>();
            float totalLength = 0;
            // Segment lengths are measured between world positions; with fewer than two points
            // totalLength is 0, the loop is skipped and the counters drop at once.
            for (int i = 0; i < points.Count - 1; i++)
            {
                float length = Vector3.Distance(parent.TransformPoint(points[i]), parent.TransformPoint(points[i + 1]));
                lengths.Add(length);
                totalLength += length;
            }

            // Forty ball radii per second: a radius of 0.5 gives 20 units per second, so a path 10
            // long takes 0.5 s.
            float speed = GameGrid.instance.BallRadius * SPEED;
            float startTime = Time.time;
            float travelled = 0;
            while (travelled < totalLength)
            {
                travelled = (Time.time - startTime) * speed;
                travelled = travelled > totalLength ? totalLength : travelled;

                // Walks the segments to find the one holding the travelled distance: with lengths
                // 3 and 5 and travelled 4, index becomes 1 with 1 left, so the ball sits one fifth
                // along the second segment.
                float left = travelled;
                int index = 0;
                while (index < lengths.Count - 1 && left > lengths[index])
                {
                    left -= lengths[index];
                    index++;
                }
                // A zero-length segment counts as already finished.
                float normalize = lengths[index] > 0 ? left / lengths[index] : 1;
                normalize = normalize > 1 ? 1 : normalize;
                ballTransform.localPosition = Vector3.Lerp(points[index], points[index + 1], normalize);
                PlayerHandler.instance.BallTrail.transform.position = ballTransform.position;

                // The last frame puts the ball exactly at the path's end and leaves the loop
                // without yielding.
                if (travelled < totalLength)
                {
                    yield return null;
                }
            }

            // The counters drop as soon as movement ends, before the fireball's extra delay.
            trackBall.counter--;
            counter.counter--;

            // the super ball takes no cell: once its hits are dealt out it bursts where its path ends
            if (ball.MainType == BallBaseLogic.BallObjectType.FIREBALL)
            {
                yield return new WaitForSeconds(0.3f);
                GameObject effect = ReferanceHandler.Get(ReferanceHandler.instance.FireballExplode);
                effect.transform.position = ballTransform.position;
                effect.SetActive(true);
                ball.ForceDestroy(true, true);
            }
        }

        public void AnimateShootinBallCreation()
        {
            StartCoroutine(AnimateShootinBallCreationC(PlayerHandler.instance.ShootingBall.GetUI(), PlayerHandler.instance.WaitingBall.GetUI()));
        }

        IEnumerator AnimateShootinBallCreationC(BallBaseUI shooting, BallBaseUI waiting)
        {
            // Over 0.2 s the shooting ball scales from its current size to normalScale, and the
            // waiting ball grows from zero to normalScale times WaitingBallSize; the null checks
            // let either ball vanish mid-animation.
            const float ACTIONTIME = 0.2f;

            Vector3 shootingStartScale = shooting.transform.localScale;
            Vector3 waitingEndScale = waiting.normalScale * PlayerHandler.WaitingBallSize;
            waiting.transform.localScale = Vector3.zero;

            float normalize = 0;
            float startTime = Time.time;
            while (normalize < 1)
            {
                normalize = (Time.time - startTime) / ACTIONTIME;
                normalize = normalize > 1 ? 1 : normalize;
                if (shooting != null)
                {
                    shooting.transform.localScale = Vector3.Lerp(shootingStartScale, shooting.normalScale, normalize);
                }
                if (waiting != null)
                {
                    waiting.transform.localScale = Vector3.Lerp(Vector3.zero, waitingEndScale, normalize);
                }
                yield return null;
            }
        }
    }
}
