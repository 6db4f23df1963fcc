/*
 * Holds a three-life crate that hides a random boost. OnCreate sets the lives, picks a bomb,
 * vertical missile or horizontal missile plus a colour, and hands both to the UI if it already
 * exists. CreatePlayObjectUI passes the stored choice too, so the UI shows it whichever of the two
 * runs last. When the crate is destroyed with events enabled, it creates an object of that type
 * and colour on its own tile.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MatchThreeTwo
{
    public class BoostCrateLogic : PlayObjectBaseLogic
    {
        BoostCrateUI uiObject=null;
        PlayObjectBaseLogic.PlayObjectType boostType;
        PlayObjectBaseLogic.PlayObjectColor boostColor;

        public BoostCrateLogic()
        {
        }

        public override void OnCreate()
        {
            base.OnCreate();
            objectLives = 3;
            List<PlayObjectBaseLogic.PlayObjectType> types = new List<PlayObjectType>() { PlayObjectBaseLogic.PlayObjectType.BOMB, PlayObjectBaseLogic.PlayObjectType.MISSLE_VERTICAL, PlayObjectBaseLogic.PlayObjectType.MISSLE_HORIZONTAL };
            // RandomManager draws the index into this three-entry list, so each pick is one of
            // these three boost types.
            boostType = types[RandomManager.GetRandom(0,types.Count)];
            // Adding 1 to the drawn value makes the colour 1-based, which matches the -1 that
            // BoostCrateUI applies when it indexes its sprites.
            boostColor = (PlayObjectBaseLogic.PlayObjectColor)RandomManager.GetRandom(0, GameHandler.instance.MaxColor)+1;
            if (uiObject!=null)
            {
                uiObject.SetBoostType(boostType, boostColor);
            }
        }

        public override bool GetCanBeHitByNeighbor()
        {
            return true;
        }

       

        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            var uObject = GameObject.Instantiate(PrefabsReferance.instance.BoostCrate).GetComponent<BoostCrateUI>();
            uiObject = uObject;
            uiObject.SetBoostType(boostType, boostColor);
            return uObject;
        }

        protected override void OnDestroy(bool disableEvents)
        {
            if (!disableEvents)
            {
                // The boost takes the crate's place on the same tile and plays its creation effect
                // with a fresh, unshared counter.
                var newBoost = Board.instance.CommonCreateNewPlayObject(CurrentTile, boostType, boostColor);
                newBoost.OnShowCreationEffect(new CounterByReferance());
                newBoost.LastLogicCountHit[CurrentTile] = GameHandler.LogicCount;
            }
            // The replacement is created before base.OnDestroy runs, while CurrentTile is still
            // available to read.
            base.OnDestroy(disableEvents);
        }
    }
}
