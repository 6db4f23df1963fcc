/*
 * Shows one play object on screen and animates it in response to its logic object's events.
 * OnCreate links the view to the logic and subscribes the hit, wobble, drop, creation and
 * boost-combine handlers. Init uses objectLogic, so it must follow OnCreate; it adds the destroy
 * handler and exposes the view through GetUIFunc. Coroutine animations raise a shared
 * CounterByReferance while they run and lower it when done. When the object is a level objective,
 * destruction also sends a copy along a curve to the objective bar, using pooled CurveLerp objects
 * prepared shortly after Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace BlockBlastTwo
{
    /// <summary>
    /// Base view component; subclasses override the virtual handlers.
    /// </summary>
    public class PlayObjectBaseUI : MonoBehaviour
    {
        [HideInInspector]
        public PlayObjectBaseLogic objectLogic;
        /// <summary>
        /// Depth added to every position set through Position; zero in the base.
        /// </summary>
        protected float offsetZ = 0;
        protected float creationEffectDuration = 0.2f;
        protected float moveToCenterDuration = 0.2f;
        /// <summary>
        /// Template copied into each curve object that flies to the objective bar.
        /// </summary>
        public GameObject cloneForObjectiveCurveMovement;
        public SpriteRenderer objectiveBarSprite;


        /// <summary>
        /// Lambdas wrap the coroutine handlers so the coroutines run on this component. The
        /// handlers stay attached until the logic's UIDestroyed clears them.
        /// </summary>
        public void OnCreate(PlayObjectBaseLogic objectLogic)
        {
            this.objectLogic = objectLogic;
            objectLogic.OnCantClickEvent += (x) => { StartCoroutine(OnCantClick(x)); };
            objectLogic.OnHitEvent += OnHitEvent;
            objectLogic.OnMoveDownFinishEvent += (x, y, z, t) => { StartCoroutine(MoveDownC(x, y, z, t)); };
            objectLogic.OnShowCreationEffectEvent += (x) => { StartCoroutine(OnShowCreationEffectEventC(x)); };
            objectLogic.OnBoostCombineEffectEvent += OnBoostCombineEffect;
        }


        public virtual void Init()
        {
            objectLogic.OnDestroySelfDisableEffectEvent += OnDestroySelfDisableEffect;
            objectLogic.GetUIFunc = () => { return this; };
        }
        void Start()
        {
            StartCoroutine(Invokee());
        }

        /// <summary>
        /// Builds the objective curve pool a tenth of a second after the view starts.
        /// </summary>
        IEnumerator Invokee()
        {
            yield return new WaitForSeconds(0.1f);
            CacheEffects();
        }

        /// <summary>
        /// Destroys the view only when forced, matching the logic's own rule.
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
            this.transform.localPosition = position + new Vector3(0, 0, offsetZ);
        }
        /// <summary>
        /// The logic raises the hit event before its own OnDestroy, so the view is torn down, and
        /// the logic's events cleared, while the logic still holds its tile.
        /// </summary>
        public virtual void OnHitEvent(HitTreeData data , CounterByReferance counter)
        {
            if (objectLogic.objectLives == 0)
            {
                Destruct(false);
            }
        }
        /// <summary>
        /// With disableEvents set, skips the curve to the objective, the explosion particle and the
        /// sound. In every case it detaches from the logic and destroys the GameObject.
        /// </summary>
        public virtual void Destruct(bool disableEvents = false)
        {
            if (!disableEvents)
            {
                CreateSpinFallDown();
                var vinar = ReferanceHandler.Get(ReferanceHandler.instance.ItemExplodePartical);
                vinar.transform.position = this.transform.position;
                vinar.SetActive(true);
                PlayExplosionEffect();
            }
            objectLogic.UIDestroyed();

            GameObject.Destroy(gameObject);
        }

        protected virtual void PlayExplosionEffect()
        {
            Audio.instance.playSound("BlockBlast2-Match" , 0.05f);
        }
        /// <summary>
        /// Raises every child sprite's sorting order by 11 so the object draws above the board,
        /// hands the transform to BoostCombineEffect and attaches a trail at its centre. Clear
        /// starts the trail empty at that point.
        /// </summary>
        public void OnBoostCombineEffect(bool isClicked)
        {
            var t = this.GetComponentsInChildren<SpriteRenderer>();
            foreach (var item in t)
            {
                item.sortingOrder += 11;
            }
            BoostCombineEffect.instance.AddTransform(this.transform, isClicked);

            var obj1 = GameObject.Instantiate(ReferanceHandler.instance.BoostCombinTrailPartical);
            obj1.transform.SetParent(this.transform);
            obj1.transform.localPosition = Vector3.zero;
            obj1.GetComponent<TrailRenderer>().Clear();
            obj1.SetActive(true);
        }
        /// <summary>
        /// Wobbles about the z axis: 0° to 10° in 0.03 s, then 10° to -20° in 0.06 s, then back to
        /// 0° in 0.03 s, 0.12 s in all. Each phase clamps its progress to 1, so it ends exactly on
        /// its target angle.
        /// </summary>
        protected IEnumerator OnCantClick(CounterByReferance counter)
        {
            float startTime = Time.time;
            float normalize = 0;
            float duration = 0.03f;
            float angle = 10;
            while (normalize < 1)
            {
                normalize = (Time.time - startTime) / duration;
                normalize = normalize > 1 ? 1 : normalize;
                transform.localEulerAngles = Vector3.Lerp(Vector3.zero, new Vector3(0, 0, angle), normalize);
                yield return null;
            }
            startTime = Time.time;
            normalize = 0;
            while (normalize < 1)
            {
                normalize = (Time.time - startTime) / (duration * 2);
                normalize = normalize > 1 ? 1 : normalize;
                transform.localEulerAngles = Vector3.Lerp(new Vector3(0, 0, angle), new Vector3(0, 0, -2 * angle), normalize);
                yield return null;
            }
            startTime = Time.time;
            normalize = 0;
            while (normalize < 1)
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

        /// <summary>
        /// Squares progress for an ease-in. The first 30% of eased progress drifts out toward a
        /// point 10% further from center, and the rest pulls in to center. Each frame lerps from
        /// the current position. Progress is not clamped, but Vector3.Lerp clamps its factor, so
        /// the last frame lands exactly on center. With the 0.2 s duration, at 0.1 s progress is
        /// 0.25 and the outward factor is about 0.83.
        /// </summary>
        protected IEnumerator OnMoveToCenterEventC(Vector3 center, CounterByReferance counter)
        {
            objectLogic.disableBreakEffect = true;
            counter.counter++;
            float phaseA = 0.3f;
            var farPos = center + (transform.position - center) * 1.1f;
            float startTime = Time.time;
            float normalize = 0;
            while (normalize < 1)
            {
                normalize = (Time.time - startTime) / moveToCenterDuration;
                normalize = normalize * normalize;
                if (normalize < phaseA)
                {
                    transform.position = Vector3.Lerp(transform.position, farPos, normalize * (1 / phaseA));
                }
                else
                {
                    transform.position = Vector3.Lerp(transform.position, center, (normalize - phaseA) / (1 - phaseA));
                }

                yield return null;
            }
            counter.counter--;
        }

        /// <summary>
        /// Both halves use the full progress as the lerp factor. The scale therefore rises to 1.5
        /// times the start at the midpoint, not double, and ends at the start scale.
        /// </summary>
        IEnumerator OnShowCreationEffectEventC(CounterByReferance counter)
        {
            counter.counter++;
            Audio.instance.playSound("BlockBlast2-BoostCreation", 0.05f);
            GameObject effect = ReferanceHandler.Get(ReferanceHandler.instance.ItemCreationEffect);
            effect.transform.position = transform.position;
            effect.SetActive(true);
            float normalize = 0;
            float startTime = Time.time;
            Vector3 startScale = this.transform.localScale;
            while (normalize < 1)
            {
                normalize = (Time.time - startTime) / creationEffectDuration;
                normalize = normalize > 1 ? 1 : normalize;
                if (normalize < 0.5f)
                    this.transform.localScale = Vector3.Lerp(startScale, startScale * 2, normalize);
                else
                    this.transform.localScale = Vector3.Lerp(startScale * 2, startScale, normalize);
                yield return null;
            }
            counter.counter--;
        }

        /// <summary>
        /// Incremented by each drop. A running drop continues only while its own number is still
        /// the latest, so a newer drop stops an older one.
        /// </summary>
        [HideInInspector]
        public int MoveDownIndexCounter = 0;


        /// <summary>
        /// Uses only the first and last entries of movesTracked, so the list needs at least one
        /// entry. A new object starts maxRaise tiles above the target; otherwise it starts at the
        /// first tracked cell at the target's depth.
        /// </summary>
        IEnumerator MoveDownC(List<Vector2Int> movesTracked, int maxRaise, bool isNew, CounterByReferance counter)
        {
            counter.counter++;
            int currentMoveDownIndexCounter = ++MoveDownIndexCounter;
            bool reduceCounter = false;
            float gravityM = -3.8f;
            float reflectForce = -0.3f;

            //apply raise

            Vector3 targetPosition = GraphicHelper.GetPositionInBoardLocal(movesTracked[movesTracked.Count - 1].x, movesTracked[movesTracked.Count - 1].y);
            Vector3 startPosition = GraphicHelper.GetPositionInBoardLocal(movesTracked[0].x, movesTracked[0].y);
            startPosition.z = targetPosition.z;
            Vector3 velocity = Vector3.zero;
            Vector3 gravity = new Vector3(0, gravityM, 0);
            if (isNew)
            {
                startPosition = targetPosition + new Vector3(0, maxRaise * Board.instance.GetTileSize(), 0);
                transform.localPosition = startPosition;
            }

            transform.localPosition = startPosition;
            // Each frame adds a pull of 3.8 to the velocity, and movement is scaled by 40 and the
            // frame time. Each landing snaps to the target and reverses velocity at 30% strength,
            // and the fourth landing ends the drop. The counter is released at the first landing,
            // so waiters skip the bounces. If no landing happened, it is released at the end, so
            // each drop lowers it exactly once.
            int times = 4;
            while (currentMoveDownIndexCounter == MoveDownIndexCounter)
            {
                velocity += gravity;
                transform.localPosition += velocity * 40 * Time.deltaTime;
                if (this.transform.localPosition.y <= targetPosition.y)
                {
                    this.transform.localPosition = targetPosition;
                    velocity *= reflectForce;
                    times--;
                    Audio.instance.playSound("BlockBlast2-Drop" ,0.2f);
                    if (times <= 0)
                    {
                        break;
                    }
                    if (reduceCounter == false)
                    {
                        reduceCounter = true;
                        counter.counter--;
                    }
                }
                yield return null;
            }
            if (reduceCounter == false)
            {
                counter.counter--;
            }
        }
        /// <summary>
        /// Acts only for objective objects. If CurveLerp.Get already yields an object for this type
        /// and color, that object is hidden and nothing is built. Otherwise it builds 15 curve
        /// objects with copies of the template, lifts their sprites 10 sorting orders, adds them to
        /// the pool and then deactivates them all.
        /// </summary>
        protected void CacheEffects()
        {
            if (LevelObjectives.instance != null && LevelObjectives.instance.IsObjective(objectLogic))
            {
                MainAndSub mainAndSub = new MainAndSub(objectLogic.MainType, objectLogic.SubType);
                var obj = CurveLerp.Get(mainAndSub);
                if (obj != null)
                {
                    obj.SetActive(false);
                    return;
                }

                List<GameObject> curveObjs = new List<GameObject>();
                for (int i = 0; i < 15; i++)
                {
                    obj = GameObject.Instantiate(ReferanceHandler.instance.CurveSprite);
                    obj.transform.localScale = Vector3.one;
                    var childObj = GameObject.Instantiate(this.cloneForObjectiveCurveMovement);
                    childObj.transform.SetParent(obj.transform);
                    childObj.transform.localPosition = Vector3.zero;
                    childObj.transform.localScale = this.cloneForObjectiveCurveMovement.transform.lossyScale;
                    childObj.SetActive(true);
                    var tempSprites = childObj.GetComponentsInChildren<SpriteRenderer>();
                    foreach (var item in tempSprites)
                    {
                        item.sortingOrder += 10;
                    }
                    obj.SetActive(true);
                    curveObjs.Add(obj);
                    CurveLerp.Add(mainAndSub, obj);
                }
                for (int i = 0; i < curveObjs.Count; i++)
                {
                    curveObjs[i].SetActive(false);
                }
            }
        }

        /// <summary>
        /// Shared by all views, so the sparkle at the objective plays at most once per 0.5 s.
        /// </summary>
        static float lastObjectiveSparkleEffectTime = 0;
        /// <summary>
        /// LevelObjectives returns the position the copy should fly to, or a vector within 0.01 of
        /// zero when the object is not an objective, in which case nothing happens. The curve
        /// object comes from the pool or is built as in CacheEffects, then placed at this view. It
        /// scales from 1 to the objective's width; for example, a width of 0.5 against a sprite 1.0
        /// wide gives an end scale of 0.5.
        /// </summary>
        public void  CreateSpinFallDown()
        {

          
            var curveSpinTo = LevelObjectives.instance.OnPlayobjectDestroyed(objectLogic, true);
            bool isObjective = Vector3.Distance(curveSpinTo, Vector3.zero) > 0.01f;
            if (isObjective)
            {

                MainAndSub mainAndSub = new MainAndSub(objectLogic.MainType, objectLogic.SubType);
                var curveObj = CurveLerp.Get(mainAndSub);

                if (curveObj == null)
                {

                    curveObj = GameObject.Instantiate(ReferanceHandler.instance.CurveSprite);
                    curveObj.transform.localScale = Vector3.one;
                    var childObj = GameObject.Instantiate(this.cloneForObjectiveCurveMovement);
                    childObj.transform.SetParent(curveObj.transform);
                    childObj.transform.localPosition = Vector3.zero;
                    childObj.transform.localScale = this.cloneForObjectiveCurveMovement.transform.lossyScale;
                    childObj.SetActive(true);
                    var tempSprites = childObj.GetComponentsInChildren<SpriteRenderer>(true);
                    foreach (var item in tempSprites)
                    {
                        item.sortingOrder += 10;
                    }
                    CurveLerp.Add(mainAndSub, curveObj);
                }
                float endWidth = LevelObjectives.instance.GetObjectiveWidth(objectLogic);
                float startWidth = curveObj.GetComponentInChildren<SpriteRenderer>(true).bounds.size.x;
                curveObj.transform.position = this.transform.position;
                var curveLerp = curveObj.GetComponent<CurveLerp>();
                curveLerp.endScale = endWidth / startWidth;
                curveLerp.startScale = 1;

                System.Action endEffect = () => {
                    if (Time.time - lastObjectiveSparkleEffectTime < 0.5f)
                    {
                        return;
                    }
                    var obj2 = ReferanceHandler.Get(ReferanceHandler.instance.EndGameBoostCreationEffect);
                    obj2.transform.position = curveSpinTo;
                    obj2.SetActive(true);
                    lastObjectiveSparkleEffectTime = Time.time;
                };
                curveLerp.Show(curveSpinTo, true, endEffect);

                // Bubbles fly without the star trail.
                if (objectLogic.MainType != PlayObjectBaseLogic.PlayObjectType.BUBBLE)
                {
                    var obj1 = GameObject.Instantiate(ReferanceHandler.instance.StarsTrailPartical);
                    obj1.transform.SetParent(curveLerp.transform);
                    obj1.transform.localPosition = Vector3.zero;
                    obj1.GetComponent<TrailRenderer>().Clear();
                    obj1.SetActive(true);
                }
            }
        }
    }
}
