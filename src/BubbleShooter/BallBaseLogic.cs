/*
 * Holds the game-side state of one grid piece: its type, colour, lives and tile. Subclasses
 * override a set of virtual queries to change how the piece is hit, matched and dropped. A hit
 * goes through OnHit, which checks GetCanBeHit, spends a life and calls OnDestroy at zero lives.
 * OnDestroy reports the objective and score, shakes balls in neighbouring tiles, raises
 * OnDestroyedEvent and leaves the tile. The UI side subscribes to the events and supplies itself
 * through GetUIFunc, so GetUI returns null until that wiring is done. OnFall either hands a
 * destroy callback to the UI animation or runs it at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BubbleShooter
{
    public class BallBaseLogic
    {
        /// <summary>
        /// Raised after a life is spent, with the hitter and the shared animation counter;
        /// UIDestroyed clears all its subscribers.
        /// </summary>
        public event Action<BallBaseLogic, CounterByReferance> OnHitEvent;
        public event Action<bool, CounterByReferance> OnDestroyedEvent;
        public event Action<CounterByReferance, int, Action> OnFallEvent;
        public event Action AfterGridCreatedEvent;

        public enum BallObjectColor
        {
            NON,
            A,
            B,
            C,
            D,
            E,
            F,
        }
        public BallObjectColor ColorType;

        public enum CanBeHitTypes
        {
            ALL,
            SAME_COLOR,
            BOOST,
            NON,
            NEIGHBOR,
            DIRECT,
            MANDATORY,
            NO_BOOST,
            HAS_MAIN
        }

        public enum ChangeDirectionType
        {
            NON,
            LEFT,
            RIGHT,
            UP,
            DOWN,
            DOWNLEFT,
            DOWNRIGHT,
            UPLEFT,
            UPRIGHT,
            LEFTRIGHT,
            UPDOWN,
            DOWNLEFTUPRIGHT,
            DOWNRIGHTTUPLEFT
        }

        public enum BallObjectType
        {
            NON,
            NORMAL_BUBBLE,
            /// <summary>
            /// Values from here on are explicit and not contiguous, and declaration order does not
            /// follow value order; BubbleRotaterA is 300 and the members after it count up from
            /// there.
            /// </summary>
            FIREBALL = 8,
            BOMB = 9,
            MULTI_COLOR_BOMB = 10,
            ROCKETS = 11,
            WOOD_BUBBLE = 12,
            ICE_BUBBLE = 13,
            CHANGE_COLOR = 14,
            SPIKE = 15,
            BOUNCER = 16,
            CHAIN_LOCK = 17,
            CLOUD = 19,
            TOGGLE_FRONT = 20,
            EARTH = 21,
            DEATH = 22,

            BALLOON = 23,
            FOAM = 25,
            SPIKE_TOGGLE = 26,
            GLASS = 27,
            STICK_BRICKS = 28,
            WIND_FAN = 29,
            WIND_FAN_WIND = 30,
            GHOST_FRONT = 35,
            CHAIN_REACTION = 36,
            SPINNER_BIG_CENTER = 37,
            SPINNER_BIG_EDGE = 38,
            SPINNER_SMALL_A = 60,
            SPINNER_SMALL_B = 61,
            SPINNER_SMALL_C = 62,
            CONVEYOR_BELT_A = 40,
            CONVEYOR_BELT_B = 41,
            CONVEYOR_BELT_C = 42,
            SPACESHIP = 43,
            BAT = 44,
            ICE_MACHINE = 45,
            ICE_FRONT = 46,
            EARTH_BOMB = 47,
            JELLY = 49,
            RESCUE = 50,
            MINI_BOMB = 51,
            BubbleRotaterA = 300,
            BubbleRotaterE,
            ObstacleGrowingSpeederA,
            ObstacleGrowingSpeederE,
            RainbowBallSpeedDescendA,
            RainbowBallSpeedDescendE,
            BubbleSlowerA,
            BubbleSlowerE,
            BubbleChestA,
            BubbleChestC,
            RainbowColorCodeSpreaderA,
            RainbowColorCodeSpreaderD,
            BallColorRemoverA,
            BallColorRemoverD,
            BallColorGravityA,
            BallColorGravityD,
            RainbowBallSpeedRotateA,
            RainbowBallSpeedRotateD,
            RainbowBallSpeedWidenerA,
            RainbowBallSpeedWidenerD,

        }
        public BallObjectType MainType;
        public Tile CurrentTile;


        public virtual CanBeHitTypes GetCanBeHitType()
        {
            return CanBeHitTypes.ALL;
        }

        public virtual bool GetIsMain()
        {
            return true;
        }

        public virtual bool GetIsBlockFallDown()
        {
            return false;
        }
        
        public virtual bool GetIsBoost()
        {
            return false;
        }

        public virtual bool GetIsHitAll()
        {
            return false;
        }

        
        /// <summary>
        /// OnHit decrements this and destroys only when it lands exactly on zero, so a piece
        /// starting at 3 needs three accepted hits; a value of 0 or less never triggers destruction
        /// through OnHit.
        /// </summary>
        public int objectLives = 1;
        public virtual bool GetCanBeHitByNeighbor()
        {
            return false;
        }

        public virtual bool GetCanHitNeighbor()
        {
            return false;
        }

        public virtual int GetHitPriority()
        {
            return 0;
        }

        public virtual float GetHitDistanceDelay()
        {
            // Seconds of delay per unit of tile distance, used by GetUIHitDelay.
            return 0.03f;
        }

        public virtual int GetSpreadPriority()
        {
            return -1;
        }

        public virtual bool GetIsPassThrough()
        {
            return false;
        }

        public virtual ChangeDirectionType GetChangeDirection()
        {
            return ChangeDirectionType.NON;
        }

        public virtual bool GetCanBeUsedForColorMatch()
        {
            return false;
        }

        public virtual bool GetExplodeOnHit()
        {
            return false;
        }

        public virtual bool GetExplodeBubbleOnHit()
        {
            return false;
        }
        

        public virtual bool UsedForEmptyForFall()
        {
            return true;
        }

        /// <summary>
        /// Defaults to true; BalloonLogic reads it to decide whether it is pass-through.
        /// </summary>
        public bool ManipulatedBool = true;
        public virtual bool CanMoveConveyorBelt()
        {
            return true;
        }

        /// <summary>
        /// Assigned by BallBaseUI.SetLogicReferance; until then GetUI returns null and anything
        /// that reads the UI position will fail.
        /// </summary>
        public Func<BallBaseUI> GetUIFunc;
        public void SetTypes(BallObjectType mainType, BallObjectColor subType)
        {
            MainType = mainType;
            ColorType = subType;
        }

        /// <summary>
        /// The old tile is told the ball left before the new tile is told it arrived, and only then
        /// is CurrentTile reassigned; passing null just detaches. Setting the same tile again still
        /// fires exit then enter.
        /// </summary>
        public void SetTile(Tile tile)
        {
            if (CurrentTile != null)
            {
                CurrentTile.OnBallExit(this);
            }
            if (tile != null)
            {
                tile.OnBallEnter(this);
            }
            CurrentTile = tile;
        }

        /// <summary>
        /// NON refuses every hitter. SAME_COLOR accepts a matching colour or a hit-all hitter.
        /// BOOST needs a boost or hit-all hitter. Every other type falls through to true here.
        /// Example: a colour A hitter against a SAME_COLOR piece of colour B is refused unless its
        /// GetIsHitAll returns true.
        /// </summary>
        public virtual bool GetCanBeHit(BallBaseLogic hitter)
        {
            if (GetCanBeHitType() == CanBeHitTypes.NON)
            {
                return false;
            }

            if (GetCanBeHitType() == CanBeHitTypes.SAME_COLOR)
            {
                if (hitter.ColorType != ColorType)
                {
                    if (!hitter.GetIsHitAll())
                    {
                        return false;
                    }
                }
            }

            if (GetCanBeHitType() == CanBeHitTypes.BOOST)
            {
                if (!hitter.GetIsHitAll() && !hitter.GetIsBoost())
                {
                    return false;
                }
            }

            return true;
        }

        public virtual void OnHit(BallBaseLogic hitter, CounterByReferance counter)
        {
            if (!GetCanBeHit(hitter))
            {
                return;
            }
            objectLives--;
            if (OnHitEvent != null)
            {
                OnHitEvent(hitter, counter);
            }

            // Comparing with zero instead of less-or-equal makes destruction fire once, on the hit
            // that takes the last life.
            if (objectLives == 0)
            {
                OnDestroy(false, counter);
            }

        }
        public virtual bool CanBeAlphaByGhost()
        {
            return true;
        }

        public virtual void OnCreate()
        {
            LevelObjectives.instance.OnPlayobjectCreated(this);
        }

        /// <summary>
        /// Guards the objective report so it is sent once: OnFall reports, then its callback
        /// reaches OnDestroy, which would otherwise report the same piece again.
        /// </summary>
        bool notefyDestroySent;
        /// <summary>
        /// With disableEvents true, the objective, score and neighbour shake are skipped, but
        /// OnDestroyedEvent still fires and the piece still leaves its tile. The score path reads
        /// GetUI().transform, so a UI must be attached.
        /// </summary>
        protected virtual void OnDestroy(bool disableEvents, CounterByReferance counter)
        {
            if(!disableEvents)
            { 
            NotefyObjectiveDestroy();
            GameHandler.instance.AddScore(GetScore(), GetUI().transform.position, true);
            if (CurrentTile != null)
            {
                for (int a = 0; a < CurrentTile.Neighbors.Count; a++)
                {
                    for (int b = 0; b < CurrentTile.Neighbors[a].BallsInTile.Count; b++)
                    {
                        CurrentTile.Neighbors[a].BallsInTile[b].OnNearShake(GetUI().transform.position, counter);
                    }
                }
            }

            }

            if (OnDestroyedEvent != null)
            {
                OnDestroyedEvent(disableEvents, counter);
            }

            // Detaching comes last so event handlers still see the tile the piece was in.
            SetTile(null);
        }

        void NotefyObjectiveDestroy()
        {
            if (notefyDestroySent)
            {
                return;
            }
            notefyDestroySent = true;
            LevelObjectives.instance.OnPlayobjectDestroyed(this, false);
        }

        /// <summary>
        /// A normal bubble scores 10; every other type scores 40.
        /// </summary>
        int GetScore()
        {
            int score = 10;
            if(MainType != BallObjectType.NORMAL_BUBBLE)
            {
                score = 40;
            }
            return score;
        }

        public virtual BallBaseUI CreatePlayObjectUI()
        {
            return MonoBehaviour.Instantiate(PrefabReferance.instance.NORMAL_BUBBLE).GetComponent<BallBaseUI>();
        }

        /// <summary>
        /// Euclidean distance in tile coordinates times the per-tile delay: a tile at (3,4) seen
        /// from (0,0) gives 5 × 0.03 = 0.15 s. CurrentTile must be set.
        /// </summary>
        public virtual float GetUIHitDelay(Tile tile, List<Tile> hitableTiles)
        {
            return Vector2.Distance(new Vector2(tile.X, tile.Y), new Vector2(CurrentTile.X, CurrentTile.Y)) * GetHitDistanceDelay();
        }

        /// <summary>
        /// Does nothing when force is false; it passes a null counter, so the UI explosion runs
        /// without holding any counter.
        /// </summary>
        public virtual void ForceDestroy(bool force, bool disableEvents)
        {
            if (force)
            {
                OnDestroy(disableEvents, null);
            }
        }

        public virtual void UIDestroyed()
        {
            OnHitEvent = null;
        }

        /// <summary>
        /// When a UI listens, the tile is cleared at once and destruction waits for the fall
        /// animation to call the callback; otherwise the piece is destroyed immediately. Either way
        /// disableEvents is false, so score and shakes still happen.
        /// </summary>
        public virtual void OnFall(CounterByReferance counter, int lowestY)
        {
            NotefyObjectiveDestroy();
            Action callback = () => ForceDestroy(true, false);
            if (OnFallEvent != null)
            {
                OnFallEvent(counter, lowestY, callback);
                SetTile(null);
            }
            else
            {
                callback();
            }
        }

        public BallBaseUI GetUI()
        {
            return GetUIFunc == null ? null : GetUIFunc();
        }

        public virtual List<Tile> GetHitableTiles()
        {
            return new List<Tile>();
        }

        public virtual void AfterGridCreated()
        {
            
            if (AfterGridCreatedEvent != null)
            {
                AfterGridCreatedEvent();
            }
        }

        /// <summary>
        /// Runs the shake coroutine on the UI component, so GetUI must not be null.
        /// </summary>
        public void OnNearShake(Vector3 near, CounterByReferance counter)
        {
            GetUI().StartCoroutine(GetUI().OnNearShake(near, counter));

        }
    }
}
