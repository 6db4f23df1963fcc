/*
 * A cube that picks a new random color each time the board finishes falling, unless creation and
 * moves are being ignored. It can hit its neighbors. The handler is registered in the constructor,
 * so GameHandler.instance must exist when the logic is created.
 */
using System.Collections.Generic;
using UnityEngine;


namespace BlockBlastTwo
{
    public class ChangeColorCubeLogic : PlayObjectBaseLogic
    {
        ChangeColorCubeUI changeColorCubeUI;
        public ChangeColorCubeLogic() : base()
        {
            GameHandler.instance.OnFallDownFinish.Add(this, ChangeColor);
        }

        public bool ChangeColor(CounterByReferance counter,bool ignoreCreationAndMove, List<Tile> repeatHitTiles)
        {
            if (ignoreCreationAndMove)
            {
                return false;
            }

            PlayObjectColor subTypeT = SubType; 
            // Redraws until the color differs from the old one. The +1 keeps values off 0, since
            // colors here start at 1.
            while(subTypeT == SubType)
            {
                SubType = (PlayObjectColor)(RandomManager.GetBoardCreationRandom(0, GameHandler.instance.MaxColor) + 1);
            }

            // The logic's color changes even without a view. The view just catches up through its
            // coroutine.
            if (changeColorCubeUI != null)
            {
                changeColorCubeUI.StartCoroutine(changeColorCubeUI.ChangeColor(SubType,counter));
            }
            return false;
        }

        public override bool GetCanHitNeighbor()
        { 
            return true;
        }


        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            GameObject clone =
                 Object.Instantiate(PrefabsReferance.instance.ChangeColorCube);
            changeColorCubeUI = clone.GetComponent<ChangeColorCubeUI>(); 
            return changeColorCubeUI;
        }
    }
}
