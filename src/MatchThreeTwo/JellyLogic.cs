/*
 * Handles the logic for jelly, which spreads after being hit. It subscribes to the
 * fall-down-finish event. PreOnHit raises a flag, and when the board next settles the jelly picks
 * a random neighbour that holds only normal cubes or nothing. It removes that tile's main object
 * and creates a new jelly there, which slides in from this tile. The handler returns true only
 * when a jelly was created. The subscription is removed in OnDestroy under the same key.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MatchThreeTwo
{
    public class JellyLogic : PlayObjectBaseLogic
    {
        public JellyUI uiObject;

        private bool gotHit;

        public override void OnCreate()
        {
            base.OnCreate();
            GameHandler.instance.OnFallDownFinish.Add(this, OnFallDownFinish);
        }

        private bool OnFallDownFinish(CounterByReferance counter, bool ignoreCreationAndMove, List<Tile> repeatHitTiles)
        {
            // Does nothing when creation is suppressed, the jelly is dead, or it has not been hit
            // since it last spread.
            if (ignoreCreationAndMove || objectLives == 0 || !gotHit)
            {
                return false;
            }

            // Empty neighbours stay in the list because the inner loop never runs for them, so
            // jelly can spread into empty tiles.
            List<Tile> options = new List<Tile>();
            options.AddRange(CurrentTile.Neighbors);
            for (int i = options.Count - 1; i >= 0; i--)
            {
                Tile option = options[i];
                for (int j = option.ObjectsInTile.Count - 1; j >= 0; j--)
                {
                    // Any single object that is not a normal cube disqualifies the tile. The break
                    // stops index i from being removed twice.
                    if (option.ObjectsInTile[j].MainType != PlayObjectType.NORMAL_CUBE){
                        options.RemoveAt(i);
                        break;
                    }
                }
            }
            
            if (options.Count == 0)
            {
                return false;
            }

            // The flag is cleared only when the jelly actually spreads, so a hit with no free
            // neighbour carries over to the next settle.
            gotHit = false;
            Tile selected = options[RandomManager.GetRandom(0, options.Count)];
            // The null check is needed because an empty tile can be selected here.
            if (selected.GetMainObject() != null){
                selected.GetMainObject().DestroySelfDisableEffect(true, true);
            }
            JellyLogic newJelly = Board.instance.CommonCreateNewPlayObject(selected,
                PlayObjectBaseLogic.PlayObjectType.JELLY,
                PlayObjectColor.NON, false, true) as JellyLogic;
                
            if (newJelly.uiObject != null){
                // The slide runs on the new jelly's UI and takes the shared counter, which stays
                // raised until the slide ends.
                newJelly.uiObject.StartCoroutine(newJelly.uiObject.CreateFrom(CurrentTile, counter));
            }
            if (uiObject != null){
                uiObject.Shake(false);
            }
            return true;
        }

        public override bool GetCanBeTouched()
        {
            return false;
        }

        public override bool GetCanBeHitByNeighbor()
        {
            return true;
        }

        public override CanBeHitTypes GetCanBeHitType()
        {
            return CanBeHitTypes.BOOST;
        }

        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            uiObject = GameObject.Instantiate(PrefabsReferance.instance.Jelly).GetComponent<JellyUI>();
            return uiObject;
        }

        public override void PreOnHit(HitTreeData hitter, CounterByReferance counter)
        {
            // Hits are recorded in PreOnHit, so the flag is already set before OnHit and the base
            // handling run.
            gotHit = true;
            if (uiObject != null){
                uiObject.Shake(true);
            }
        }

        public override void OnHit(HitTreeData hitter, CounterByReferance counter, bool ignoreCreation)
        {
            if (uiObject != null){
                uiObject.Shake(true);
            }
            base.OnHit(hitter, counter, ignoreCreation);
        }

        protected override void OnDestroy(bool disableEvents)
        {
            GameHandler.instance.OnFallDownFinish.Remove(this);
            base.OnDestroy(disableEvents);
        }
    }

}
