/*
 * An egg machine that counts hits, shaking its view on each one. After a fall-down with at least 3
 * hits and at least 8 eligible tiles, it turns 3 random tiles into chocolate eggs, through the
 * view's projectiles or at once without a view. Huge lives and GetNeverBeDestroyed keep it in
 * place.
 */
using System.Collections.Generic;
using UnityEngine;


namespace BlockBlastTwo
{
    public class ChocolateEggMachineLogic : PlayObjectBaseLogic
    {
        ChocolateEggMachineUI uiObject;
        int hitCount;
        public ChocolateEggMachineLogic() : base()
        {

        }

        public override void OnCreate()
        {
            base.OnCreate();
            objectLives = 1000000;
            GameHandler.instance.OnFallDownFinish.Add(this, OnFallDownFinish);
        }

        bool OnFallDownFinish(CounterByReferance counter, bool ignoreCreationAndMove, List<Tile> repeatHitTiles)
        {
            if (ignoreCreationAndMove) return false;

            // hitCount resets only when the machine fires. With fewer than 8 tiles, hits keep
            // adding up.
            if(hitCount < 3) return false;
            List<Tile> tiles = new List<Tile>(Board.instance.GetTilesAllColors(withSpecialCubes: true));

            if (tiles.Count < 8) return false;

            hitCount = 0;

            List<Tile> selectedTiles = new List<Tile>();
            List<System.Action> actions = new List<System.Action>();
            // Each pick is removed from tiles, so the 3 tiles are distinct.
            while (selectedTiles.Count < 3)
            {
                int ri = RandomManager.GetRandom(0, tiles.Count);
                selectedTiles.Add(tiles[ri]);
                tiles.RemoveAt(ri);

                // Captures this iteration's tile so each action targets its own tile.
                Tile tileRef = selectedTiles[selectedTiles.Count - 1];
                System.Action fillSpacAction = () =>
                {
                    // The tile's main object is destroyed without its effect before the egg takes
                    // its place.
                    tileRef.GetMainObject().DestroySelfDisableEffect(true, true);
                    PlayObjectBaseLogic playObject = 
                    Board.instance.CommonCreateNewPlayObject(tileRef, PlayObjectType.CHOCOLATE_EGG, PlayObjectColor.NON, false, true, 0, false);
                };

                actions.Add(fillSpacAction);
            }

            if(uiObject != null)
            {
                uiObject.StartCoroutine(uiObject.ShootProjectile(selectedTiles, counter, actions));
            }
            else
            {
                for (int i = 0; i < actions.Count; i++)
                {
                    actions[i]();
                }
            }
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

        public override bool GetNeverBeDestroyed()
        {
            return true;
        }

        public override void OnHit(HitTreeData hitter, CounterByReferance counter)
        {
            // Passes the raw count. The view clamps it to 3.
            hitCount += 1;
            if (uiObject != null) {
                uiObject.Shake(hitCount);
            }
            base.OnHit(hitter, counter);
        }


        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            GameObject clone = 
                Object.Instantiate(PrefabsReferance.instance.ChocolateEggMachine);
            uiObject = clone.GetComponent<ChocolateEggMachineUI>();
            return uiObject;
        }
    }
}
