/*
 * Tracks progress toward one level objective: how many matching objects remain to be destroyed and
 * how many have been spawned. Init must run first, since it copies TotalCount into CurrentCount
 * and builds the list of accepted types that IsMatchObjective walks. Spawn and destroy notices
 * pass through IsMatchObjective. A destroy lowers CurrentCount and returns ObjectivePos; a spawn
 * raises CreatedCount, and for objectives that started at zero it also raises the totals.
 * OnCountChanged and OnCountCompleted are both silenced when GameHandler.instance.OnlyLogic is
 * set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MatchThreeTwo
{
	[Serializable]
	public class ObjectiveCalculater
	{
	    public Func<float> GetWidth;
		public PlayObjectBaseLogic.PlayObjectType MainType;
        /// <summary>
        /// Holds every type that satisfies this objective; Init fills it, and it is null until
        /// then.
        /// </summary>
        private List<PlayObjectBaseLogic.PlayObjectType> MultipleMainTypes;
        
	    public PlayObjectBaseLogic.PlayObjectColor SubType;
	    public int TotalCount;
	    /// <summary>
	    /// Remaining count; IsCompleted treats zero or below as done.
	    /// </summary>
	    public int CurrentCount;
	    public int CreatedCount;
	    public int UIIndex;
	    public Vector3 ObjectivePos;

	    /// <summary>
	    /// LevelObjectives.instance.CreatedIndex at this objective's last matching spawn, used by
	    /// CanCreate to space out spawns.
	    /// </summary>
	    public int LastCreatedCount;

	    /// <summary>
	    /// Set when TotalCount is zero at Init. Each matching spawn then adds to both TotalCount
	    /// and CurrentCount, so the target grows with the board.
	    /// </summary>
	    private bool increaseOnNewObject = false;

	    public event Action<int> OnCountChanged;
	    public event Action OnCountCompleted;

	    public void Init()
	    {
	        CurrentCount = TotalCount;
	        // Pushes the starting count to listeners.
	        OnCountChange();
	        increaseOnNewObject = TotalCount == 0;
            MultipleMainTypes = GetMainTypes(MainType);
        }
	    /// <summary>
	    /// Maps a colour variant to its whole family so that any colour counts, e.g. JAR_COLOR_C
	    /// gives all six JAR_COLOR types; any other type gives a one-item list. The checks read the
	    /// MainType field, and type is used only for that fallback.
	    /// </summary>
	    private List<PlayObjectBaseLogic.PlayObjectType> GetMainTypes(PlayObjectBaseLogic.PlayObjectType type)
		{
      
			if (MainType == PlayObjectBaseLogic.PlayObjectType.LEGO_COLOR_A ||
			    MainType == PlayObjectBaseLogic.PlayObjectType.LEGO_COLOR_B ||
			    MainType == PlayObjectBaseLogic.PlayObjectType.LEGO_COLOR_C ||
			    MainType == PlayObjectBaseLogic.PlayObjectType.LEGO_COLOR_D ||
			    MainType == PlayObjectBaseLogic.PlayObjectType.LEGO_COLOR_E ||
			    MainType == PlayObjectBaseLogic.PlayObjectType.LEGO_COLOR_F)
			{
				
				return new List<PlayObjectBaseLogic.PlayObjectType>(){
					PlayObjectBaseLogic.PlayObjectType.LEGO_COLOR_A,
					PlayObjectBaseLogic.PlayObjectType.LEGO_COLOR_B,
					PlayObjectBaseLogic.PlayObjectType.LEGO_COLOR_C,
					PlayObjectBaseLogic.PlayObjectType.LEGO_COLOR_D,
					PlayObjectBaseLogic.PlayObjectType.LEGO_COLOR_E,
					PlayObjectBaseLogic.PlayObjectType.LEGO_COLOR_F,
				};
			}

			if (MainType == PlayObjectBaseLogic.PlayObjectType.JAR_COLOR_A ||
			    MainType == PlayObjectBaseLogic.PlayObjectType.JAR_COLOR_B ||
			    MainType == PlayObjectBaseLogic.PlayObjectType.JAR_COLOR_C ||
			    MainType == PlayObjectBaseLogic.PlayObjectType.JAR_COLOR_D ||
			    MainType == PlayObjectBaseLogic.PlayObjectType.JAR_COLOR_E ||
			    MainType == PlayObjectBaseLogic.PlayObjectType.JAR_COLOR_F)
			{
				return new List<PlayObjectBaseLogic.PlayObjectType>(){
					PlayObjectBaseLogic.PlayObjectType.JAR_COLOR_A,
					PlayObjectBaseLogic.PlayObjectType.JAR_COLOR_B,
					PlayObjectBaseLogic.PlayObjectType.JAR_COLOR_C,
					PlayObjectBaseLogic.PlayObjectType.JAR_COLOR_D,
					PlayObjectBaseLogic.PlayObjectType.JAR_COLOR_E,
					PlayObjectBaseLogic.PlayObjectType.JAR_COLOR_F,
				};
			}

			if (MainType == PlayObjectBaseLogic.PlayObjectType.TOASTER_COLOR_A||
			    MainType == PlayObjectBaseLogic.PlayObjectType.TOASTER_COLOR_B||
			    MainType == PlayObjectBaseLogic.PlayObjectType.TOASTER_COLOR_C||
			    MainType == PlayObjectBaseLogic.PlayObjectType.TOASTER_COLOR_D )
			{
				return new List<PlayObjectBaseLogic.PlayObjectType>(){
					PlayObjectBaseLogic.PlayObjectType.TOASTER_COLOR_A,
					PlayObjectBaseLogic.PlayObjectType.TOASTER_COLOR_B,
					PlayObjectBaseLogic.PlayObjectType.TOASTER_COLOR_C,
					PlayObjectBaseLogic.PlayObjectType.TOASTER_COLOR_D
				};
			}

			if (MainType == PlayObjectBaseLogic.PlayObjectType.CRYSTAL_BALL_A ||
			    MainType == PlayObjectBaseLogic.PlayObjectType.CRYSTAL_BALL_B ||
			    MainType == PlayObjectBaseLogic.PlayObjectType.CRYSTAL_BALL_C ||
			    MainType == PlayObjectBaseLogic.PlayObjectType.CRYSTAL_BALL_D ||
			    MainType == PlayObjectBaseLogic.PlayObjectType.CRYSTAL_BALL_E)
			{
				return new List<PlayObjectBaseLogic.PlayObjectType>(){
					PlayObjectBaseLogic.PlayObjectType.CRYSTAL_BALL_A ,
					PlayObjectBaseLogic.PlayObjectType.CRYSTAL_BALL_B ,
					PlayObjectBaseLogic.PlayObjectType.CRYSTAL_BALL_C ,
					PlayObjectBaseLogic.PlayObjectType.CRYSTAL_BALL_D ,
					PlayObjectBaseLogic.PlayObjectType.CRYSTAL_BALL_E,
				};
			}
			if (MainType == PlayObjectBaseLogic.PlayObjectType.BALLOON_A ||
			    MainType == PlayObjectBaseLogic.PlayObjectType.BALLOON_B ||
			    MainType == PlayObjectBaseLogic.PlayObjectType.BALLOON_C ||
			    MainType == PlayObjectBaseLogic.PlayObjectType.BALLOON_D ||
			    MainType == PlayObjectBaseLogic.PlayObjectType.BALLOON_E)
			{
				return new List<PlayObjectBaseLogic.PlayObjectType>(){
					PlayObjectBaseLogic.PlayObjectType.BALLOON_A ,
					PlayObjectBaseLogic.PlayObjectType.BALLOON_B ,
					PlayObjectBaseLogic.PlayObjectType.BALLOON_C ,
					PlayObjectBaseLogic.PlayObjectType.BALLOON_D ,
					PlayObjectBaseLogic.PlayObjectType.BALLOON_E,
				};
			}
			if (MainType == PlayObjectBaseLogic.PlayObjectType.COLOR_BOX_A ||
			    MainType == PlayObjectBaseLogic.PlayObjectType.COLOR_BOX_B ||
			    MainType == PlayObjectBaseLogic.PlayObjectType.COLOR_BOX_C ||
			    MainType == PlayObjectBaseLogic.PlayObjectType.COLOR_BOX_D ||
			    MainType == PlayObjectBaseLogic.PlayObjectType.COLOR_BOX_E)
			{
				return new List<PlayObjectBaseLogic.PlayObjectType>(){
					PlayObjectBaseLogic.PlayObjectType.COLOR_BOX_A ,
					PlayObjectBaseLogic.PlayObjectType.COLOR_BOX_B ,
					PlayObjectBaseLogic.PlayObjectType.COLOR_BOX_C ,
					PlayObjectBaseLogic.PlayObjectType.COLOR_BOX_D ,
					PlayObjectBaseLogic.PlayObjectType.COLOR_BOX_E,
				};
			}

			return new List<PlayObjectBaseLogic.PlayObjectType>() {type};
		}
	    public bool IsCompleted()
	    {
	        return CurrentCount <= 0;
	    }

	    /// <summary>
	    /// Allows a spawn only while fewer than TotalCount have been created and the gap of global
	    /// creations since the last one exceeds 4 for TOY or 2 otherwise. For example,
	    /// LastCreatedCount 10 with globalCreatedCount 13 is a gap of 3, enough for other types but
	    /// not for TOY.
	    /// </summary>
	    public bool CanCreate(int globalCreatedCount)
	    {
	        int addmi = MainType == PlayObjectBaseLogic.PlayObjectType.TOY ? 4 : 2;
	        return CreatedCount < TotalCount && (globalCreatedCount - LastCreatedCount) > addmi;
	    }

	    public bool IsMatchObjective(PlayObjectBaseLogic.PlayObjectType mainType,
	                                 PlayObjectBaseLogic.PlayObjectColor subType)
	    {
			// A type matches if it is equal, in the family from GetMainTypes, or accepted by
			// HackPbjectiveMatch; a NORMAL_CUBE must also have a colour equal to SubType.
			for (int i = 0; i < MultipleMainTypes.Count; i++)
			{
				if (MultipleMainTypes[i] == mainType || HackPbjectiveMatch(MultipleMainTypes[i], mainType))
				{
					if (mainType == PlayObjectBaseLogic.PlayObjectType.NORMAL_CUBE)
					{
						if (this.SubType == subType)
						{
							return true;
						}
					}
					else
					{
						return true;
					}
				}
			}
			return false;
	    }

	    /// <summary>
	    /// Treats two types as equal when both integer values fall in 1008..1014 inclusive, or both
	    /// fall in 1034..1038.
	    /// </summary>
	    private bool HackPbjectiveMatch(PlayObjectBaseLogic.PlayObjectType mainType, PlayObjectBaseLogic.PlayObjectType otherType)
	    {
			var mainT = (int)mainType;
			var otherT = (int)otherType;	

			if(mainT >= 1008 && mainT <= 1014 && otherT >= 1008 && otherT <= 1014 ) { return true; }
			
			if(mainT >= 1034 && mainT <= 1038 && otherT >= 1034 && otherT <= 1038 ) { return true; }

			return false;
	    }

	    /// <summary>
	    /// Returns ObjectivePos as the point to fly toward when the object matches and the count is
	    /// still above zero, otherwise Vector3.zero. With onlyPosition set it only reports the
	    /// position and leaves the counts alone.
	    /// </summary>
	    public Vector3 OnPlayobjectDestroyed(PlayObjectBaseLogic.PlayObjectType mainType,
	                                         PlayObjectBaseLogic.PlayObjectColor subType, bool onlyPosition)
	    {
	        Vector3 flyPos = Vector3.zero;
	        bool matched = IsMatchObjective(mainType, subType);
	        // The guard keeps the count from going below zero, so OnCountCompleted fires when the
	        // count steps from 1 to 0.
	        if (matched && CurrentCount > 0)
	        {
	            if(onlyPosition == false)
                {
                    CurrentCount--;
                    GameHandler.instance.objectiveAdvanced++;
                    OnCountChange();
                    if (OnCountCompleted != null && CurrentCount == 0 && !GameHandler.instance.OnlyLogic)
                        OnCountCompleted();
                }
                flyPos = ObjectivePos;
                
	        }
	        return flyPos;
	    }

	    public void OnPlayobjectCreated(PlayObjectBaseLogic.PlayObjectType mainType,
	                                    PlayObjectBaseLogic.PlayObjectColor subType, bool createdFromSaveState)
	    {
	        bool matched = IsMatchObjective(mainType, subType);
	        
	        // Objects restored from a save state are not counted as new spawns.
	        if (matched && !createdFromSaveState)
	        {
	            // Records the spawn index that CanCreate measures the next gap from.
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


	    /// <summary>
	    /// Notifies listeners with the remaining count unless OnlyLogic is set; Init also calls it
	    /// to publish the starting value.
	    /// </summary>
	    public void OnCountChange()
	    {
	        if (OnCountChanged != null && !GameHandler.instance.OnlyLogic)
	            OnCountChanged(CurrentCount);
	    }
	}
}
