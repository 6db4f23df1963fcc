/*
 * Presents one grid piece in Unity. It binds to a BallBaseLogic's events, places itself at the
 * tile's world position, and runs coroutines for explosion, falling, board movement and neighbour
 * shakes. Many animations share a CounterByReferance: each one raises counter.counter while it
 * runs and lowers it when done, so callers can poll IsFinish to know when all effects have ended.
 * Explosion and fall end by destroying the GameObject and calling UIDestroyed on the logic. The
 * board-move pair uses movesBreak and IsMoving, so a newer move cancels an older one and
 * interrupts shakes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BubbleShooter
{
    public class BallBaseUI : MonoBehaviour
    {
        public BallBaseLogic logicBase;
        public SpriteRenderer objectiveBarSprite;
        /// <summary>
        /// Must run before OnCreate, Init or any animation, since they all read logicBase. The fall
        /// handler starts its coroutine on this component, so Unity stops it if this GameObject is
        /// destroyed.
        /// </summary>
        public void SetLogicReferance(BallBaseLogic logic)
        {
            logicBase = logic;
            logicBase.OnHitEvent += OnHit;
            logicBase.OnDestroyedEvent += OnDestroyed;
            logicBase.AfterGridCreatedEvent += AfterGridCreated;
            logicBase.OnFallEvent += (CounterByReferance counter, int y, Action onfinish) => StartCoroutine(OnFall(counter, y, onfinish));
            logicBase.GetUIFunc = () => this;
        }



        /// <summary>
        /// If the object is destroyed in the middle of a shake, this releases the shake's hold on
        /// the shared counter so the counter can still return to zero.
        /// </summary>
        void OnDestroy()
        {
            if (shakeCounter != null)
            {
                shakeCounter.counter--;
            }
        }

        /// <summary>
        /// Captured in OnCreate, so a subclass that sets its scale before calling base.OnCreate (as
        /// BalloonUI does) stores that scale.
        /// </summary>
        [HideInInspector]
        public Vector3 normalScale;
        public virtual void OnCreate()
        {
            normalScale = transform.localScale;
        }

        public virtual void Init()
        {
            Position();
        }

        public virtual void Position()
        {
            if (logicBase.CurrentTile != null)
            {
                transform.position = logicBase.CurrentTile.GetWorldPosition();
            }
        }

        public virtual void OnHit(BallBaseLogic hitter, CounterByReferance counter)
        {

        }
        
        public virtual void AfterGridCreated()
        {

        }

        /// <summary>
        /// With disableEvents true, the object is removed instantly without the explode animation.
        /// </summary>
        public virtual void OnDestroyed(bool disableEvents, CounterByReferance counter)
        {
            if (disableEvents)
            {
                Destroy(gameObject);
                logicBase.UIDestroyed();
            }
            else
            {
                PlayExplodeAnim(counter);
            }
        }

        /// <summary>
        /// Starts at -2 so the first explosion is never blocked; after that, at most one explosion
        /// starts per value of MovesUsed.
        /// </summary>
        protected int hitPhase = -2;
        protected virtual void PlayExplodeAnim(CounterByReferance counter)
        {
            if (hitPhase == GameHandler.instance.MovesUsed)
            {
                return;
            }
            hitPhase = GameHandler.instance.MovesUsed;
            StartCoroutine(ExplodeC(counter));
        }

        public virtual void OnPositionNoMatch()
        {
            StartCoroutine(OnPositionNoMatchC());
        }

        /// <summary>
        /// Over 0.2 s, grows to 1.5× in the first half and shrinks back in the second; at 0.05 s
        /// normalize is 0.25, the lerp factor is 0.5 and the scale is 1.25×.
        /// </summary>
        IEnumerator OnPositionNoMatchC()
        {
            const float ACTIONTIME = 0.2f;

            float normalize = 0;

            float startTime = Time.time;
            Vector3 startScale = transform.localScale;
            Vector3 endScale = startScale * 1.5f;
            while (normalize < 1)
            {
                normalize = (Time.time - startTime) / ACTIONTIME;
                normalize = normalize > 1 ? 1 : normalize;
                if (normalize < 0.5f)
                {
                    transform.localScale = Vector3.Lerp(startScale, endScale, normalize * 2);
                }
                else
                {
                    transform.localScale = Vector3.Lerp(endScale, startScale, (normalize * 2) - 1);
                }
                yield return null;
            }
        }

        /// <summary>
        /// Holds the counter from the start until normalize passes 0.5 (0.15 s) or until the loop
        /// ends early; reduceCounter makes sure it is released exactly once.
        /// </summary>
        IEnumerator ExplodeC(CounterByReferance counter)
        {

            const float ACTIONTIME = 0.3f;

            if (counter != null)
            {
                counter.counter++;
            }

            GameObject effect = ReferanceHandler.Get(ReferanceHandler.instance.BubbleExplode);
            effect.transform.position = transform.position;
            effect.SetActive(true);
            Audio.instance.playSound("Pop", 0.05f);

            // Unparenting stops the piece from following its parent's movement, and making it
            // kinematic keeps physics from moving it during the effect.
            transform.SetParent(null);
            GetComponent<Rigidbody2D>().isKinematic = true;
            SpriteRenderer[] renderers = GetComponentsInChildren<SpriteRenderer>();

            float normalize = 0;

            float startTime = Time.time;
            Vector3 startScale = transform.localScale;
            Vector3 endScale = startScale * 1.3f;

            bool reduceCounter = false;

            // Ends early if a fall has started on this object.
            while (normalize < 1 && !isFalling)
            {
                normalize = (Time.time - startTime) / ACTIONTIME;
                normalize = normalize > 1 ? 1 : normalize;
                transform.localScale = Vector3.Lerp(startScale, endScale, normalize);
                for (int a = 0; a < renderers.Length; a++)
                {
                    // Each frame lerps from the already faded colour, so alpha falls faster than
                    // linearly.
                    renderers[a].color = Color.Lerp(renderers[a].color, new Color(renderers[a].color.r, renderers[a].color.g, renderers[a].color.b, 0), normalize);
                }

                if (normalize > 0.5f && !reduceCounter)
                {
                    reduceCounter = true;
                    if (counter != null)
                    {
                        counter.counter--;
                    }
                }
                yield return null;
            }

            // Covers a loop that ended before the halfway point, for example because isFalling was
            // set.
            if (!reduceCounter && counter != null)
            {
                counter.counter--;
            }

            Destroy(gameObject);
            logicBase.UIDestroyed();
        }

        protected bool isFalling;
        /// <summary>
        /// Waits 0.05 s per row above lowestY (tile Y 7 with lowestY 3 gives 0.2 s), then switches
        /// to physics with the collider off. The random force uses an integer multiplier m from 50
        /// to 99: side is ±m and up is 4m, so m = 60 pushes with (±60, 240).
        /// </summary>
        IEnumerator OnFall(CounterByReferance counter, int lowestY, Action OnFinish)
        {
            if (logicBase.CurrentTile != null)
            {
                int distance = logicBase.CurrentTile.Y - lowestY;
                yield return new WaitForSeconds(0.05f * distance);
            }
            isFalling = true;
            Rigidbody2D body = GetComponent<Rigidbody2D>();
            body.isKinematic = false;
            GetComponent<CircleCollider2D>().enabled = false;

            float side = 2f;
            float up = 2f;
            float multiply = UnityEngine.Random.Range(50, 100);
            side *= multiply * (UnityEngine.Random.Range(0, 2) == 0 ? -1 : 1) * 0.5f;
            up *= multiply * 2;
            body.AddForce(new Vector3(side, up, 0));


            StartCoroutine(OnFinishFall(0.45f, counter, OnFinish));
        }

        /// <summary>
        /// Dereferences counter without a null check, so callers must pass one. OnFinish is the
        /// logic's destroy callback.
        /// </summary>
        IEnumerator OnFinishFall(float delay, CounterByReferance counter, Action OnFinish)
        {
            counter.counter++;
            yield return new WaitForSeconds(delay);
            counter.counter--;
            OnFinish();
        }

        /// <summary>
        /// A generation number: each start captures it, and a later start or any end increments it
        /// so older start loops stop.
        /// </summary>
        int movesBreak = 0;
        public bool IsMoving;
        /// <summary>
        /// Conveyor belts are skipped. Sets IsMoving, which blocks shakes until OnMoveBoardEnd
        /// clears it. Higher balls wait less: with BallRadius 0.5 the step is 0.425, a span of 4.25
        /// gives parts 10, and a ball 0.85 above lowest has selfparts 3, so it waits 0.00015 × 7 s.
        /// </summary>
        public IEnumerator OnMoveBoardStart(float highest, float lowest)
        {

            if (logicBase.MainType == BallBaseLogic.BallObjectType.CONVEYOR_BELT_A
                 || logicBase.MainType == BallBaseLogic.BallObjectType.CONVEYOR_BELT_B
                  || logicBase.MainType == BallBaseLogic.BallObjectType.CONVEYOR_BELT_C)
            {
                yield break;
            }

            IsMoving = true;
            int currentMovesBreak = ++movesBreak;
            int parts = (int)((highest - lowest) / (GameGrid.instance.BallRadius * 0.85f));
            int selfparts = (int)((transform.position.y - lowest) / (GameGrid.instance.BallRadius * 0.85f)) + 1;
            yield return new WaitForSeconds(0.00015f * (parts - selfparts));
            float moveAmount = 0.06f;
            float MoveSpeedMultiply = 6;

            Vector3 startPosition = transform.localPosition;
            Vector3 targetPosition = startPosition + (Vector3.up * (GameGrid.instance.BallRadius * (moveAmount * selfparts)));


            float normalize = 0;

            // The distance is BallRadius × 0.06 × selfparts and the divisor is BallRadius × 0.36,
            // so overTime is selfparts / 6; the loop then spans overTime × 0.05 s (selfparts 3
            // gives 0.025 s).
            float overTime = Vector3.Distance(startPosition, targetPosition) / (GameGrid.instance.BallRadius * moveAmount * MoveSpeedMultiply);
            float startTime = Time.time;
            while (normalize < 1 && movesBreak == currentMovesBreak)
            {
                normalize = (Time.time - startTime) / (overTime * 0.05f);
                normalize = normalize > 1 ? 1 : normalize;

                yield return null;
            }

        }

        /// <summary>
        /// The increment cancels any running start loop. The delay reduces to 0.025 × selfparts
        /// seconds, so selfparts 4 waits 0.1 s.
        /// </summary>
        public IEnumerator OnMoveBoardEnd(float highest, float lowest)
        {
            if (logicBase.MainType == BallBaseLogic.BallObjectType.CONVEYOR_BELT_A
            || logicBase.MainType == BallBaseLogic.BallObjectType.CONVEYOR_BELT_B
            || logicBase.MainType == BallBaseLogic.BallObjectType.CONVEYOR_BELT_C)
            {
                yield break;
            }

            movesBreak++;
            int parts = (int)((highest - lowest) / (GameGrid.instance.BallRadius * 0.85f));
            int selfparts = (int)((transform.position.y - lowest) / (GameGrid.instance.BallRadius * 0.85f));
            yield return new WaitForSeconds(0.0125f * 2 * (parts - (parts - selfparts)));

            float moveAmount = 0.05f;
            float MoveSpeedMultiply = 5;

            Vector3 startPosition = transform.position;
            Vector3 middlePoition = startPosition - new Vector3(0, GameGrid.instance.BallRadius * (moveAmount / 2), 0);


            float normalize = 0;

            float overTime = Vector3.Distance(startPosition, middlePoition) / (GameGrid.instance.BallRadius * moveAmount * MoveSpeedMultiply);
            float startTime = Time.time;

            Vector3 startScale = transform.localScale;
            Vector3 endScale = startScale * 1.025f;

            // Overrides the computed duration, so the sine pass runs normalize from 0 to π over
            // 0.05 s. It dips the ball by BallRadius × 0.025 and enlarges it by 2.5%, then returns
            // it.
            overTime = 1;
            while (normalize < Mathf.PI)
            {
                normalize = (Time.time - startTime) / (overTime * 0.05f);
                normalize = normalize > Mathf.PI ? Mathf.PI : normalize;

                float sinn = Mathf.Sin(normalize);
                transform.localScale = Vector3.Lerp(startScale, endScale, sinn);
                transform.position = Vector3.Lerp(startPosition, middlePoition, sinn);
                // A NORMAL_BUBBLE logic must be paired with a NormalBallUI, or the cast yields
                // null here.
                if (logicBase.MainType == BallBaseLogic.BallObjectType.NORMAL_BUBBLE)
                {
                    (this as NormalBallUI).MainSpriteAddative.gameObject.SetActive(true);
                }
                if (logicBase.MainType == BallBaseLogic.BallObjectType.NORMAL_BUBBLE)
                {
                    (this as NormalBallUI).MainSpriteAddative.color = Color.Lerp(new Color(1, 1, 1, 0), new Color(1, 1, 1, 0.15f), sinn);
                }
                // The final step with normalize at π (sine about 0) restores start scale and
                // position without waiting another frame.
                if (normalize < Mathf.PI)
                {
                    yield return null;
                }
            }

            if (logicBase.MainType == BallBaseLogic.BallObjectType.NORMAL_BUBBLE)
            {
                (this as NormalBallUI).MainSpriteAddative.gameObject.SetActive(false);
            }


            normalize = 0;

            startTime = Time.time;
            overTime = 0.5f;
            // A further 0.025 s wait with no visible change before IsMoving is cleared.
            while (normalize < Mathf.PI)
            {
                normalize = (Time.time - startTime) / (overTime * 0.05f);
                normalize = normalize > Mathf.PI ? Mathf.PI : normalize;

                float sinn = Mathf.Sin(normalize);
                if (normalize < Mathf.PI)
                {
                    yield return null;
                }
            }

            normalize = 0;

            startTime = Time.time;
            normalize = 0;

            startTime = Time.time;
            IsMoving = false;

        }

        /// <summary>
        /// The phase allows one shake per GameHandler LogicHitPhase value. The counter is
        /// remembered so OnDestroy can release it.
        /// </summary>
        int logicShakePhase;
        CounterByReferance shakeCounter;

        /// <summary>
        /// Pushes the ball away from near by 20% of their offset, then brings it back, each leg
        /// taking 0.075 s. A ball at (1,0) shaken from (0,0) goes to (1.2,0). Either leg stops if a
        /// board move starts, and the ball snaps back to its start.
        /// </summary>
        public IEnumerator OnNearShake(Vector3 near, CounterByReferance counter)
        {

            if (GameHandler.instance.LogicHitPhase == logicShakePhase
                || logicBase.MainType == BallBaseLogic.BallObjectType.CONVEYOR_BELT_A
                 || logicBase.MainType == BallBaseLogic.BallObjectType.CONVEYOR_BELT_B
                  || logicBase.MainType == BallBaseLogic.BallObjectType.CONVEYOR_BELT_C)
            {
                yield break;
            }
            if (counter != null)
            {
                counter.counter++;
            }
            shakeCounter = counter;
            logicShakePhase = GameHandler.instance.LogicHitPhase;

            Vector3 startPosition = transform.position;
            Vector3 targetPosition = startPosition + ((startPosition - near) * 0.2f);


            float normalize = 0;

            float overTime = 0.15f;
            float startTime = Time.time;
            while (normalize < 1 && !IsMoving)
            {
                normalize = (Time.time - startTime) / (overTime * 0.5f);
                normalize = normalize > 1 ? 1 : normalize;
                transform.position = Vector3.Lerp(startPosition, targetPosition, normalize);
                yield return null;
            }

            startTime = Time.time;
            normalize = 0;
            while (normalize < 1 && !IsMoving)
            {
                normalize = (Time.time - startTime) / (overTime * 0.5f);
                normalize = normalize > 1 ? 1 : normalize;
                transform.position = Vector3.Lerp(targetPosition, startPosition, normalize);
                yield return null;
            }
            transform.position = startPosition;
            if (counter != null)
            {
                counter.counter--;
            }
            shakeCounter = null;
        }

    }

    /// <summary>
    /// A mutable count shared by reference among coroutines; IsFinish is true once it is zero or
    /// below.
    /// </summary>
    public class CounterByReferance
    {
        public int counter;

        public bool IsFinish()
        {
            return counter <= 0;
        }

    }
}
