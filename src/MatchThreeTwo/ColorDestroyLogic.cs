/*
 * A boost, triggered by a one-tile switch, that hits every tile of one colour. GetHitableTiles
 * picks a random existing colour on its first call. It keeps that colour in HitSubType and asks
 * the board for the matching tiles. Once DestroySelfDisableEffect has run, it returns only its own
 * tile.
 */
namespace MatchThreeTwo
{
    using System.Collections.Generic;
    using UnityEngine;

    [System.Serializable]
    public class ColorDestroyLogic : PlayObjectBaseLogic
    {
        ColorDestroyUI uiObject;
        bool destroySelf = false;

        public ColorDestroyLogic()
        {
        }

        public override bool GetCanHitNeighbor()
        {
            return true;
        }

        public override bool GetIsBoost()
        {
            return true;
        }

        public override bool GetIsOneTileSwitchBoost()
        {
            return true;
        }

        public override int GetSpreadPriority()
        {
            return 0;
        }

        public override List<Tile> GetHitableTiles()
        {
            if(destroySelf) { return new List<Tile>() { CurrentTile }; }

            // Caps the loop at 999 draws; after that it logs an error and falls through with
            // HitSubType possibly still NON.
            int safeCount = 1000;
            while(HitSubType == PlayObjectColor.NON && safeCount > 0)
            {
                safeCount--;
                if(safeCount == 0) { Debug.LogError("COLOR DESTROY ERROR"); break; }
                // Once a colour is stored, later calls skip the loop and reuse it.
                HitSubType = GameHandler.instance.GetRandomColorExsiting();
            }
            return Board.instance.GetTilesOfColor(HitSubType, this);
        }

        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            uiObject = GameObject.Instantiate(PrefabsReferance.instance.ColorDestroy).GetComponent<ColorDestroyUI>();
            return uiObject;
        }

        public override float GetUIHitDelay(Tile tile, List<Tile> hitableTiles)
        {
            return ColorDestroyUI.GetUIHitDelay(tile, hitableTiles);
        }

        public override void DestroySelfDisableEffect(bool force, bool disableEvents)
        {
            // Set before base runs, so any hitable-tile query from then on reduces to its own
            // tile.
            destroySelf = true;
            base.DestroySelfDisableEffect(force, disableEvents);
        }
    }
}
