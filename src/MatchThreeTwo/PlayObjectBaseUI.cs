/*
 * Drives the on-board visuals of one play object in response to events raised by its
 * PlayObjectBaseLogic. OnCreate must run before Init, because Init dereferences the objectLogic
 * field that OnCreate stores. Hits, creation and refused clicks start coroutines that raise a
 * shared CounterByReferance while they run and lower it when they end, so whoever holds the
 * counter can wait for the animations to finish. When the logic's lives reach zero, the object
 * grows and shrinks, sends a copy flying along a curve to the level objective through CurveLerp,
 * tells the logic UIDestroyed and destroys its GameObject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MatchThreeTwo
{
    public class PlayObjectBaseUI : MonoBehaviour
    {
        [HideInInspector]
        public PlayObjectBaseLogic objectLogic;
        /// <summary>
        /// Added to z in Position; this class never assigns it, so it stays 0 unless a subclass
        /// sets it.
        /// </summary>
        protected float offsetZ;
        /// <summary>
        /// Template instantiated under a CurveSprite holder to make the copy that flies to the
        /// objective display, both in CacheEffects and in CreateSpinFallDown.
        /// </summary>
        public GameObject cloneForObjectiveCurveMovement;
        public SpriteRenderer objectiveBarSprite;
        [HideInInspector]
        public int MoveDownIndexCounter;

        /// <summary>
        /// The can't-click and creation handlers are lambdas that adapt the event signatures and
        /// start coroutines on this MonoBehaviour, so those animations stop if this component's
        /// GameObject is destroyed.
        /// </summary>
        public void OnCreate(PlayObjectBaseLogic objectLogic)
        {
            this.objectLogic = objectLogic;
            this.objectLogic.OnCantClickEvent += (CounterByReferance counter) => {
                StartCoroutine(OnCantClick(counter));
            };
            this.objectLogic.OnHitEvent += OnHitEvent;
            this.objectLogic.OnShowCreationEffectEvent += (CounterByReferance counter) => {
                StartCoroutine(OnShowCreationEffectEventC(counter));
            };
            this.objectLogic.OnBoostCombineEffectEvent += OnBoostCombineEffect;
        }
        public virtual void Init()
        {
            this.objectLogic.OnDestroySelfDisableEffectEvent += OnDestroySelfDisableEffect;
            // Lets the logic reach this view object without holding a direct reference to it.
            this.objectLogic.GetUIFunc = () => { return this; };
        }

        public virtual void SetGraphic()
        {

        }

        private void Start()
        {
            StartCoroutine(Invokee());
        }
        /// <summary>
        /// Waits 0.1 seconds of scaled game time before prebuilding the curve objects.
        /// </summary>
        private IEnumerator Invokee()
        {
            yield return new WaitForSeconds(0.1f);
            CacheEffects();
        }
        /// <summary>
        /// Only a forced destroy removes the view here; a non-forced call does nothing in the base
        /// class.
        /// </summary>
        public virtual void OnDestroySelfDisableEffect(bool force, bool disableEvents)
        {
            if (force)
            {
                Destruct(disableEvents);
            }
        }

        public virtual void Position(Vector3 position)
        {
            transform.localPosition = position + new Vector3(0, 0, offsetZ);
        }
        /// <summary>
        /// Reacts only when lives are exactly zero. If OnMoveToCenterEventC has set
        /// disableGrowAtEnd, Destruct(false) plays the effects and removes the object at once.
        /// Otherwise GrowAndDestroy plays the effects and the pulse, then calls Destruct(true) so
        /// the effects are not shown a second time.
        /// </summary>
        public virtual void OnHitEvent(HitTreeData data, CounterByReferance counter)
        {
            if (objectLogic.objectLives == 0)
            {
                if (disableGrowAtEnd)
                {
                    Destruct(false);
                }
                else
                {
                    StartCoroutine(GrowAndDestroy(counter, () => {
                        Destruct(true);
                    }));
                }
            }
        }
        /// <summary>
        /// Generation counter: OnTakeOver bumps it, and each loop in a running OnFinishFallDown
        /// exits as soon as the value no longer matches the copy it took, so a new move cancels the
        /// landing bounce.
        /// </summary>
        private int takeoverCount = 0;
        public void OnTakeOver()
        {
            takeoverCount++;
        }
        /// <summary>
        /// Landing bounce in two phases of 0.1 s each. Each phase lerps toward its extreme during
        /// the first half and back during the second. The first phase squashes the height to 80%
        /// and drops the object by 10% of a tile; the second stretches it to 105% and lifts it by
        /// 5%. Example: at normalize 0.25 the lerp factor is 0.5, giving a height of 0.9 times the
        /// start. Vector3.Lerp clamps its factor, so an overshooting final frame lands exactly on
        /// the start values.
        /// </summary>
        public IEnumerator OnFinishFallDown()
        {
            int curtakeoverCount = takeoverCount;
            Vector3 scaleStart = transform.localScale;
            Vector3 scaleEnd = new Vector3(
                scaleStart.x,
                scaleStart.y * 0.8f,
                scaleStart.z);
            Vector3 posStart = transform.localPosition;
            Vector3 posEnd = posStart - ( Vector3.up * Board.instance.GetTileSize() * 0.1f);
            float duration = 0.1f;

            {
                float normalize = 0f;
                float startTime = Time.time;
                while (normalize < 1f && curtakeoverCount == takeoverCount)
                {
                    normalize = (Time.time - startTime) / duration;
                    if (normalize < 0.5f)
                    {
                        transform.localScale = Vector3.Lerp(scaleStart, scaleEnd, normalize * 2);
                        transform.localPosition = Vector3.Lerp(posStart, posEnd, normalize * 2);
                    }
                    else
                    {
                        transform.localScale = Vector3.Lerp(scaleEnd, scaleStart, (normalize * 2 - 1));
                        transform.localPosition = Vector3.Lerp(posEnd, posStart, (normalize * 2 - 1));
                    }
                    // Skips the yield on the final frame, so the next phase starts in the same
                    // frame.
                    if (normalize < 1f)
                    {
                        yield return null;
                    }
                }
            }
            // The second phase measures from the same scaleStart and posStart that the first phase
            // captured, not from values read again from the transform.
            scaleEnd = new Vector3(
                scaleStart.x,
                scaleStart.y * 1.05f,
                scaleStart.z);
            posEnd = posStart + (Vector3.up * Board.instance.GetTileSize() * 0.05f);
            {
                float normalize = 0f;
                float startTime = Time.time;
                while (normalize < 1f && curtakeoverCount == takeoverCount)
                {
                    normalize = (Time.time - startTime) / duration;
                    if (normalize < 0.5f)
                    {
                        transform.localScale = Vector3.Lerp(scaleStart, scaleEnd, normalize * 2);
                        transform.localPosition = Vector3.Lerp(posStart, posEnd, normalize * 2);
                    }
                    else
                    {
                        transform.localScale = Vector3.Lerp(scaleEnd, scaleStart, (normalize * 2 - 1));
                        transform.localPosition = Vector3.Lerp(posEnd, posStart, (normalize * 2 - 1));
                    }
                    if (normalize < 1f)
                    {
                        yield return null;
                    }
                }
            }
            // Only the scale is restored when the phases end or are cancelled; the position is
            // left as the last frame set it.
            transform.localScale = scaleStart;
        }
        /// <summary>
        /// Set by OnMoveToCenterEventC so that a zero-lives hit skips the grow animation in
        /// OnHitEvent.
        /// </summary>
        private bool disableGrowAtEnd = false;
        /// <summary>
        /// Starts the objective flight, explosion particle and sound first. It then holds the
        /// counter for 0.25 s while the scale grows to 1.4 times during the first half and shrinks
        /// to zero during the second. Example: at normalize 0.75 the factor is 0.5, so the scale is
        /// 0.7 times the start. OnFinish runs only after the counter has been released.
        /// </summary>
        protected IEnumerator GrowAndDestroy(CounterByReferance counter, Action OnFinish)
        {
            CreateSpinFallDown();

            GameObject effect = ReferanceHandler.Get(ReferanceHandler.instance.ItemExplodePartical);
            effect.transform.position = transform.position;
            effect.SetActive(true);
            PlayExplosionEffect();
            var rends = GetComponentsInChildren<SpriteRenderer>();
            counter.counter++;
            Vector3 scaleStart = transform.localScale;
            Vector3 scaleMid = scaleStart * 1.4f;
            Vector3 scaleEnd = scaleStart * (0f);

            float duration = 0.25f;
            float normalize = 0f;
            float startTime = Time.time;
            while (normalize < 1f)
            {
                normalize = (Time.time - startTime) / duration;
                if (normalize > 0.5f)
                {
                    for (int a = 0; a < rends.Length; a++)
                    {
                    }
                    transform.localScale = Vector3.Lerp(scaleMid, scaleEnd, normalize * 2 - 1);
                }
                else
                {
                    transform.localScale = Vector3.Lerp(scaleStart, scaleMid, normalize * 2);
                }
                if (normalize < 1f)
                {
                    yield return null;
                }
            }
            counter.counter--;
            OnFinish.Invoke();
        }
        /// <summary>
        /// Passing disableEvents true skips the flight, particle and sound; GrowAndDestroy uses
        /// this because it has already played them. UIDestroyed is called before Destroy, so the
        /// logic is told while this object still exists.
        /// </summary>
        public virtual void Destruct(bool disableEvents = false)
        {
            if (!disableEvents)
            {
                CreateSpinFallDown();
                GameObject effect = ReferanceHandler.Get(ReferanceHandler.instance.ItemExplodePartical);
                effect.transform.position = this.transform.position;
                effect.SetActive(true);
                PlayExplosionEffect();
            }
            objectLogic.UIDestroyed();
            Destroy(this.gameObject);
        }
        protected virtual void PlayExplosionEffect()
        {
            Audio.instance.playSound("BlockBlast2-Match", 0.05f);
        }
        /// <summary>
        /// Registers this transform with the shared BoostCombineEffect. GetComponentsInChildren
        /// with true also reaches inactive child renderers, so they too are raised by 3 sorting
        /// orders.
        /// </summary>
        public void OnBoostCombineEffect(bool isClicked)
        {
            BoostCombineEffect.instance.AddTransform(this.transform, isClicked);
            SpriteRenderer[] rends = GetComponentsInChildren<SpriteRenderer>(true);
            foreach (SpriteRenderer r in rends)
            {
                r.sortingOrder += 3; // make it above carrots and handicaps so it stays inside the boost combine effect bucket
            }
        }

        /// <summary>
        /// Wobble with three legs: 0 to 10 degrees in 0.03 s, 10 to -20 degrees in 0.06 s, then
        /// back to 0 in 0.03 s, about 0.12 s in all. Clamping normalize to 1 makes each leg end
        /// exactly on its target angle. The loop yields even on the clamped frame, so each leg
        /// takes at least one frame.
        /// </summary>
        protected IEnumerator OnCantClick(CounterByReferance counter)
        {
            float startTime = Time.time;
            float normalize = 0f;
            float duration = 0.03f;
            float angle = 10f;
            while (normalize < 1f)
            {
                normalize = (Time.time - startTime) / duration;
                normalize = normalize > 1 ? 1 : normalize;
                transform.localEulerAngles = Vector3.Lerp(Vector3.zero, new Vector3(0, 0, angle), normalize);
                yield return null;
            }
            startTime = Time.time;
            normalize = 0f;
            while (normalize < 1f)
            {
                normalize = (Time.time - startTime) / (duration * 2);
                normalize = normalize > 1 ? 1 : normalize;
                transform.localEulerAngles = Vector3.Lerp(new Vector3(0, 0, angle), new Vector3(0, 0, -2 * angle), normalize);
                yield return null;
            }
            startTime = Time.time;
            normalize = 0f;
            while (normalize < 1f)
            {
                normalize = (Time.time - startTime) / duration;
                normalize = normalize > 1 ? 1 : normalize;
                transform.localEulerAngles = Vector3.Lerp(new Vector3(0, 0, -2 * angle), new Vector3(0, 0, 0), normalize);
                yield return null;
            }
        }
        public virtual void OnShowAsHint(bool isShow)
        {

        }
        public virtual void OnSwitch(bool flag)
        {

        }
        public virtual void OnColorDestroyTouch()
        {
        }

        /// <summary>
        /// Sets disableGrowAtEnd and the logic's disableBreakEffect, then holds the counter while
        /// pulling the object into the center. Progress is squared for an ease-in. The first 30% of
        /// eased progress pushes the object outward to 1.1 times its distance from the center; the
        /// rest moves it to the center. Example: with the 0.15 s duration, at 0.075 s the eased
        /// progress is 0.25, below 0.3, so the factor toward farPos is 0.25 / 0.3, about 0.83. When
        /// userSwipeDidntSwipe is set, the duration becomes 0.105 s.
        /// </summary>
        protected IEnumerator OnMoveToCenterEventC(Vector3 center, CounterByReferance counter, bool userSwipeDidntSwipe)
        {
            disableGrowAtEnd = true;
            objectLogic.disableBreakEffect = true;
            counter.counter++;

            float phaseA = 0.3f;
            Vector3 startPos = transform.position;
            Vector3 farPos = center + ((transform.position - center) * 1.1f);
            float duration = moveToCenterDuration;
            if (userSwipeDidntSwipe)
            {
                duration *= 0.7f;
            }
            {
                float normalize = 0f;
                float startTime = Time.time;
                while (normalize < 1f)
                {
                    normalize = (Time.time - startTime) / duration;
                    normalize = normalize * normalize;
                    if (normalize < phaseA)
                    {
                        transform.position = Vector3.Lerp(startPos, farPos, normalize * (1f / phaseA));
                    }
                    else
                    {
                        transform.position = Vector3.Lerp(farPos, center, (normalize - phaseA) / (1f - phaseA));
                    }
                    if (normalize < 1f)
                    {
                        yield return null;
                    }
                }
            }
            counter.counter--;
        }

        /// <summary>
        /// Holds the counter while playing the creation sound and a pooled particle at this
        /// position. The scale pulses to 1.4 times and back over creationEffectDuration, which
        /// defaults to 0.2 s, with the peak at the midpoint.
        /// </summary>
        IEnumerator OnShowCreationEffectEventC(CounterByReferance counter)
        {
            counter.counter ++;
            Audio.instance.playSound("BlockBlast2-BoostCreation", 0.05f);
            GameObject effect = ReferanceHandler.Get(ReferanceHandler.instance.ItemCreationEffect);
            effect.transform.position = transform.position;
            effect.SetActive(true);
            float normalize = 0f;
            float startTime = Time.time;
            Vector3 startScale = transform.localScale;
            while (normalize < 1.0f)
            {
                normalize = (Time.time - startTime) / creationEffectDuration;
                normalize = normalize > 1 ? 1 : normalize;
                if (normalize < 0.5f)
                {
                    transform.localScale = Vector3.Lerp(startScale, startScale * 1.4f, normalize * 2.0f);
                }
                else
                {
                    transform.localScale = Vector3.Lerp(startScale * 1.4f, startScale, normalize * 2f - 1);
                }
                if (normalize < 1f)
                {
                    yield return null;
                }
            }
            counter.counter--;
        }
        /// <summary>
        /// Static, so it is shared by every instance and subclass of this class. It limits the
        /// objective sparkle to at most one every 0.5 s; RabitHatUI keeps its own separate copy.
        /// </summary>
        static float lastObjectiveSparkleEffectTime = 0;
        /// <summary>
        /// Runs only for objects that LevelObjectives counts as an objective. If CurveLerp already
        /// returns a holder for this MainType/SubType pair, it is switched off and nothing more is
        /// built. Otherwise 15 holders are created and registered for the pair, then switched off
        /// together.
        /// </summary>
        private void CacheEffects()
        {
            if (LevelObjectives.instance != null && LevelObjectives.instance.IsObjective(this.objectLogic))
            {
                MainAndSub a = new MainAndSub(objectLogic.MainType, objectLogic.SubType);
                GameObject g = CurveLerp.Get(a);
                if (g != null)
                {
                    g.SetActive(false);
                    return;
                }
                List<GameObject> gs = new List<GameObject>();

                for (int i = 0; i < 15; i++)
                {
                    g = GameObject.Instantiate(ReferanceHandler.instance.CurveSprite);
                    g.transform.localScale = Vector3.one;
                    GameObject clone = GameObject.Instantiate(cloneForObjectiveCurveMovement);
                    clone.transform.SetParent(g.transform);
                    clone.transform.localPosition = Vector3.zero;
                    // The holder has unit scale and no parent, so using the template's world scale
                    // as the local scale keeps the copy at its on-board size.
                    clone.transform.localScale = cloneForObjectiveCurveMovement.transform.lossyScale;
                    clone.SetActive(true);
                    var rends = clone.GetComponentsInChildren<SpriteRenderer>();
                    foreach (var r in rends)
                    {
                        // Raises the flying copy 10 sorting orders so it draws above board pieces.
                        r.sortingOrder += 10;
                    }
                    g.SetActive(true);
                    gs.Add(g);
                    CurveLerp.Add(a, g);
                }
                for (int i = 0; i < gs.Count; i++)
                {
                    gs[i].SetActive(false); // current curve lerp object is enabled to avoid (first) freeze while it initializing itselft in OnEnable()
                }
            }

        }
        protected float creationEffectDuration = 0.2f;
        protected float moveToCenterDuration = 0.15f;
        /// <summary>
        /// OnPlayobjectDestroyed returns the flight target. A result within 0.01 of the origin is
        /// treated as no target, and nothing flies. Otherwise a holder for this type is taken from
        /// CurveLerp or built, placed at this object, and shown flying to the target.
        /// </summary>
        public void CreateSpinFallDown()
        {
            var curveSpinTo = LevelObjectives.instance.OnPlayobjectDestroyed(this.objectLogic, true);
            var validPos = Vector3.Distance(curveSpinTo, Vector3.zero) > 0.01f;
            if (validPos)
            {
                MainAndSub sub = new MainAndSub(objectLogic.MainType, objectLogic.SubType);
                GameObject g = CurveLerp.Get(sub);
                if (g == null)
                {
                    g = GameObject.Instantiate(ReferanceHandler.instance.CurveSprite);
                    g.transform.localScale = Vector3.one;
                    GameObject clone = GameObject.Instantiate(cloneForObjectiveCurveMovement);
                    clone.transform.SetParent(g.transform);
                    clone.transform.localPosition = Vector3.zero;
                    clone.transform.localScale = cloneForObjectiveCurveMovement.transform.lossyScale;
                    clone.SetActive(true);
                    var rends = clone.GetComponentsInChildren<SpriteRenderer>(true);
                    foreach (var r in rends)
                    {
                        r.sortingOrder += 10;
                    }
                    CurveLerp.Add(sub, g);
                }

                float the_width = LevelObjectives.instance.GetObjectiveWidth(objectLogic);
                float sprite_width = g.GetComponentInChildren<SpriteRenderer>(true).bounds.size.x;
                g.transform.position = this.transform.position;
                CurveLerp b = g.GetComponent<CurveLerp>();
                // Scales the copy so its width ends up matching the objective icon; for example,
                // an objective width of 0.5 and a sprite width of 1 give an endScale of 0.5.
                b.endScale = the_width / sprite_width;
                b.startScale = 1;
                // Runs when the flight ends and spawns a pooled sparkle at the target, unless
                // another sparkle from this class started less than 0.5 s earlier.
                Action OnCurveFinishAction = () => {
                    if (Time.time - lastObjectiveSparkleEffectTime < 0.5f)
                    {
                        return;
                    }
                    GameObject a = ReferanceHandler.Get(ReferanceHandler.instance.EndGameBoostCreationEffect);
                    a.transform.position = curveSpinTo;
                    a.SetActive(true);
                    lastObjectiveSparkleEffectTime = Time.time;
                };

                b.Show(curveSpinTo, true, OnCurveFinishAction);
            }
        }
    }
}
