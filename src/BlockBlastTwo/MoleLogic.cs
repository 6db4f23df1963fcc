/*
 * Gives each connected group of moles one explodable member. After each finished move, a lone mole
 * flips canExplode, while a group picks a random member that is not yet explodable and makes it
 * the only one. Explodable moles accept any hit; the others accept only boosts. Destroying an
 * explodable mole destroys the rest of its group. The static managedID and each mole's managed
 * value make a group recompute once per round.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BlockBlastTwo
{
    public class MoleLogic : PlayObjectBaseLogic
    {
        private MoleUI uiObject;
        public bool canExplode;

        private static int managedID;
        /// <summary>
        /// Starts at 1 while managedID is still 0, so the OnMoveFinish call in OnCreate runs.
        /// </summary>
        private int managed = 1;
        public override void OnCreate()
        {
            base.OnCreate();

            GameHandler.instance.OnMoveFinishEvent += OnMoveFinish;
            GameHandler.instance.OnFallDownFinish.Add(this, OnFallDownFinish);

            OnMoveFinish();
        }

        private List<MoleLogic> GetConnectedTiles()
        {
            List<MoleLogic> connectedTiles = new List<MoleLogic>();
            connectedTiles.Add(this);

            // Flood fill: the list grows while it is scanned, and the Contains check keeps each
            // mole in it once.
            for (int i = 0; i < connectedTiles.Count; i++)
            {
                Tile tile = connectedTiles[i].CurrentTile;
                for (int a = 0; a < tile.Neighbors.Count; a++)
                {
                    Tile neigh = tile.Neighbors[a];
                    if (neigh.GetMainObject() != null && neigh.GetMainObject().MainType == MainType)
                    {
                        MoleLogic moleNeigh = neigh.GetMainObject() as MoleLogic;
                        if (!connectedTiles.Contains(moleNeigh)) connectedTiles.Add(moleNeigh);
                    }
                }
            }

            return connectedTiles;
        }

        bool OnFallDownFinish(CounterByReferance counter, bool ignoreCreationAndMove, List<Tile> repeatHitTiles)
        {
            if (ignoreCreationAndMove || objectLives == 0) return false;

            // Each living mole raises the shared value, so one fall-down with three moles adds
            // three; it only has to differ from the stamps already given.
            managedID++;

            return false;
        }
        void OnMoveFinish()
        {
            if (managed == managedID) return;

            List<MoleLogic> connectedTiles = GetConnectedTiles();
            if (connectedTiles.Count == 1)
            {
                managed = managedID;

                canExplode = !canExplode;

                if (uiObject != null) uiObject.ToggleState(canExplode);
            }
            else
            {


                MoleLogic explodableObject = this;
                int safetyBrake = 1000;
                // Redraws until it gets a member that is not already explodable, so the role moves
                // away from its current holder. If every member is explodable, it stops after 999
                // draws, logs an error and keeps the last draw.
                do
                {
                    safetyBrake--;
                    if (safetyBrake == 0)
                    {
                        Debug.LogError("EEEEEEEEEEEEEEEEEEEEEEEEEEE:");
                        break;
                    }
                    explodableObject = connectedTiles[RandomManager.GetRandom(0, connectedTiles.Count)];
                } while (explodableObject.canExplode);

                for (int i = 0; i < connectedTiles.Count; i++)
                {
                    connectedTiles[i].managed = managedID;
                    // Exactly one member ends up explodable, and every member is stamped so its
                    // own OnMoveFinish returns early this round.
                    connectedTiles[i].canExplode = (explodableObject == connectedTiles[i]);

                    if (connectedTiles[i].uiObject != null) connectedTiles[i].uiObject.ToggleState(connectedTiles[i].canExplode);
                }
            }
        }

        public override bool GetCanBeTouched()
        {
            return false;
        }
        public override CanBeHitTypes GetCanBeHitType()
        {
            return canExplode ? CanBeHitTypes.ALL : CanBeHitTypes.BOOST;
        }
        public override bool GetCanBeHitByNeighbor()
        {
            return true;
        }
        public override bool GetIsFallDown()
        {
            return false;
        }

        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            GameObject prefab = PrefabsReferance.instance.Mole;
            uiObject = Object.Instantiate(prefab).GetComponent<MoleUI>();

            return uiObject;
        }

        protected override void OnDestroy(bool disableEvents)
        {
            GameHandler.instance.OnMoveFinishEvent -= OnMoveFinish;
            GameHandler.instance.OnFallDownFinish.Remove(this);

            if (canExplode)
            {
                List<MoleLogic> allConnectedTiles = GetConnectedTiles();
                for (int i = 0; i < allConnectedTiles.Count; i++)
                {
                    // Removes the other members, forced and with events still raised.
                    if (allConnectedTiles[i] != this) allConnectedTiles[i].DestroySelfDisableEffect(true, false);
                }
            }

            base.OnDestroy(disableEvents);
        }
    }
}
