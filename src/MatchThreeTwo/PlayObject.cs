/*
 * Drives one board piece. It stores the piece kind and colour, picks its sprite and draw order,
 * and runs what happens when the piece is turned into another kind or destroyed. ChangeType and
 * ActDestroy raise a shared CounterByReferance, wait the given delay in a coroutine and start an
 * animation. Later, OnChangeAnimationFinished or OnDestroyAnimationFinished lowers the same
 * counter, so each started action stays counted until its finish handler runs. A destroy finish
 * also fires a follow-up chosen by kind (particles, sound or rocket), reports the score to
 * GameHandler and hides the piece.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


namespace MatchThreeTwo
{

    public class PlayObject : MonoBehaviour
    {

        public Animator Mator;
        public SpriteRenderer MainSpriteA;
        public SpriteRenderer MainImageOnSelect, SpecialImageA;

        public PlayObjectType MainType;
        public PlayObjectColor SubType;

        public Tile CurrentTile;

        /// <summary>
        /// Counter of the action in progress, set by ChangeType and ActDestroy. The finish handlers
        /// lower it once and then drop it, so a second finish call does not lower it again.
        /// </summary>
        CounterByReferance CounterRef;
        /// <summary>
        /// One-shot follow-up chosen by kind in ActDestroy. OnDestroyAnimationFinished runs it
        /// after the piece is hidden and then clears it.
        /// </summary>
        Action OnDestroyAnimFinish;
        /// <summary>
        /// Hook a caller may set before a type change. OnChangeAnimationFinished runs it once and
        /// then clears it.
        /// </summary>
        public Action OnChangeAnimFinish;

        /// <summary>
        /// Passed to GameHandler.OnScoreMade along with the score. It is reset on every enable, so
        /// a reused object starts with false.
        /// </summary>
        public bool IsMovedToCenter;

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
            MissleSticky,
            MissleHorizontal,
            NONE = Non
        }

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

        void OnEnable()
        {
            IsMovedToCenter = false;
        }

        void Start()
        {
            var anim = this.GetComponentInChildren<AnimationListener>();
        }

        public void Init(PlayObjectType type, PlayObjectColor colorType)
        {
            MainType = type;
            SubType = colorType;
            InitMainSprite();
        }


        void InitMainSprite()
        {
            var sortingOrder = GetSortingOrderByMainType(MainType);
            MainSpriteA.sprite = GetSpriteByMainType(MainType, SubType);
            MainSpriteA.sortingOrder = sortingOrder;
        }

        /// <summary>
        /// Draw order is 1 for most kinds and 2 for TileCollectable, FallBlock and StayBlock, so
        /// those draw above pieces at order 1.
        /// </summary>
        int GetSortingOrderByMainType(PlayObjectType mainType)
        {
            int sortingOrder = 1;
            switch (mainType)
            {
                case PlayObjectType.TileCollectable:
                    sortingOrder += 1;
                    break;
                case PlayObjectType.FallBlock:
                    sortingOrder += 1;
                    break;
                case PlayObjectType.StayBlock:
                    sortingOrder += 1;
                    break;
                default:
                    break;
            }
            return sortingOrder;
        }

        public static Sprite GetSpriteByMainType(PlayObjectType mainType, PlayObjectColor subType)
        {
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
        /// Turns the piece into another kind, another colour or both; passing Non for either
        /// argument keeps its current value. The counter is raised at once, but the animation only
        /// starts after delay seconds.
        /// </summary>
        public void ChangeType(PlayObjectType creationType, CounterByReferance counter, float delay, PlayObjectColor changeToColor)
        {
            counter.counter++;
            CounterRef = counter;

            if (creationType != PlayObjectType.Non)
            {
                MainType = creationType;
            }
            if (changeToColor != PlayObjectColor.Non)
            {
                SubType = changeToColor;
            }

            OnUnselect();

            Action cb = () =>
            {
                if (MainType == PlayObjectType.Normal)
                {
                    Mator.Play("colorSwitchChange");
                }
                else
                {
                    Mator.Play("tiltAndGrow");
                }

                // When MoveDownSpeed is zero the finish handler runs straight away. Otherwise no
                // method in this class calls OnChangeAnimationFinished, so until it is called from
                // outside, the counter stays raised and the sprite keeps the old kind.
                if (GameHandler.instance.MoveDownSpeed == 0)
                {
                    OnChangeAnimationFinished();

                }

                var smallparticles = ReferanceHandler.Get(ReferanceHandler.instance.SmallSparklesEffect);
                smallparticles.transform.position = transform.position;
                smallparticles.SetActive(true);
            };

            StartCoroutine(delayCallback(cb, delay));
        }

        public bool CanBeHitByNeighbor()
        {
            return
             MainType == PlayObjectType.UnmatchableDestroyFall ||
             MainType == PlayObjectType.UnmatchableDestroyStay ||
             MainType == PlayObjectType.Spreading;

        }

        /// <summary>
        /// MissionKey pieces ignore hits, but a direct call to ActDestroy still removes them
        /// through the blocker branch.
        /// </summary>
        public void ReciveHit(CounterByReferance counter, float delay, List<Tile> affectedTiles, bool ignoreEffect)
        {
            if (MainType == PlayObjectType.MissionKey)
                return;

            ActDestroy(counter, delay, affectedTiles, ignoreEffect);

        }


        /// <summary>
        /// Every branch raises the counter once and, after delay, plays growAndFade and finishes.
        /// The branches differ only in the follow-up stored in OnDestroyAnimFinish. ignoreEffect
        /// suppresses the particles, sound and rocket.
        /// </summary>
        public void ActDestroy(CounterByReferance counter, float delay, List<Tile> affectedTiles, bool ignoreEffect)
        {
            TileChanged(null);
            CounterRef = counter;

            if (MainType == PlayObjectType.Normal || MainType == PlayObjectType.ColorSwitch)
            {
                counter.counter++;


                Action cb = () =>
                {
                    Mator.Play("growAndFade");

                    if (GameHandler.instance.MoveDownSpeed == 0)
                    {
                        OnDestroyAnimationFinished();
                    }


                };

                // Runs after the piece is hidden and uses its last position to place a pooled
                // explosion particle.
                OnDestroyAnimFinish = () =>
                {
                    if (ignoreEffect)
                        return;

                    var anim = ReferanceHandler.Get(ReferanceHandler.instance.ItemExplodePartical);
                    anim.transform.position = transform.position;
                    anim.SetActive(true);
                };

                StartCoroutine(delayCallback(cb, delay));
            }
            else if (MainType == PlayObjectType.UnmatchableDestroyFall ||
                    MainType == PlayObjectType.UnmatchableDestroyStay ||
                    MainType == PlayObjectType.FallBlock ||
                    MainType == PlayObjectType.StayBlock ||
                    MainType == PlayObjectType.TileCollectable ||
                    MainType == PlayObjectType.MissionKey ||
                    MainType == PlayObjectType.Spreading)
            {

                counter.counter++;

                Action cb = () =>
                {
                    Mator.Play("growAndFade");

                    if (GameHandler.instance.MoveDownSpeed == 0)
                    {
                        OnDestroyAnimationFinished();
                    }


                };

                // Blockers, collectables, keys and Spreading have no follow-up beyond the score
                // and the match sound.
                OnDestroyAnimFinish = () =>
                {
               
                    return;
                };

                StartCoroutine(delayCallback(cb, delay));

            }
            else if (MainType == PlayObjectType.Bomb)
            {
                counter.counter++;

                Action cb = () =>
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
                    var anim = ReferanceHandler.Get(ReferanceHandler.instance.BombExplodeParticle);
                    anim.transform.position = transform.position;
                    anim.SetActive(true);
                    Audio.instance.playSound("BlockBlast-Bomb", .05f);
                };

                StartCoroutine(delayCallback(cb, delay));
            }
            else if (MainType == PlayObjectType.Vertical || MainType == PlayObjectType.Horizontal)
            {

                counter.counter++;

                Action cb = () =>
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
                    // The rocket is made fresh with Instantiate rather than taken from the pool.
                    // It is given the counter so it can lower it once itself while the missiles
                    // fly.
                    GameObject anim = MainType == PlayObjectType.Vertical ? Instantiate(ReferanceHandler.instance.RocketEffect) :
                                                                            Instantiate(ReferanceHandler.instance.RocketEffect);

                    anim.transform.position = transform.position;
                    anim.SetActive(true);
                    anim.GetComponent<RocketEffect>().Counter = counter;


                    this.gameObject.SetActive(false);
                    Audio.instance.playSound("BlockBlast-Rocket", .05f);
                };

                StartCoroutine(delayCallback(cb, delay));
            }
            else if (MainType == PlayObjectType.ColorDestroy)
            {

                counter.counter++;

                Action cb = () =>
                {
                    if (CounterRef != null)
                    {
                        CounterRef.counter--;
                    }
                    gameObject.SetActive(false);

                };

                // With ignoreEffect the piece fades and finishes like the other kinds. Otherwise
                // it only lifts its sprite to sorting order 6, above the 1 or 2 used for other
                // pieces, and stays visible.
                Action endCb = () =>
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

                StartCoroutine(delayCallback(endCb, delay));
            }
        }

        /// <summary>
        /// Unity stops coroutines when their object is deactivated. The piece must therefore stay
        /// active until the delay ends, or the callback never runs, and neither does the counter
        /// decrement behind it.
        /// </summary>
        IEnumerator delayCallback(Action cb, float delay)
        {
            yield return new WaitForSeconds(delay);
            cb();
        }

        public void CreateSpinFallDown()
        {

        }

        /// <summary>
        /// The order matters. The counter is lowered and released first, then the piece is hidden,
        /// then the one-shot follow-up runs and is cleared so a repeat call cannot replay it. The
        /// score and match sound follow on every call.
        /// </summary>
        public void OnDestroyAnimationFinished()
        {
            if (CounterRef != null)
            {
                CounterRef.counter--;
            }
            CounterRef = null;
            this.gameObject.SetActive(false);

            if (OnDestroyAnimFinish != null)
            {
                OnDestroyAnimFinish();
            }
            OnDestroyAnimFinish = null;
            GameHandler.instance.OnScoreMade(transform.position, GetScoreAmount(), IsMovedToCenter);

            CreateSpinFallDown();
            Audio.instance.playSound("BlockBlast-Match", .05f);
            if (MainType == PlayObjectType.MissionKey)
            {
            }

        }

        /// <summary>
        /// Lowers and releases the counter, then redraws the sprite from the kind and colour that
        /// ChangeType stored, before running the caller's one-shot hook.
        /// </summary>
        public void OnChangeAnimationFinished()
        {

            if (CounterRef != null)
            {
                CounterRef.counter--;
            }
            CounterRef = null;

            InitMainSprite();

            if (OnChangeAnimFinish != null)
            {
                OnChangeAnimFinish();
            }
            OnChangeAnimFinish = null;
            Audio.instance.playSound("BlockBlast-ChangeType", .05f);
        }

        public void OnSelectedOneNotification()
        {
            Mator.Play("cantSelect");

        }

        public bool IsBoost()
        {
            return (MainType == PlayObjectType.Bomb ||
                           MainType == PlayObjectType.Vertical ||
                           MainType == PlayObjectType.Horizontal ||
                           MainType == PlayObjectType.ColorSwitch ||
                           MainType == PlayObjectType.ColorDestroy);

        }

        /// <summary>
        /// Pieces that fall are boosts, Normal, MissionKey and UnmatchableDestroyFall. FallBlock,
        /// StayBlock, TileCollectable and Spreading return false.
        /// </summary>
        public bool CanFallDown()
        {

            return IsBoost() || MainType == PlayObjectType.Normal || MainType == PlayObjectType.MissionKey
            || MainType == PlayObjectType.UnmatchableDestroyFall;
        }

        /// <summary>
        /// Returns exactly the same set of kinds as CanFallDown, only checked in a different order.
        /// </summary>
        public bool IsMain()
        {

            return (MainType == PlayObjectType.Normal || IsBoost()
            || MainType == PlayObjectType.MissionKey || MainType == PlayObjectType.UnmatchableDestroyFall);

        }

        public void OnFinishFallDown()
        {
            Mator.Play("fallEnded");

            Audio.instance.playSound("BlockBlast-Drop", .05f);
        }

        /// <summary>
        /// Only a non-null tile is stored, so passing null, as ActDestroy does, keeps the old tile
        /// rather than clearing it.
        /// </summary>
        public void TileChanged(Tile tile)
        {
            if (CurrentTile != null)
            {

            }
            if (tile != null)
            {
                CurrentTile = tile;
            }
        }

        /// <summary>
        /// The boost check comes first, so ColorSwitch scores 50 as a boost and Normal scores 10.
        /// Every other kind, such as StayBlock or MissionKey, scores 100.
        /// </summary>
        public int GetScoreAmount()
        {
            if (IsBoost())
                return 50;

            if (MainType == PlayObjectType.Normal)
                return 10;

            return 100;
        }



    }

}
