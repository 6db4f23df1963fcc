/*
 * A boost, triggered by a one-tile switch, that targets every tile of a colour different from its
 * own; it also counts toward shape matches and ignores colour switching. GetHitableTiles picks
 * that colour at random once and keeps it in HitSubType. After DestroySelfDisableEffect, it
 * returns only its own tile.
 */
namespace MatchThreeTwo
{
    using System.Collections.Generic;
    using UnityEngine;

    [System.Serializable]
    public class ColorSwitchLogic : PlayObjectBaseLogic
    {
        ColorSwitchUI uiObject;
        bool destroySelf = false;

        public ColorSwitchLogic()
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

        public override bool GetIsIgnoreColorSwitch()
        {
            return true;
        }

        public override int GetSpreadPriority()
        {
            return 0;
        }

        public override bool CanBeUsedForShapesMatch()
        {
            return true;
        }

        public override List<Tile> GetHitableTiles()
        {
            if (destroySelf) { return new List<Tile>() { CurrentTile }; }

            int safeCount = 1000;
            // Rerolls while the target colour is NON or equal to this piece's own colour. After
            // 999 rejected draws, it logs an error and falls through with the last value.
            while ((HitSubType == SubType || HitSubType == PlayObjectColor.NON) && safeCount > 0)
            {
                safeCount--;
                if (safeCount == 0) { Debug.LogError("COLOR SWITCH ERROR"); break; }
                HitSubType = GameHandler.instance.GetRandomColorExsiting();
            }
            // Once a colour is accepted, later calls skip the loop and query the board for the
            // same colour.
            return Board.instance.GetTilesOfColor(HitSubType, this);
        }

        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            uiObject = GameObject.Instantiate(PrefabsReferance.instance.ColorSwitch).GetComponent<ColorSwitchUI>();
            return uiObject;
        }

        public override float GetUIHitDelay(Tile tile, List<Tile> hitableTiles)
        {
            return ColorSwitchUI.GetUIHitDelay(tile, hitableTiles);
        }

        public override void DestroySelfDisableEffect(bool force, bool disableEvents)
        {
            // Set before base runs, so any hitable-tile query during or after that call returns
            // only CurrentTile.
            destroySelf = true;
            base.DestroySelfDisableEffect(force, disableEvents);
        }
    }
}
