/*
 * Tracks one level objective's remaining count for a piece type, and for normal bubbles also its
 * colour. Init copies TotalCount into CurrentCount. Each matching creation raises CreatedCount
 * and, when TotalCount started at zero, grows both totals. Each matching destruction lowers
 * CurrentCount and fires OnCountCompleted at zero, and OnCountChanged reports every change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BubbleShooter
{
    [Serializable]
    public class ObjectiveCalculater
    {
        public event Action<int> OnCountChanged;
        public event Action OnCountCompleted;

        public Func<float> GetWidth;

        public BallBaseLogic.BallObjectType MainType;
        List<BallBaseLogic.BallObjectType> MultipleMainTypes;
        public BallBaseLogic.BallObjectColor SubType;
        public int TotalCount;
        public int CurrentCount;
        public int CreatedCount;
        public int UIIndex;
        public Vector3 ObjectivePos;
        public int LastCreatedCount;

        bool increaseOnNewObject;

        /// <summary>
        /// Must run before any match check, because MultipleMainTypes stays null until here. The
        /// count is reported before increaseOnNewObject is set.
        /// </summary>
        public void Init()
        {
            CurrentCount = TotalCount;
            OnCountChange();
            increaseOnNewObject = TotalCount == 0;
            MultipleMainTypes = GetMainTypes(MainType);
        }
        List<BallBaseLogic.BallObjectType> GetMainTypes(BallBaseLogic.BallObjectType type)
        {
            return new List<BallBaseLogic.BallObjectType>() { type };
        }


        public bool IsCompleted()
        {
            return CurrentCount <= 0;
        }

        /// <summary>
        /// For NORMAL_BUBBLE the colour must also match: with a NORMAL_BUBBLE/A objective, a
        /// destroyed B bubble does not count. Other types match any colour.
        /// </summary>
        public bool IsMatchObjective(BallBaseLogic.BallObjectType mainType, BallBaseLogic.BallObjectColor subType)
        {
            for(int a = 0; a < MultipleMainTypes.Count;a++)
            {
                if (MultipleMainTypes[a] == mainType)
                {
                    if (mainType == BallBaseLogic.BallObjectType.NORMAL_BUBBLE)
                    {
                        if (subType == SubType)
                        {
                            return true;
                        }
                    }
                    else { return true; }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns ObjectivePos for a matching piece while the objective is still open, and
        /// Vector3.zero otherwise. onlyPosition asks for the position without counting; the
        /// CurrentCount &gt; 0 check keeps the count from going negative.
        /// </summary>
        public Vector3 OnPlayobjectDestroyed(BallBaseLogic.BallObjectType mainType, BallBaseLogic.BallObjectColor subType, bool onlyPosition)
        {
            Vector3 objPosition = Vector3.zero;
            bool matchObjective = IsMatchObjective(mainType, subType);
            
            if (matchObjective && CurrentCount > 0)
            {
                if (!onlyPosition)
                {
                    CurrentCount--;
                    OnCountChange();
                    if (OnCountCompleted != null)
                    {
                        if (CurrentCount == 0)
                        {
                            OnCountCompleted();
                        }
                    }

                }
                objPosition = ObjectivePos;
            }

            return objPosition;
        }

        public void OnPlayobjectCreated(BallBaseLogic.BallObjectType mainType, BallBaseLogic.BallObjectColor subType)
        {
            bool matchObjective = IsMatchObjective(mainType, subType);
            if (matchObjective)
            {
                LastCreatedCount = LevelObjectives.instance.CreatedIndex;
                CreatedCount++;
                // With TotalCount 0 at Init, three matching creations leave TotalCount and
                // CurrentCount at 3.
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
            if (OnCountChanged != null)
            {
                OnCountChanged(CurrentCount);
            }
        }
    }

}
