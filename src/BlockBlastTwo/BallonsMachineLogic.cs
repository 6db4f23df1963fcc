/*
 * Runs balloon machines that each turn a random colored tile into a balloon after a fall-down, if
 * the machine was hit since the last move finished. OnHit sets each machine's hit flag, and the
 * move-finish event clears it. The first machine created registers one static handler that walks
 * the shared list of machines. Each replace action runs when the UI's flying balloon lands, or at
 * once when there is no UI.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BlockBlastTwo
{
    public class BallonsMachineLogic : PlayObjectBaseLogic
    {
        /// <summary>
        /// Stays set through every fall-down pass until the move-finish event clears it.
        /// </summary>
        private bool hitted;
        private BallonsMachineUI uiObject;

        public static bool staticEventManaged = false;

        public static List<BallonsMachineLogic> logics = new List<BallonsMachineLogic>();

        public override void OnCreate()
        {
            base.OnCreate();
            GameHandler.instance.OnMoveFinishEvent += OnMoveFinish;
            objectLives = 1000000;

            if (staticEventManaged == false)
            {
                staticEventManaged = true;
                logics.Clear();
                GameHandler.instance.OnFallDownFinish.Add(this, CreateBalloon);
            }

            logics.Add(this);
        }

        private void OnMoveFinish()
        {
            hitted = false;
        }

        private static bool CreateBalloon(CounterByReferance counter, bool ignoreCreationAndMove, List<Tile> repeatHitTiles)
        {
            if (ignoreCreationAndMove)
            {
                return false;
            }

            List<Tile> availableTiles = Board.instance.GetTilesAllColors(true);
            bool createdAtLeastOne = false;
            int positionInRotation = 0;
            // Walks the machines from last to first, and each hit machine takes a different tile;
            // with three hit machines and two tiles, only two balloons are made.
            for (int i = logics.Count - 1; i >= 0; i--)
            {
                BallonsMachineLogic logic = logics[i];
                if (logic.hitted == false)
                {
                    continue;
                }

                if (availableTiles.Count == 0)
                {
                    continue;
                }

                int index = RandomManager.GetRandom(0, availableTiles.Count);

                Tile tile = availableTiles[index];
                availableTiles.RemoveAt(index);

                // Chosen here so the closure and the flying sprite agree on the color.
                PlayObjectColor color = GameHandler.instance.GetRandomColorExsiting();
                Action action = () =>
                {
                    tile.GetMainObject().DestroySelfDisableEffect(true, true);
                    Board.instance.CommonCreateNewPlayObject(tile, PlayObjectType.BALLOON_A, color);
                };

                if (logic.uiObject != null)
                {
                    logic.uiObject.StartCoroutine(logic.uiObject.CreateBalloon(counter, tile, action, (int)color, positionInRotation));
                    // Counts only animated spawns, giving each one a longer launch delay.
                    positionInRotation++;
                }
                else
                {
                    action.Invoke();
                }

                createdAtLeastOne = true;
            }

            // True when any balloon was created or scheduled.
            return createdAtLeastOne;
        }

        public override void OnHit(HitTreeData hitter, CounterByReferance counter)
        {
            hitted = true;
            base.OnHit(hitter, counter);
        }

        public override bool GetCanBeTouched()
        {
            return false;
        }

        public override bool GetCanBeHitByNeighbor()
        {
            return true;
        }

        public override bool GetNeverBeDestroyed()
        {
            return true;
        }

        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            uiObject = MonoBehaviour.Instantiate(PrefabsReferance.instance.BalloonMachine).GetComponent<BallonsMachineUI>();
            return uiObject;
        }
    }
}
