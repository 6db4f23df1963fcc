/*
 * A fixed machine that counts hits and, on the third, sprays ice onto its neighbouring tiles. A
 * huge life count and GetNeverBeDestroyed keep it on the board, and OnHit only raises a counter
 * capped at 3 and makes the view shake. CreateIce, added to the fall-down-finish stage, acts once
 * the counter is 3 and creation isn't suppressed. It resets the counter, filters the surrounding
 * tiles, and places front ice on each, either through the view's projectile animation or at once
 * when there is no view. It always returns false.
 */
using System.Collections.Generic;
using Random = UnityEngine.Random;
namespace MatchThreeTwo
{
    public class IceMachineLogic : PlayObjectBaseLogic 
    {
        /// <summary>
        /// Holds 0 to 3 hits. It is reset to 0 only when ice is actually thrown.
        /// </summary>
        int hitted=0;
        IceMachineUI uiObject;
        public override void OnCreate()
        {
            base.OnCreate();
            GameHandler.instance.OnFallDownFinish.Add(this, CreateIce);
            // A very large life count so that repeated hits don't wear the machine down.
            objectLives = 1000000;
        }

        private bool CreateIce(CounterByReferance counter, bool ignoreCreationAndMove, List<Tile> repeatHitTiles)
        {
            // For example, after two hits hitted is 2, so the call returns without acting and the
            // count carries over to the next pass.
            if (ignoreCreationAndMove || hitted < 3)
                return false;
            hitted = 0;
            List<Tile> aroundTiles = Board.instance.GetAroundTiles(CurrentTile, 1);
            for (int i = aroundTiles.Count-1; i >= 0; i--)
            {
                // Drops tiles that don't exist, already hold two objects, are the machine's own
                // tile, or hold one object that isn't touchable. Empty tiles and tiles with one
                // touchable object stay.
                if (!aroundTiles[i].IsExist() || aroundTiles[i].ObjectsInTile.Count == 2 || aroundTiles[i] == CurrentTile || (aroundTiles[i].ObjectsInTile.Count == 1 && aroundTiles[i].GetTouchableObject(true) == null))
                {
                    aroundTiles.RemoveAt(i);
                    continue;
                }
            }
            var Action = new System.Action(() => {
                for (int i = 0; i < aroundTiles.Count; i++)
                {
                    // The tile list is read when the action runs, after filtering, so only the
                    // kept tiles get ice.
                    var createdObject = Board.instance.CommonCreateNewPlayObject(aroundTiles[i], PlayObjectType.FRONT_ICE, PlayObjectColor.NON, false, true, 0, false);
                }
            });

            if (uiObject != null)
            {
                // The view calls Action when its last projectile lands, so the ice appears after
                // the animation.
                uiObject.StartCoroutine(uiObject.CreateIce(counter, aroundTiles, Action));
            }
            else
            {
                Action.Invoke();
            }
            // Returns false even when ice is thrown, so this handler never reports movement.
            return false;
        }

        public override void OnHit(HitTreeData hitter, CounterByReferance counter, bool ignoreCreation)
        {
            hitted++;
            // Capped at 3. For example, five hits before a pass still leave 3, and one ice burst
            // follows.
            hitted = hitted > 3 ? 3 : hitted;
            if (uiObject != null)
                uiObject.OnHit(hitted);
            base.OnHit(hitter, counter, ignoreCreation);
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

        public override bool GetIsFallDownVerticalOnly()
        {
            return true;
        }
        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            uiObject= UnityEngine.Object.Instantiate(PrefabsReferance.instance.IceMachine).GetComponent<IceMachineUI>();
            return uiObject;
        }
    }
}
