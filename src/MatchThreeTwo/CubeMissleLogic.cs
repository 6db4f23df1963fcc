/*
 * Tracks destroyed normal or color-changing cubes that match the missile's color. When ten have
 * been counted, it arms the missile to clear the row it sits on. The destroyed-object listener is
 * prioritised by the missile's row. The fall-down-finish check sends the armed missile's tile back
 * as a repeat hit, and a move-finish reset clears the static one-per-move lock. Arming also
 * switches the accepted hit type from BOOST to ALL and sets forceHitOnFinishMatch.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MatchThreeTwo

{
    public class CubeMissleLogic : PlayObjectBaseLogic
    {
        /// <summary>
        /// Static to this class only, so one missile can arm per move. Cube bombs keep their own
        /// separate flag.
        /// </summary>
        static bool oneDestroyed = false;

        CubeMissleUI cubeMissleUI;
        bool canExplode;

        /// <summary>
        /// Remaining cubes. Dividing by 10 gives the fraction the fill bar receives.
        /// </summary>
        int cubesToCollect = 10;
        
        #region Unity functions

        public CubeMissleLogic()
        {
        }

        #endregion

        #region Class functions
        public override void OnCreate()
        {
            base.OnCreate();

            var playobjectDestroyedEvent = new PlayobjectDestroyedEvent();
            playobjectDestroyedEvent.referance = this;
            playobjectDestroyedEvent.getPriotiy = () => CurrentTile.GetY();
            playobjectDestroyedEvent.action = OnPlayobjectDestroyed;
            GameHandler.instance.OnPlayobjectDestroyedEvents.Add(playobjectDestroyedEvent);

            GameHandler.instance.OnFallDownFinish.Add(this, Explode);
            GameHandler.instance.OnMoveFinishEvent += OnMoveFinish;
        }
        void OnMoveFinish()
        {
            oneDestroyed = false;
        }
        private void OnPlayobjectDestroyed(PlayObjectBaseLogic objectLogic)
        {
            var normalCubeMissle = objectLogic.MainType == PlayObjectType.NORMAL_CUBE || objectLogic.MainType == PlayObjectType.CUBE_CHANGE_COLOR;

            // A cube already marked fillConsumed by another listener is skipped, so each destroyed
            // cube is counted once overall.
            if (normalCubeMissle && SubType == objectLogic.SubType && !objectLogic.fillConsumed)
            {
                objectLogic.fillConsumed = true;
                cubesToCollect--;
                if (cubeMissleUI != null)
                    cubeMissleUI.OnPlayobjectDestroyed(objectLogic, cubesToCollect / 10f);

                // When another missile has already armed this move, this count can go below zero.
                // The missile then arms on its next matching cube after the move-finish reset.
                if (cubesToCollect <= 0 && !oneDestroyed)
                {
                    oneDestroyed = true;
                    canExplode = true;
                    forceHitOnFinishMatch = true;
                    // Removes just this missile's listener entry, so it collects nothing after
                    // arming.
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
            if (ignoreCreationAndMove || !canExplode)
                return false;
            // Leaving the fall-down registry before returning makes this trigger fire only once.
            GameHandler.instance.OnFallDownFinish.Remove(this);
            repeatHitTiles.Add(CurrentTile);

            return true;
        }

        public override bool GetCanBeTouched()
        {
            return false;
        }

        public override CanBeHitTypes GetCanBeHitType()
        {
            // Before arming, only boost hits are accepted. After arming, any hit is.
            return canExplode ? CanBeHitTypes.ALL : CanBeHitTypes.BOOST;
        }

        public override float GetHitDistanceDelay()
        {
            return 0.05f;
        }

        public override bool GetIsHitAsBoost()
        {
            return true;
        }

        public override bool GetIsFallDownVerticalOnly()
        {
            return true;
        }

        public override List<Tile> GetHitableTiles()
        {
            // When armed, the hit covers the row GetRowY returns for this missile's Y. When not
            // armed, only its own tile.
            return canExplode ? Board.instance.GetRowY(CurrentTile.GetY(), 0) : new List<Tile>() { CurrentTile };
        }

        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            cubeMissleUI = MonoBehaviour.Instantiate(PrefabsReferance.instance.CubeMissle).GetComponent<CubeMissleUI>();
            return cubeMissleUI;
        }
        #endregion
    }
}
