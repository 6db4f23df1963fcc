/*
 * Defines a cube bomb that counts down as cubes of its colour are destroyed. It listens to
 * destroyed-object events, prioritised by its tile's Y, and subtracts one for each destroyed
 * normal or colour-changing cube of its colour that no other listener has consumed. At zero it
 * arms itself, but only if no other cube bomb armed during this move. Once armed, the next
 * fall-down pass queues its tile for a repeat hit. That hit reaches the tiles around it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BlockBlastTwo
{
    public class CubeBombLogic : PlayObjectBaseLogic
    {
        private CubeBombUI cubeBombUI;

        /// <summary>
        /// Static and shared by all cube bombs. It lets only one bomb arm per move and is reset
        /// when a move finishes.
        /// </summary>
        private static bool oneDestroyed;

        public override void OnCreate()
        {
            base.OnCreate();

            PlayobjectDestroyedEvent playobjectDestroyedEvent = new PlayobjectDestroyedEvent();
            playobjectDestroyedEvent.referance = this;
            // Priority is read at call time, so it follows the bomb if its tile changes.
            playobjectDestroyedEvent.getPriotiy = () => CurrentTile.GetY();
            playobjectDestroyedEvent.action = OnPlayobjectDestroyed;
            GameHandler.instance.OnPlayobjectDestroyedEvents.Add(playobjectDestroyedEvent);

            GameHandler.instance.OnFallDownFinish.Add(this, Explode);
            GameHandler.instance.OnMoveFinishEvent += OnMoveFinish;
        }

        private void OnMoveFinish()
        {
            oneDestroyed = false;
        }

        private bool canExplode;

        void OnPlayobjectDestroyed(PlayObjectBaseLogic objectLogic)
        {

            bool sameMaintype;

            sameMaintype = objectLogic.MainType == PlayObjectBaseLogic.PlayObjectType.NORMAL_CUBE;
            sameMaintype = sameMaintype || objectLogic.MainType == PlayObjectBaseLogic.PlayObjectType.CUBE_CHANGE_COLOR;

            if (sameMaintype && SubType == objectLogic.SubType)
            {
                if (objectLogic.fillConsumed == false)
                {
                    // Marks the cube as consumed, so it is not counted again by any handler that
                    // checks this flag.
                    objectLogic.fillConsumed = true;
                    cubesToCollect -= 1;

                    if (cubeBombUI != null)
                    {
                        // Passes the remaining fraction. Starting from 10, three collected cubes
                        // give 7 / 10 = 0.7.
                        cubeBombUI.OnPlayobjectDestroyed(objectLogic, cubesToCollect / 10f);
                    }

                    // If another bomb already armed this move, this one stays registered. Its
                    // count can then go below zero, and it arms on a later cube in a later move.
                    if (cubesToCollect <= 0 && oneDestroyed == false)
                    {
                        oneDestroyed = true;
                        canExplode = true;

                        // Unregisters the first listener entry that belongs to this bomb, so an
                        // armed bomb stops collecting.
                        for (int j = 0; j < GameHandler.instance.OnPlayobjectDestroyedEvents.Count; j++)
                        {
                            if (GameHandler.instance.OnPlayobjectDestroyedEvents[j].referance == this)
                            {
                                GameHandler.instance.OnPlayobjectDestroyedEvents.RemoveAt(j);
                                break;
                            }
                        }
                    }
                }
            }
        }

        private int cubesToCollect = 10;

        private bool Explode(CounterByReferance counter, bool ignoreCreationAndMove, List<Tile> repeatHitTiles)
        {
            if (ignoreCreationAndMove)
                return false;

            if (canExplode == false)
                return false;

            // Removes itself before queuing the tile, so the repeat hit is queued only once.
            GameHandler.instance.OnFallDownFinish.Remove(this);

            repeatHitTiles.Add(CurrentTile);
            return true;
        }

        public override bool GetCanBeTouched()
        {
            return false;
        }

        public override PlayObjectBaseLogic.CanBeHitTypes GetCanBeHitType()
        {
            // Until armed, hits are reported as STOP_CONTROLL. Once armed, every hit type applies.
            return canExplode ? CanBeHitTypes.ALL : CanBeHitTypes.STOP_CONTROLL;
        }

        public override float GetHitDistanceDelay()
        {
            return 0.05f;
        }

        public override bool GetIsHitAsBoost()
        {
            return true;
        }

        public override List<Tile> GetHitableTiles()
        {
            // Armed, the bomb hits the tiles around its own with range 1. Unarmed, it hits only
            // its own tile.
            return canExplode ? Board.instance.GetAroundTiles(CurrentTile, 1) : new List<Tile>() { CurrentTile };
        }


        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            cubeBombUI = GameObject.Instantiate(PrefabsReferance.instance.CubeBomb).GetComponent<CubeBombUI>();

            return cubeBombUI;
        }


    }
}
