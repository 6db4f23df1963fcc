using UnityEngine;
using System;
using System.Collections.Generic;

namespace MatchThreeTwo
{
    /// <summary>
    /// Mole logic class.
    /// </summary>
    public class MoleLogic : PlayObjectBaseLogic {
        // refernce to the obj ui
        MoleUI uiObject;
        // a flag to resolve wich object is blow in current level
        public bool canExplode = false;
        // an id to identify any shuffle change
        static int managedID = 0;
        // a flag to identify if this objects is managed not
        int managed = 1;

        /// <summary>
        /// Raises the create event.
        /// </summary>
        public override void OnCreate () {
            base.OnCreate ();
            // Register for the decide object look
            GameHandler.instance.OnMoveFinishEvent += OnMoveFinish;
            // Register for the fall down finish
            GameHandler.instance.OnFallDownFinish.Add(this, OnFallDownFinish);
            OnMoveFinish ();
        }
        /// <summary>
        /// Gets all the connected mole tiles since few mole can be connected together.
        /// </summary>
        /// <returns>The connected tiles.</returns>
        List<MoleLogic> GetConnectedTiles () {
            List<MoleLogic> list = new List<MoleLogic>();
            list.Add (this);
            for (int i = 0; i < list.Count; i++) {
                Tile n = list [i].CurrentTile;
                for (int j = 0; j < n.Neighbors.Count; j++) {
                    Tile c = n.Neighbors [j];
                    if (c.GetMainObject () != null && c.GetMainObject ().MainType == this.MainType) {
                        MoleLogic m = c.GetMainObject () as MoleLogic;
                        if (!list.Contains (m)) {
                            list.Add (m);
                        }
                    }
                }
            }
            return list;
        }
        /// <summary>
        /// This function will be called only if new items are created or position
        /// </summary>
        bool OnFallDownFinish(CounterByReferance counter, bool ignoreCreationAndMove, List<Tile> repeatHitTiles) {
            if (ignoreCreationAndMove || objectLives == 0) {
                return false;
            }
            managedID++;
            return false;
        }
        /// <summary>
        /// Raises the move finish event.
        /// </summary>
        void OnMoveFinish () {
            if (managed == managedID) {
                return;
            }
            List<MoleLogic> allMoles = GetConnectedTiles ();
            // If it is alone lets only change graphic
            if (allMoles.Count == 1) {
                this.managed = managedID;
                canExplode = !canExplode;
                if (uiObject != null) {
                    uiObject.ToggleState (canExplode);
                }
                return;
            }
            // Find only one mole to bloww
            MoleLogic lucky = this;
            int iTreshold = 1000;
            do {
                iTreshold--;
                if (iTreshold == 0) {
                    Debug.LogError ("EEEEEEEEEEEEEEEEEEEEEEEEEEE:");
                    break;
                }
                lucky = (MoleLogic)allMoles [RandomManager.GetRandom (0, allMoles.Count)];
            } while (lucky.canExplode);
            
            // Update all values as the fresh one
            for (int i = 0; i < allMoles.Count; i++) {
                allMoles [i].managed = managedID;
                allMoles [i].canExplode = (lucky == allMoles [i]);
                if (allMoles [i].uiObject != null) {
                    allMoles [i].uiObject.ToggleState (allMoles [i].canExplode);
                }
            }
        }
        /// <summary>
        /// Gets a value indicating whether this <see cref="MatchThreeTwo.MoleLogic"/> can be touched.
        /// </summary>
        /// <returns><c>true</c> if can be touched; otherwise, <c>false</c>.</returns>
        public override bool GetCanBeTouched () {
            return false;
        }
        /// <summary>
        /// Gets the type of the can be hit.
        /// </summary>
        /// <returns>The can be hit type.</returns>
        public override CanBeHitTypes GetCanBeHitType () {
            return canExplode ? CanBeHitTypes.ALL : CanBeHitTypes.NON_SHAPES_MATCH;
        }
        /// <summary>
        /// Gets a value indicating whether this <see cref="MatchThreeTwo.MoleLogic"/> can be hit by neighbor.
        /// </summary>
        /// <returns><c>true</c> if can be hit by neighbor; otherwise, <c>false</c>.</returns>
        public override bool GetCanBeHitByNeighbor () {
            return true;
        }
        /// <summary>
        /// Gets a value indicating whether this <see cref="MatchThreeTwo.MoleLogic"/> is fall down.
        /// </summary>
        /// <returns><c>true</c> if is fall down; otherwise, <c>false</c>.</returns>
        public override bool GetIsFallDown () {
            return false;
        }
        /// <summary>
        /// Creates the play object user interface.
        /// </summary>
        /// <returns>The play object user interface.</returns>
        public override PlayObjectBaseUI CreatePlayObjectUI () {
            uiObject = ((GameObject)MonoBehaviour.Instantiate (PrefabsReferance.instance.Mole)).GetComponent<MoleUI>();
            return uiObject;
        }
        /// <summary>
        /// Raises the destroy event.
        /// </summary>
        protected override void OnDestroy (bool disableEvents) {
            GameHandler.instance.OnMoveFinishEvent -= OnMoveFinish;
            GameHandler.instance.OnFallDownFinish.Remove(this);
            // If its the one that should be blow, blow everyone
            // This was done to allow a nice explosion effect
            if(canExplode) {
                List<MoleLogic> allMoles = GetConnectedTiles ();
                for (int i = 0; i < allMoles.Count; i++) {
                    if(allMoles[i] != this) {
                        allMoles[i].DestroySelfDisableEffect(true,false);
                    }
                }
            }
            base.OnDestroy (disableEvents);
        }
    }
}
