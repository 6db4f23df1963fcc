/*
 * Places a rabbit-hat piece on the board, plays random idle animations on it, and animates carrots
 * that pop out of it. CreateCarot is a coroutine with three stages: the carrot rises above the hat
 * and settles, then pauses. After that it is either destroyed or reparented onto a CurveSprite
 * clone and handed to CurveLerp to fly to the objective display. A static timestamp shared by all
 * hats throttles the sparkle shown where carrots land.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BlockBlastTwo
{
    public class RabitHatUI : PlayObjectBaseUI
    {
        public SpriteRenderer MainSprite;
        public GameObject carotPrefab;
        private Animator mator;
        /// <summary>
        /// Static, so all hats share it; carrots from any hat that land within 0.5 seconds of the
        /// last sparkle show no new one.
        /// </summary>
        private static float lastObjectiveSparkleEffectTime;
        public override void Init()
        {
            base.Init();
            transform.SetParent(Board.instance.BoardParent, false);
            transform.localScale = GraphicHelper.GetScaleToTileSize(MainSprite.sprite);
            gameObject.SetActive(true);
            mator = GetComponentInChildren<Animator>();
            // The first idle clip starts after a random 0.5 to 7 seconds, which spreads hats out
            // in time. The last index of 0 never matches the 1 to 3 range, so any clip may come
            // first.
            StartCoroutine(IdleAnimationsLoop(UnityEngine.Random.Range(0.5f, 7f), 0));
        }

        /// <summary>
        /// Plays one idle clip and waits for its length. It then starts a new copy of itself with a
        /// 3 to 7 second delay and the clip it just played, so the loop keeps renewing itself.
        /// </summary>
        IEnumerator IdleAnimationsLoop(float delay, int lastAnimIndex)
        {
            yield return new WaitForSeconds(delay);

            int animIndex = lastAnimIndex;
            // The integer Range(1, 4) excludes 4, so this picks idle1 to idle3 and rerolls until
            // the pick differs from the previous clip; after idle2 it yields idle1 or idle3.
            while (animIndex == lastAnimIndex)
            {
                animIndex = UnityEngine.Random.Range(1, 4);
            }

            string animName = "idle" + animIndex;
            float animDuration=0;

            // Finds the clip length by exact name. If no clip matches, animDuration stays 0 and
            // the next delay starts at once.
            foreach (AnimationClip anim in mator.runtimeAnimatorController.animationClips)
            {
                if (anim.name.Equals(animName))
                {
                    animDuration = anim.length;
                    break;
                }
            }

            mator.Play(animName);
            
            yield return new WaitForSeconds(animDuration);
            mator.StopPlayback();
            StartCoroutine(IdleAnimationsLoop(UnityEngine.Random.Range(3f, 7f), animIndex));
        }

        /// <summary>
        /// Invokes the callback once, up front, and uses its return value as the world position the
        /// carrot flies to. A null callback makes this a cosmetic pop that ends in Destroy.
        /// </summary>
        public IEnumerator CreateCarot(Func<Vector3> reduceObjectiveAction)
        {
            Vector3 curveSpinTo = reduceObjectiveAction == null ? Vector3.zero : reduceObjectiveAction();

            GameObject clone = Instantiate(carotPrefab);
            clone.transform.SetParent(carotPrefab.transform.parent);
            clone.transform.localScale = carotPrefab.transform.localScale;
            clone.SetActive(true);
            Audio.instance.playSound("BlockBlast2-toast", 0.05f);

            // Offsets are in tile units. The carrot starts half a tile above the hat, overshoots
            // to 2 tiles (0.5 + 1.5), then settles back to 1.5 tiles (0.5 + 1).
            Vector3 startPosition = transform.position + new Vector3(0, Board.instance.GetWorldTileSize() * 0.5f, 0);
            Vector3 midPosition = startPosition + new Vector3(0, Board.instance.GetWorldTileSize() * 1.5f, 0);
            Vector3 endPosition = startPosition + new Vector3(0, Board.instance.GetWorldTileSize() * 1f, 0);


            float durationA = 0.15f;
            float durationB = 0.05f;
            float gameTimeStarted = Time.time;
            float normalize = 0;
            // A time-based lerp clamped to 1, so the last frame lands exactly on midPosition; a
            // frame 0.075 s in puts the carrot halfway, since durationA is 0.15.
            while (normalize < 1)
            {
                normalize = (Time.time - gameTimeStarted) / durationA;
                normalize = normalize > 1 ? 1 : normalize;
                clone.transform.position = Vector3.Lerp(startPosition, midPosition, normalize);
                yield return null;
            }

            gameTimeStarted = Time.time;
            normalize = 0;
            while (normalize < 1)
            {
                normalize = (Time.time - gameTimeStarted) / durationB;
                normalize = normalize > 1 ? 1 : normalize;
                clone.transform.position = Vector3.Lerp(midPosition, endPosition, normalize);
                yield return null;
            }
            yield return new WaitForSeconds(0.3f);

            if (reduceObjectiveAction == null)
            {
                Destroy(clone);
                yield break;
            }

            // Captured before reparenting, so the carrot keeps its world size as a child of the
            // unit-scaled CurveSprite.
            var cloneLossyScale = clone.transform.lossyScale;


            MainAndSub mainAndSub = new MainAndSub(objectLogic.MainType, objectLogic.SubType);
            GameObject CurveSprite = Instantiate(ReferanceHandler.instance.CurveSprite);
            CurveSprite.transform.localScale = Vector3.one;
            CurveSprite.transform.position = clone.transform.position;
            
            clone.transform.SetParent(CurveSprite.transform);
            clone.transform.localPosition = Vector3.zero;
            clone.transform.localScale = cloneLossyScale;


            var rends = clone.GetComponentsInChildren<SpriteRenderer>(true);
            // Raises every renderer, inactive ones included, by 10 sorting orders, so the carrot
            // draws in front of lower-ordered sprites in its layer.
            foreach (var rend in rends)
            {
                rend.sortingOrder += 10;
            }

            CurveLerp.Add(mainAndSub,clone);
            float objTileSize = LevelObjectives.instance.GetObjectiveWidth(objectLogic);
            float width = CurveSprite.GetComponentInChildren<SpriteRenderer>(true).bounds.size.x;
            // The factor that shrinks the flight to the objective's width; an objective 0.4 wide
            // and a curve sprite 0.8 wide give an endScale of 0.5.
            float scaleToObj = objTileSize / width;

            CurveLerp curveLerp = CurveSprite.GetComponent<CurveLerp>();
            curveLerp.endScale = scaleToObj;
            curveLerp.startScale = 1;
            // On arrival this fires the sparkle at the target unless one fired less than 0.5 s
            // ago; the timestamp is updated only when a sparkle is actually shown.
            curveLerp.Show(curveSpinTo, true, delegate ()
            {
                if (Time.time - lastObjectiveSparkleEffectTime < 0.5f)
                {
                    return;
                }
                GameObject effect = ReferanceHandler.Get(ReferanceHandler.instance.EndGameBoostCreationEffect);
                effect.transform.position = curveSpinTo;
                effect.SetActive(true);
                lastObjectiveSparkleEffectTime = Time.time;
            });

        }
    }
}
