/*
 * Runs the color-changing cube: a piece that, after each fall-down pass, switches to a different
 * random color. It then marks its tile in repeatHitTiles so that tile is handled again. It
 * registers with OnFallDownFinish in its constructor and unregisters in OnDestroy. The view's
 * animation is started only when a view exists.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MatchThreeTwo
{
    public class ChangeColorCubeLogic : PlayObjectBaseLogic
    {
        ChangeColorCubeUI changeColorCubeUI;

        public ChangeColorCubeLogic()
        {
            GameHandler.instance.OnFallDownFinish.Add(this, ChangeColor);
        }

        public bool ChangeColor(CounterByReferance counter, bool ignoreCreationAndMove, List<Tile> repeatHitTiles)
        {
            if (ignoreCreationAndMove)
                return false;

            PlayObjectColor prevColor = this.SubType;

            // Redraws until the color differs from the current one, so at least two colors must be
            // possible. The +1 offset matches the view indexing Items with SubType − 1.
            while (prevColor == SubType)
            {
                SubType = (PlayObjectColor)(RandomManager.GetBoardCreationRandom(0, GameHandler.instance.MaxColor) + 1);
            }
            if (changeColorCubeUI != null)
            {
                changeColorCubeUI.StartCoroutine(changeColorCubeUI.ChangeColor(SubType, counter));
            }
            // Unlike the other fall-down handlers shown here, this one returns true and queues its
            // own tile for another pass.
            repeatHitTiles.Add(CurrentTile);
            return true;
        }

        protected override void OnDestroy(bool disableEvents)
        {
            GameHandler.instance.OnFallDownFinish.Remove(this);
            base.OnDestroy(disableEvents);
        }

        public override bool GetCanHitNeighbor()
        {
            return true;
        }

        public override bool CanBeUsedForShapesMatch()
        {
            return true;
        }

        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            changeColorCubeUI = GameObject.Instantiate(PrefabsReferance.instance.ChangeColorCube).GetComponent<ChangeColorCubeUI>();
            return changeColorCubeUI;
        }


    }
}
