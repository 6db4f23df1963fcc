/*
 * Runs a boss with 15 lives that, after each fall-down phase in which it was not hit, replaces the
 * object on a random tile with a spaceship. Only tiles that are not jailed and hold a touchable
 * object are eligible. No spaceship is added once SpaceshipLogic.spaceShips holds 7 or more. The
 * gotHit flag follows the same hit and move-finish cycle as the first boss. The replacement runs
 * after the BossCharacterBUI projectile lands, or immediately when there is no UI.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MatchThreeTwo
{
    public class BossCharacterBLogic : PlayObjectBaseLogic
    {
        BossCharacterBUI bossCharacterAUI;
        bool gotHit = false;

        public override void OnCreate()
        {
            base.OnCreate();
            GameHandler.instance.OnFallDownFinish.Add(this, DoMagic);
            GameHandler.instance.OnMoveFinishEvent += OnMoveFinish;
            objectLives = 15;
        }

        void OnMoveFinish()
        {
            gotHit = false;
        }

        bool DoMagic(CounterByReferance counter, bool ignoreCreationAndMove, List<Tile> repeatHitTiles)
        {
            // Skipped on passes that ignore creation and moves, after a hit during this move, and
            // while 7 or more spaceships exist.
            if (ignoreCreationAndMove || gotHit || SpaceshipLogic.spaceShips.Count >= 7) { return false; }

            Tile magicTile = null;

            List<Tile> allColorTiles = Board.instance.GetTilesAllColors(true);
            // Walks backwards so RemoveAt does not shift entries that have not been checked yet.
            for (int i = allColorTiles.Count-1; i >=0; i--)
            {
                if(allColorTiles[i].IsJail() || allColorTiles[i].GetTouchableObject(true)==null)
                {
                    allColorTiles.RemoveAt(i);
                }
            }

            // Nothing to do when no tile passes the filter.
            if (allColorTiles.Count == 0) { return false; }

            int index = RandomManager.GetRandom(0, allColorTiles.Count);
            magicTile = allColorTiles[index];

            // Destroys the tile's main object with its effect disabled and puts a spaceship in its
            // place.
            System.Action LockThisTile = () => { 
                    magicTile.GetMainObject().DestroySelfDisableEffect(true,true);
                    PlayObjectBaseLogic crateColor = Board.instance.CommonCreateNewPlayObject(magicTile, PlayObjectType.SPACESHIP, PlayObjectColor.NON, false, true);
                };



            if(bossCharacterAUI!=null)
            {
                bossCharacterAUI.StartCoroutine(bossCharacterAUI.DoMagic(counter, magicTile, LockThisTile));
            }else
            {
                LockThisTile();
            }

            // Always returns false, whether or not it acts.
            return false;
        }

        public override bool GetCanBeTouched()
        {
            return false;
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
            bossCharacterAUI = GameObject.Instantiate(PrefabsReferance.instance.BossCharacterB).GetComponent<BossCharacterBUI>();
            return bossCharacterAUI;
        }

        protected override void OnDestroy(bool disableEvents)
        {
            GameHandler.instance.OnFallDownFinish.Remove(this);
            GameHandler.instance.OnMoveFinishEvent -= OnMoveFinish;
            base.OnDestroy(disableEvents);
        }

        public override void OnHit(HitTreeData hitter, CounterByReferance counter, bool ignoreCreation)
        {
            if (bossCharacterAUI != null)
            {
                // Passes the object that caused the hit to the UI, which flies its sprite to the
                // boss if it is a normal cube.
                bossCharacterAUI.OnPlayobjectDestroyed(hitter.hitData.playObject);
            }

            gotHit = true;


            base.OnHit(hitter, counter, ignoreCreation);
        }
    }
}
