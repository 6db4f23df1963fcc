using UnityEngine;
using UnityEngine.UI;

namespace BlockBlastTwo
{
    /// <summary>
    /// Ordinary cubes can hit their neighbours and have a spread priority of 2.
    /// </summary>
    public class NormalCubeLogic : PlayObjectBaseLogic
    {
        public override bool GetCanHitNeighbor()
        {
            return true;
        }

        public override int GetSpreadPriority()
        {
            return 2;
        }
    }
}
