/*
 * Shows the hat piece on the board, plays randomly chosen idle animations in an endless loop, and
 * animates a carrot popping out of the hat. When an objective report is supplied, the carrot hands
 * over to CurveLerp and flies to the objective display; otherwise it is destroyed after the pop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace MatchThreeTwo
{
    public class RabitHatUI : PlayObjectBaseUI
    {
        public SpriteRenderer MainSprite;
        public GameObject carotPrefab;
        Animator mator = null;
        public override void Init()
        {
            base.Init();
            transform.SetParent(Board.instance.BoardParent, false);
            transform.localScale = GraphicHelper.GetScaleToTileSize(MainSprite.sprite, 1);
            gameObject.SetActive(true);
            mator = GetComponentInChildren<Animator>();
            // A random first delay of 0.5 to 7 s keeps several hats from starting their idles in
            // sync.
            StartCoroutine(IdleAnimationsLoop(UnityEngine.Random.Range(0.5f, 7f), 0));
        }
        /// <summary>
        /// Picks idle1, idle2 or idle3 (Random.Range with ints excludes 4), different from the
        /// previous pick; the first call passes 0, so any of the three can come first. The wait
        /// uses the clip length found by name, or 0 if no clip matches. It then starts a fresh
        /// coroutine with a 3 to 7 s delay.
        /// </summary>
        IEnumerator IdleAnimationsLoop(float delay, int lastAnimIndex)
        {
            yield return new WaitForSeconds(delay);
            int animIndex = lastAnimIndex;
            while (animIndex == lastAnimIndex)
            {
                animIndex = UnityEngine.Random.Range(1, 4);
            }
            string animName = "idle" + animIndex;
            float animDuration = 0;
            foreach (AnimationClip clip in mator.runtimeAnimatorController.animationClips)
            {
                if (clip.name.Equals(animName))
                {
                    animDuration = clip.length;
                    break;
                }
            }
            mator.Play(animName);
            yield return new WaitForSeconds(animDuration);
            mator.StopPlayback();
            StartCoroutine(IdleAnimationsLoop(UnityEngine.Random.Range(3f, 7f), animIndex));
        }

        /// <summary>
        /// Separate from the base class's static of the same name, so carrot sparkles are
        /// rate-limited independently of other pieces.
        /// </summary>
        static float lastObjectiveSparkleEffectTime = 0;
        /// <summary>
        /// The objective is reported before any animation, and the returned target is kept for the
        /// flight. The carrot rises from half a tile above the hat to 2 tiles above in 0.15 s,
        /// settles back to 1.5 tiles above in 0.05 s, then pauses for 0.3 s. Without a report, it
        /// is destroyed at that point.
        /// </summary>
        public IEnumerator CreateCarot(Func<Vector3> reduceObjectiveAction)
        {
            var curveSpinTo = (reduceObjectiveAction == null) ? Vector3.zero : reduceObjectiveAction();
            GameObject clone = GameObject.Instantiate(carotPrefab);
            clone.transform.SetParent(carotPrefab.transform.parent);
            clone.transform.localScale = carotPrefab.transform.localScale;
            clone.SetActive(true);
            Audio.instance.playSound("BlockBlast2-toast", 0.05f);
            Vector3 startPosition = transform.position + new Vector3(0, Board.instance.GetWorldTileSize() * 0.5f, 0);
            Vector3 midPosition = startPosition + new Vector3(0, Board.instance.GetWorldTileSize() * 1.5f, 0);
            Vector3 endPosition = startPosition + new Vector3(0, Board.instance.GetWorldTileSize() * 1.0f, 0);
            float durationA = 0.15f;
            float durationB = 0.05f;
            {
                float normalize = 0f;
                float startTime = Time.time;
                while (normalize < 1f)
                {
                    normalize = (Time.time - startTime) / durationA;
                    normalize = normalize > 1 ? 1 : normalize;
                    clone.transform.position = Vector3.Lerp(startPosition, midPosition, normalize);
                    yield return null;
                }
            }
            {
                float normalize = 0f;
                float startTime = Time.time;
                while (normalize < 1f)
                {
                    normalize = (Time.time - startTime) / durationB;
                    normalize = normalize > 1 ? 1 : normalize;
                    clone.transform.position = Vector3.Lerp(midPosition, endPosition, normalize);
                    yield return null;
                }
            }
            yield return new WaitForSeconds(0.3f);
            if (reduceObjectiveAction == null)
            {
                GameObject.Destroy(clone);
            }
            else
            {
                // World scale is captured before reparenting under the unit-scale holder, so the
                // carrot keeps its on-screen size.
                var previousScale = clone.transform.lossyScale;
                MainAndSub subType = new MainAndSub(objectLogic.MainType, objectLogic.SubType);
                GameObject curveHolder = GameObject.Instantiate(ReferanceHandler.instance.CurveSprite);
                curveHolder.transform.localScale = Vector3.one;
                curveHolder.transform.position = clone.transform.position;
                clone.transform.SetParent(curveHolder.transform);
                clone.transform.localPosition = Vector3.zero;
                clone.transform.localScale = previousScale;
                var rends = clone.GetComponentsInChildren<SpriteRenderer>(true);
                foreach (var r in rends)
                {
                    r.sortingOrder += 10;
                }
                // Registers the carrot clone itself with CurveLerp, not the holder, under this
                // hat's type pair.
                CurveLerp.Add(subType, clone);

                float the_width = LevelObjectives.instance.GetObjectiveWidth(objectLogic);
                float sprite_width = curveHolder.GetComponentInChildren<SpriteRenderer>(true).bounds.size.x;
                CurveLerp curveLerp = curveHolder.GetComponent<CurveLerp>();
                // Sizes the carrot so its final width matches the objective icon width.
                curveLerp.endScale = the_width / sprite_width;
                curveLerp.startScale = 1;
                System.Action OnCurveFinishAction = () =>
                {
                    if (Time.time - lastObjectiveSparkleEffectTime < 0.5f)
                    {
                        return;
                    }
                    GameObject a = ReferanceHandler.Get(ReferanceHandler.instance.EndGameBoostCreationEffect);
                    a.transform.position = curveSpinTo;
                    a.SetActive(true);
                    lastObjectiveSparkleEffectTime = Time.time;
                };

                curveLerp.Show(curveSpinTo, true, OnCurveFinishAction);
            }
        }
    }
}
