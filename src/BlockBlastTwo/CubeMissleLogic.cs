/*
 * Counts destroyed cubes of the missile's colour and, after ten, arms the missile so it fires
 * along its whole row. OnCreate registers three hooks: a destroyed-object listener prioritised by
 * the missile's row, a fall-down-finish callback that fires once the missile is armed, and a
 * move-finish handler. The static oneDestroyed flag lets only one missile arm per move, and it is
 * cleared when the move finishes.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BlockBlastTwo
{
    public class CubeMissleLogic : PlayObjectBaseLogic
    {
        CubeMissleUI cubeMissleUI;

        bool canExplode;

        bool exploded;

        /// <summary>
        /// Starts at 10, the same divisor used for the fill fraction. It can drop below zero when
        /// cubes keep being counted after it reached zero.
        /// </summary>
        int cubesToCollect = 10;

        static bool oneDestroyed = false;

        public override void OnCreate()
        {
            base.OnCreate();

            PlayobjectDestroyedEvent evnt = new PlayobjectDestroyedEvent();

            evnt.referance = this;
            evnt.getPriotiy = () => { return CurrentTile.GetY(); };
            evnt.action = OnPlayobjectDestroyed;

            GameHandler.instance.OnPlayobjectDestroyedEvents.Add(evnt);
            GameHandler.instance.OnFallDownFinish.Add(this, Explode);
            GameHandler.instance.OnMoveFinishEvent += OnMoveFinish;
        }

        private void OnMoveFinish()
        {
            oneDestroyed = false;

            // After exploding, the missile stops listening, but the static reset above still runs
            // on that last call.
            if (exploded)
            {
                GameHandler.instance.OnMoveFinishEvent -= OnMoveFinish;
            }
        }

        void OnPlayobjectDestroyed(PlayObjectBaseLogic objectLogic)
        {
            bool isNormalCube = objectLogic.MainType == PlayObjectType.NORMAL_CUBE || objectLogic.MainType == PlayObjectType.CUBE_CHANGE_COLOR;
            if (isNormalCube && SubType == objectLogic.SubType && !objectLogic.fillConsumed)
            {
                // Marking the cube consumed stops any other listener that checks fillConsumed from
                // counting the same cube.
                objectLogic.fillConsumed = true;
                cubesToCollect--;

                if (cubeMissleUI != null)
                {
                    // Passes the remaining fraction after the decrement: the third cube gives 7 /
                    // 10 = 0.7.
                    cubeMissleUI.OnPlayobjectDestroyed(objectLogic, cubesToCollect / (float)10);
                }
                // If another missile already armed this move, this one keeps its listener. Its
                // count keeps dropping below zero, and it arms on a matching cube in a later move.
                if (cubesToCollect <= 0 && !oneDestroyed)
                {
                    oneDestroyed = true;
                    canExplode = true;

                    // Removes only this missile's own entry, so no further cubes are counted once
                    // it is armed.
                    for (int i = 0; i < GameHandler.instance.OnPlayobjectDestroyedEvents.Count; i++)
                    {
                        if (GameHandler.instance.OnPlayobjectDestroyedEvents[i].referance == this)
                        {
                            GameHandler.instance.OnPlayobjectDestroyedEvents.RemoveAt(i);
                            break;
                        }
                    }
                }
            }
        }

        bool Explode(CounterByReferance counter, bool ignoreCreationAndMove, List<Tile> repeatHitTiles)
        {
            // Returning false leaves the missile in place. Once armed, it unregisters itself, adds
            // its own tile to repeatHitTiles and returns true.
            if (ignoreCreationAndMove || canExplode == false)
            {
                return false;
            }

            GameHandler.instance.OnFallDownFinish.Remove(this);
            exploded = true;

            repeatHitTiles.Add(CurrentTile);

            return true;
        }

        public override bool GetCanBeTouched()
        {
            return false;
        }

        public override CanBeHitTypes GetCanBeHitType()
        {
            return canExplode ? CanBeHitTypes.NORMAL : CanBeHitTypes.NON;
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
            // When armed, the hit area is the whole board row at the missile's Y; before that it
            // is only its own tile.
            return canExplode ? Board.instance.GetRowY(CurrentTile.GetY()) : new List<Tile>() { CurrentTile };
        }

        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            GameObject uiPrefab = MonoBehaviour.Instantiate(PrefabsReferance.instance.CubeMissle);
            cubeMissleUI = uiPrefab.GetComponent<CubeMissleUI>();
            return cubeMissleUI;
        }
    }
}
