/*
 * Controls one board piece: its type and colour, its sprite and draw order, and the animation,
 * effect, sound and score that follow a change or a destruction. ChangeType and ActDestroy each
 * raise a shared CounterByReferance, wait the given delay, then play an Animator state.
 * OnChangeAnimationFinished and OnDestroyAnimationFinished lower that counter again and apply the
 * result, so the counter shows how many pieces are still mid-animation. When
 * GameHandler.instance.MoveDownSpeed is zero, the finish handler is called at once instead of
 * waiting for the animation. A destruction ends with the piece hidden, a type-specific effect
 * spawned and the score sent to GameHandler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BlockBlastTwo {

    public class PlayObject : MonoBehaviour
    {

        public enum PlayObjectType
        {
            Non,
            Normal,
            Horizontal,
            Vertical,
            Bomb,
            ColorDestroy,
            ColorSwitch,
            UnmatchableDestroyFall,
            UnmatchableDestroyStay,
            TileCollectable,
            FallBlock,
            StayBlock,
            Spreading,
            MissionKey,
            LIGHTNING,
            HMissleIn
        };

        public enum PlayObjectColor
        {
            Non,
            Blue,
            Red,
            Yellow,
            Purple,
            Green,
            Pink,
            Bunny,
            Egg,
            Flower
        }

        public Animator Mator;

        public SpriteRenderer MainSpriteA;
        public SpriteRenderer MainImageOnSelect;
        public SpriteRenderer SpecialImageA;

        public PlayObjectType MainType;
        public PlayObjectColor SubType;


        /// <summary>
        /// Updated only by TileChanged with a non-null tile. ActDestroy passes null, so the last
        /// tile is kept.
        /// </summary>
        public Tile CurrentTile;


        /// <summary>
        /// Counter this piece raised for its pending animation. Clearing it after the first
        /// decrement stops a repeated finish call from lowering the counter twice.
        /// </summary>
        private CounterByReferance CounterRef;

        /// <summary>
        /// Effect chosen by ActDestroy for the piece type. It runs once after the piece is hidden
        /// and is then cleared.
        /// </summary>
        private Action OnDestroyAnimFinish;
        /// <summary>
        /// Caller-supplied hook that runs once when a type change finishes, then is cleared.
        /// </summary>
        public Action OnChangeAnimFinish;

        /// <summary>
        /// Reset on every enable, and passed to OnScoreMade when the piece is destroyed.
        /// </summary>
        public bool IsMovedToCenter;
        void OnEnable()
        {
            IsMovedToCenter = false;
        }

        void Start()
        {
            MatchThreeTwo.AnimationListener aaa = GetComponentInChildren<MatchThreeTwo.AnimationListener>();
        }

        public void Init(PlayObjectType type, PlayObjectColor colorType)
        {
            MainType = type;
            SubType = colorType;
            InitMainSprite();
        }

        private void InitMainSprite()
        {
            int sortingOrder = GetSortingOrderByMainType(MainType);
            MainSpriteA.sprite = GetSpriteByMainType(MainType, SubType);
            MainSpriteA.sortingOrder = sortingOrder;
        }

        /// <summary>
        /// Most types get order 1. TileCollectable, FallBlock and StayBlock get 2, so they draw in
        /// front of ordinary pieces.
        /// </summary>
        private int GetSortingOrderByMainType(PlayObjectType mainType)
        {
            int ret = 1;

            switch (mainType)
            {
                case PlayObjectType.TileCollectable:
                    ret++;
                    break;
                case PlayObjectType.FallBlock:
                    ret++;
                    break;
                case PlayObjectType.StayBlock:
                    ret++;
                    break;
                default:
                    break;
            }
            return ret;
        }

        public static Sprite GetSpriteByMainType(PlayObjectType mainType, PlayObjectColor subType) {

            return null;
        }

        public void OnSelect(PlayObjectType creationType)
        {
            
        }

        public void OnUnselect()
        {
            MainImageOnSelect.gameObject.SetActive(false);
            SpecialImageA.gameObject.SetActive(false);
        }


        /// <summary>
        /// A Non argument keeps the current value. For example, ChangeType(Bomb, c, 0.2, Non) keeps
        /// the colour. The new sprite is applied only in OnChangeAnimationFinished, so the old look
        /// stays while the animation plays.
        /// </summary>
        public void ChangeType(PlayObjectType creationType, CounterByReferance counter, float delay, PlayObjectColor changeToColor)
        {
            counter.counter++;
            CounterRef = counter;

            if (creationType != PlayObjectType.Non)
                MainType = creationType;
            if (changeToColor != PlayObjectColor.Non)
                SubType = changeToColor;

            OnUnselect();

            Action aaa = () =>
            {
                // Normal pieces play the colour-switch animation; every other type tilts and
                // grows.
                if (MainType == PlayObjectType.Normal) {
                    Mator.Play("colorSwitchChange");
                }
                else
                {
                    Mator.Play("tiltAndGrow");
                }

                if (GameHandler.instance.MoveDownSpeed == 0)
                {
                    OnChangeAnimationFinished();
                }

                // A sparkle from ReferanceHandler's pool is placed on the piece when the change
                // animation starts.
                GameObject exp = ReferanceHandler.Get(ReferanceHandler.instance.SmallSparklesEffect);
                exp.transform.position = transform.position;
                exp.SetActive(true);
            };

            StartCoroutine(delayCallback(aaa, delay));
        }


        public bool CanBeHitByNeighbor()
        {
            return MainType == PlayObjectType.UnmatchableDestroyFall || MainType == PlayObjectType.UnmatchableDestroyStay || MainType == PlayObjectType.Spreading;
        }

        /// <summary>
        /// MissionKey ignores hits, but ActDestroy called directly still destroys it.
        /// </summary>
        public void ReciveHit(CounterByReferance counter, float delay, List<Tile> affectedTiles, bool ignoreEffect)
        {
            if (MainType == PlayObjectType.MissionKey)
                return;
            ActDestroy(counter, delay, affectedTiles, ignoreEffect);
        }

        public void ActDestroy(CounterByReferance counter, float delay, List<Tile> affectedTiles, bool ignoreEffect)
        {
            // Passing null leaves CurrentTile as it was.
            TileChanged(null);
            CounterRef = counter;
            // Each branch raises the counter right away, so the counter already counts this piece
            // during the delay.
            if (MainType == PlayObjectType.Normal || MainType == PlayObjectType.ColorSwitch)
            {
                counter.counter++;

                Action aaa = () =>
                {
                    Mator.Play("growAndFade");

                    if (GameHandler.instance.MoveDownSpeed == 0)
                    {
                        OnDestroyAnimationFinished();
                    }
                };

                // Runs after the piece is hidden and uses its last position. ignoreEffect skips
                // only the particles, not the score or sound.
                OnDestroyAnimFinish = () =>
                    {
                        if (ignoreEffect)
                            return;
                        GameObject exp = ReferanceHandler.Get(ReferanceHandler.instance.ItemExplodePartical);
                        exp.transform.position = transform.position;
                        exp.SetActive(true);
                    };

                StartCoroutine(delayCallback(aaa, delay));
            }
            else if (MainType == PlayObjectType.UnmatchableDestroyFall || MainType == PlayObjectType.UnmatchableDestroyStay || MainType == PlayObjectType.FallBlock || MainType == PlayObjectType.StayBlock || MainType == PlayObjectType.TileCollectable|| MainType == PlayObjectType.MissionKey || MainType == PlayObjectType.Spreading)
            {
                
                counter.counter++;

                Action aaa = () =>
                {
                    Mator.Play("growAndFade");

                    if (GameHandler.instance.MoveDownSpeed == 0)
                    {
                        OnDestroyAnimationFinished();
                    }
                };

                // The empty effect still replaces any callback left from before.
                OnDestroyAnimFinish = () =>
                    {
                    };

                StartCoroutine(delayCallback(aaa, delay));
            }
            else if (MainType == PlayObjectType.Bomb)
            {
                counter.counter++;

                Action aaa = () =>
                {
                    Mator.Play("growAndFade");

                    if (GameHandler.instance.MoveDownSpeed == 0)
                    {
                        OnDestroyAnimationFinished();
                    }
                };

                OnDestroyAnimFinish = () =>
                    {
                        if (ignoreEffect)
                            return;
                        GameObject exp = ReferanceHandler.Get(ReferanceHandler.instance.expSmall);
                        exp.transform.position = transform.position;
                        exp.SetActive(true);
                        Audio.instance.playSound("BlockBlast-Bomb", 0.05f);
                    };

                StartCoroutine(delayCallback(aaa, delay));
            }
            else if (MainType == PlayObjectType.Vertical || MainType == PlayObjectType.Horizontal)
            {
                counter.counter++;

                Action aaa = () =>
                {
                    Mator.Play("growAndFade");

                    if (GameHandler.instance.MoveDownSpeed == 0)
                    {
                        OnDestroyAnimationFinished();
                    }
                };

                OnDestroyAnimFinish = () =>
                    {
                        if (ignoreEffect)
                            return;
                        // Rockets are created fresh, not taken from the pool, and are given the
                        // same counter this piece raised.
                        GameObject rocket = MainType == PlayObjectType.Vertical ? Instantiate(ReferanceHandler.instance.VerticalRocketEffect) : Instantiate(ReferanceHandler.instance.HorizontalRocketEffect);
                        rocket.transform.position = transform.position;
                        rocket.SetActive(true);
                        rocket.GetComponent<RocketEffect>().Counter = counter;
                        gameObject.SetActive(false);
                        Audio.instance.playSound("BlockBlast-Rocket", 0.05f);
                    };

                StartCoroutine(delayCallback(aaa, delay));
            }
            else if (MainType == PlayObjectType.ColorDestroy)
            {
                counter.counter++;

                // Without ignoreEffect, no animation plays here; the sprite only moves to sorting
                // order 6. The counter raised above drops only when OnDestroyAnimationFinished
                // runs.
                Action bbb = () =>
                {
                    if (ignoreEffect)
                    {
                        Mator.Play("growAndFade");

                        if (GameHandler.instance.MoveDownSpeed == 0)
                        {
                            OnDestroyAnimationFinished();
                        }

                        return;
                    }

                    MainSpriteA.sortingOrder = 6;
                };

                StartCoroutine(delayCallback(bbb, delay));
            }
        }

        private IEnumerator delayCallback(Action cb, float delay)
        {
            yield return new WaitForSeconds(delay);
            cb();
        }

        public void CreateSpinFallDown()
        {
        }

        /// <summary>
        /// The counter is lowered and the piece hidden before the effect runs. The score then uses
        /// the piece's position, and IsMovedToCenter is passed along with it.
        /// </summary>
        public void OnDestroyAnimationFinished()
        {
            if (CounterRef != null)
                CounterRef.counter--;
            CounterRef = null;
            gameObject.SetActive(false);

            if (OnDestroyAnimFinish != null)
                OnDestroyAnimFinish();
            OnDestroyAnimFinish = null;

            GameHandler.instance.OnScoreMade(transform.position, GetScoreAmount(), IsMovedToCenter);

            CreateSpinFallDown();

            Audio.instance.playSound("BlockBlast-Match", 0.05f);
        }

        /// <summary>
        /// Applies the sprite for the type and colour set in ChangeType, then runs the caller's
        /// hook once.
        /// </summary>
        public void OnChangeAnimationFinished()
        {
            if (CounterRef != null)
                CounterRef.counter--;
            CounterRef = null;

            InitMainSprite();
            if (OnChangeAnimFinish != null)
                OnChangeAnimFinish();
            OnChangeAnimFinish = null;
            Audio.instance.playSound("BlockBlast-ChangeType", 0.05f);
        }

        public void OnSelectedOneNotification()
        {
            Mator.Play("cantSelect");
        }

        public bool IsBoost()
        {
            return MainType == PlayObjectType.Bomb
                || MainType == PlayObjectType.Vertical
                || MainType == PlayObjectType.Horizontal
                || MainType == PlayObjectType.ColorSwitch
                || MainType == PlayObjectType.ColorDestroy;
        }

        /// <summary>
        /// The boosts, Normal, MissionKey and UnmatchableDestroyFall can fall. FallBlock, StayBlock
        /// and the other blockers cannot.
        /// </summary>
        public bool CanFallDown()
        {
            return IsBoost() || MainType == PlayObjectType.Normal || MainType == PlayObjectType.MissionKey
                || MainType == PlayObjectType.UnmatchableDestroyFall;
        }

        /// <summary>
        /// Same set of types as CanFallDown, so a new type must be added to both checks.
        /// </summary>
        public bool IsMain()
        {
            return MainType == PlayObjectType.Normal || IsBoost() || MainType == PlayObjectType.MissionKey
                || MainType == PlayObjectType.UnmatchableDestroyFall;
        }

        public void OnFinishFallDown()
        {
            Mator.Play("fallEnded");
            Audio.instance.playSound("BlockBlast-Drop", 0.05f);
        }

        public void TileChanged(Tile tile)
        {
            if(tile != null)
            {
                CurrentTile = tile;
            }
        }

        /// <summary>
        /// Boosts score 50 and Normal pieces 10. Every other type, including blockers and
        /// MissionKey, scores 100.
        /// </summary>
        public int GetScoreAmount()
        {
            if(IsBoost())
                return 50;

            if (MainType == PlayObjectType.Normal)
                return 10;

            return 100;
        }
    }
}
