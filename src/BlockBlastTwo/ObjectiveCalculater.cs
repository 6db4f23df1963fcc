/*
 * Tracks one level goal: how many pieces of a kind are left to clear and how many have spawned.
 * Init must run first. It copies TotalCount into CurrentCount, decides whether the goal grows as
 * matching pieces spawn, and builds the list of piece types that count toward it. The board
 * reports each spawn through OnPlayobjectCreated and each clear through OnPlayobjectDestroyed;
 * both test the piece with IsMatchObjective and fire OnCountChanged with the new count. CanCreate
 * spaces out spawns against the global counter in LevelObjectives.instance, and OnCountCompleted
 * fires when the remaining count reaches zero.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BlockBlastTwo
{
    [System.Serializable]
    public class ObjectiveCalculater
    {
        public Func<float> GetWidth;
        public PlayObjectBaseLogic.PlayObjectType MainType;
        /// <summary>
        /// Every piece type that counts toward this goal. It stays null until Init runs, so
        /// IsMatchObjective needs Init to have been called.
        /// </summary>
        private List<PlayObjectBaseLogic.PlayObjectType> MultipleMainTypes;
        /// <summary>
        /// Colour a NORMAL_CUBE must have to count; it is ignored for every other type.
        /// </summary>
        public PlayObjectBaseLogic.PlayObjectColor SubType;

        /// <summary>
        /// Goal size from level data. Zero makes the goal open-ended: it then grows by one with
        /// each matching spawn.
        /// </summary>
        public int TotalCount;
        /// <summary>
        /// Pieces still to clear. OnPlayobjectDestroyed never takes it below zero.
        /// </summary>
        public int CurrentCount;
        /// <summary>
        /// Matching pieces spawned during play; restored pieces are not counted.
        /// </summary>
        public int CreatedCount;
        public int UIIndex;

        public Vector3 ObjectivePos;

        /// <summary>
        /// Value of LevelObjectives.instance.CreatedIndex at the last matching spawn. CanCreate
        /// measures the spawn gap from it.
        /// </summary>
        public int LastCreatedCount;

        /// <summary>
        /// True when TotalCount was zero at Init. Each matching spawn then raises both TotalCount
        /// and CurrentCount.
        /// </summary>
        private bool increaseOnNewObject;


        /// <summary>
        /// Receives CurrentCount. It is not raised while GameHandler.instance.OnlyLogic is set.
        /// </summary>
        public event Action<int> OnCountChanged;
        public event Action OnCountCompleted;

        /// <summary>
        /// The order matters. CurrentCount must be set before OnCountChange reports it, and
        /// TotalCount is read before any spawn can change it.
        /// </summary>
        public void Init()
        {
            CurrentCount = TotalCount;
            OnCountChange();

            increaseOnNewObject = TotalCount == 0;

            MultipleMainTypes = GetMainTypes(MainType);
        }

        /// <summary>
        /// Piece types come in colour families. If MainType is any member of a family, the whole
        /// family is returned, so any colour of that piece counts. Membership is tested on the
        /// MainType field; the argument is used only for the one-element fallback list.
        /// </summary>
        private List<PlayObjectBaseLogic.PlayObjectType> GetMainTypes(PlayObjectBaseLogic.PlayObjectType type)
        {
            if (MainType == PlayObjectBaseLogic.PlayObjectType.LEGO_COLOR_A || MainType == PlayObjectBaseLogic.PlayObjectType.LEGO_COLOR_B || MainType == PlayObjectBaseLogic.PlayObjectType.LEGO_COLOR_C || MainType == PlayObjectBaseLogic.PlayObjectType.LEGO_COLOR_D || MainType == PlayObjectBaseLogic.PlayObjectType.LEGO_COLOR_E || MainType == PlayObjectBaseLogic.PlayObjectType.LEGO_COLOR_F)
            {
                return new List<PlayObjectBaseLogic.PlayObjectType> { PlayObjectBaseLogic.PlayObjectType.LEGO_COLOR_A, PlayObjectBaseLogic.PlayObjectType.LEGO_COLOR_B, PlayObjectBaseLogic.PlayObjectType.LEGO_COLOR_C, PlayObjectBaseLogic.PlayObjectType.LEGO_COLOR_D, PlayObjectBaseLogic.PlayObjectType.LEGO_COLOR_E, PlayObjectBaseLogic.PlayObjectType.LEGO_COLOR_F };
            }
            else if (MainType == PlayObjectBaseLogic.PlayObjectType.JAR_COLOR_A || MainType == PlayObjectBaseLogic.PlayObjectType.JAR_COLOR_B || MainType == PlayObjectBaseLogic.PlayObjectType.JAR_COLOR_C || MainType == PlayObjectBaseLogic.PlayObjectType.JAR_COLOR_D || MainType == PlayObjectBaseLogic.PlayObjectType.JAR_COLOR_E || MainType == PlayObjectBaseLogic.PlayObjectType.JAR_COLOR_F)
            {
                return new List<PlayObjectBaseLogic.PlayObjectType> { PlayObjectBaseLogic.PlayObjectType.JAR_COLOR_A, PlayObjectBaseLogic.PlayObjectType.JAR_COLOR_B, PlayObjectBaseLogic.PlayObjectType.JAR_COLOR_C, PlayObjectBaseLogic.PlayObjectType.JAR_COLOR_D, PlayObjectBaseLogic.PlayObjectType.JAR_COLOR_E, PlayObjectBaseLogic.PlayObjectType.JAR_COLOR_F };
            }
            else if (MainType == PlayObjectBaseLogic.PlayObjectType.TOASTER_COLOR_A || MainType == PlayObjectBaseLogic.PlayObjectType.TOASTER_COLOR_B || MainType == PlayObjectBaseLogic.PlayObjectType.TOASTER_COLOR_C || MainType == PlayObjectBaseLogic.PlayObjectType.TOASTER_COLOR_D)
            {
                return new List<PlayObjectBaseLogic.PlayObjectType> { PlayObjectBaseLogic.PlayObjectType.TOASTER_COLOR_A, PlayObjectBaseLogic.PlayObjectType.TOASTER_COLOR_B, PlayObjectBaseLogic.PlayObjectType.TOASTER_COLOR_C, PlayObjectBaseLogic.PlayObjectType.TOASTER_COLOR_D };
            }
            else if (MainType == PlayObjectBaseLogic.PlayObjectType.CRYSTAL_BALL_A || MainType == PlayObjectBaseLogic.PlayObjectType.CRYSTAL_BALL_B || MainType == PlayObjectBaseLogic.PlayObjectType.CRYSTAL_BALL_C || MainType == PlayObjectBaseLogic.PlayObjectType.CRYSTAL_BALL_D || MainType == PlayObjectBaseLogic.PlayObjectType.CRYSTAL_BALL_E)
            {
                return new List<PlayObjectBaseLogic.PlayObjectType> { PlayObjectBaseLogic.PlayObjectType.CRYSTAL_BALL_A, PlayObjectBaseLogic.PlayObjectType.CRYSTAL_BALL_B, PlayObjectBaseLogic.PlayObjectType.CRYSTAL_BALL_C, PlayObjectBaseLogic.PlayObjectType.CRYSTAL_BALL_D, PlayObjectBaseLogic.PlayObjectType.CRYSTAL_BALL_E };
            }
            else if (MainType == PlayObjectBaseLogic.PlayObjectType.BALLOON_A || MainType == PlayObjectBaseLogic.PlayObjectType.BALLOON_B || MainType == PlayObjectBaseLogic.PlayObjectType.BALLOON_C || MainType == PlayObjectBaseLogic.PlayObjectType.BALLOON_D || MainType == PlayObjectBaseLogic.PlayObjectType.BALLOON_E)
            {
                return new List<PlayObjectBaseLogic.PlayObjectType> { PlayObjectBaseLogic.PlayObjectType.BALLOON_A, PlayObjectBaseLogic.PlayObjectType.BALLOON_B, PlayObjectBaseLogic.PlayObjectType.BALLOON_C, PlayObjectBaseLogic.PlayObjectType.BALLOON_D, PlayObjectBaseLogic.PlayObjectType.BALLOON_E };
            }
            else if (MainType == PlayObjectBaseLogic.PlayObjectType.COLOR_BOX_A || MainType == PlayObjectBaseLogic.PlayObjectType.COLOR_BOX_B || MainType == PlayObjectBaseLogic.PlayObjectType.COLOR_BOX_C || MainType == PlayObjectBaseLogic.PlayObjectType.COLOR_BOX_D || MainType == PlayObjectBaseLogic.PlayObjectType.COLOR_BOX_E)
            {
                return new List<PlayObjectBaseLogic.PlayObjectType> { PlayObjectBaseLogic.PlayObjectType.COLOR_BOX_A, PlayObjectBaseLogic.PlayObjectType.COLOR_BOX_B, PlayObjectBaseLogic.PlayObjectType.COLOR_BOX_C, PlayObjectBaseLogic.PlayObjectType.COLOR_BOX_D, PlayObjectBaseLogic.PlayObjectType.COLOR_BOX_E };
            }

            return new List<PlayObjectBaseLogic.PlayObjectType> { type };
        }

        /// <summary>
        /// An open-ended goal starts with CurrentCount 0, so it reads as completed until a matching
        /// spawn raises the count.
        /// </summary>
        public bool IsCompleted()
        {
            return CurrentCount <= 0;
        }

        /// <summary>
        /// Allows a spawn only while fewer than TotalCount have spawned and the global index has
        /// moved more than 4 steps (TOY) or 2 steps (other types) since the last one. Example:
        /// after a spawn at index 10, a normal goal may spawn at 13 and a TOY goal at 15. For an
        /// open-ended goal, CreatedCount and TotalCount rise together, so this stays false.
        /// </summary>
        public bool CanCreate(int globalCreatedCount)
        {
            int diffrance = MainType == PlayObjectBaseLogic.PlayObjectType.TOY ? 4  : 2;
            return CreatedCount < TotalCount && globalCreatedCount - LastCreatedCount > diffrance;
        }

        /// <summary>
        /// A piece matches if its type is in the family list or shares a numeric range with a
        /// family member. A NORMAL_CUBE must also have the colour SubType; a cube of another colour
        /// keeps scanning and ends in false.
        /// </summary>
        public bool IsMatchObjective(PlayObjectBaseLogic.PlayObjectType mainType, PlayObjectBaseLogic.PlayObjectColor subType)
        {
            for (int i = 0; i < MultipleMainTypes.Count; i++)
            {
                if (MultipleMainTypes[i] == mainType || HackPbjectiveMatch(MultipleMainTypes[i], mainType))
                {
                    if (mainType == PlayObjectBaseLogic.PlayObjectType.NORMAL_CUBE)
                    {
                        if (SubType == subType)
                            return true;
                    }
                    else
                        return true;


                }
            }
            return false;
        }

        /// <summary>
        /// Treats two types as equal when both enum values fall in the same one of two fixed
        /// inclusive ranges. Renumbering the enum changes which types are joined here.
        /// </summary>
        private bool HackPbjectiveMatch(PlayObjectBaseLogic.PlayObjectType mainType, PlayObjectBaseLogic.PlayObjectType otherType)
        {
            int a = (int)mainType;
            int b = (int)otherType;
            if (((a >= 1008) && (a <= 1014)) && ((b >= 1008) && (b <= 1014)))
            {
                return true;
            }
            if (((a >= 1034) && (a <= 1038)) && ((b >= 1034) && (b <= 1038)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns ObjectivePos for a matching piece while pieces remain, and Vector3.zero
        /// otherwise. With onlyPosition set, the count is left alone.
        /// </summary>
        public Vector3 OnPlayobjectDestroyed(PlayObjectBaseLogic.PlayObjectType mainType, PlayObjectBaseLogic.PlayObjectColor subType, bool onlyPosition)
        {
            Vector3 ret = Vector3.zero;
            bool match = IsMatchObjective(mainType, subType);

            if (match && CurrentCount > 0)
            {
                if (!onlyPosition) {

                    // Only the step that reaches zero (for example 1 to 0) fires OnCountCompleted.
                    // Because of the CurrentCount > 0 guard, later matches cannot fire it again.
                    CurrentCount--;
                    OnCountChange();

                    if (OnCountCompleted != null && CurrentCount == 0 && !GameHandler.instance.OnlyLogic)
                        OnCountCompleted();
                }

                ret = ObjectivePos;

            }

            return ret;
        }

        public void OnPlayobjectCreated(PlayObjectBaseLogic.PlayObjectType mainType, PlayObjectBaseLogic.PlayObjectColor subType, bool createdFromSaveState)
        {
            bool match = IsMatchObjective(mainType, subType);
            // Pieces restored from a save state are not counted and do not move LastCreatedCount.
            if (match && !createdFromSaveState)
            {
                LastCreatedCount = LevelObjectives.instance.CreatedIndex;
                CreatedCount++;
                if (increaseOnNewObject)
                {
                    TotalCount++;
                    CurrentCount++;
                }

                OnCountChange();
            }
        }



        public void OnCountChange()
        {
            if (OnCountChanged != null && !GameHandler.instance.OnlyLogic)
                OnCountChanged(CurrentCount);
        }
    }
}
