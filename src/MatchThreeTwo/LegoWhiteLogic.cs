/*
 * Handles the logic for a white block that cannot be touched, does not fall, and can be hit by
 * neighbours. Its visuals come from the LegoWhite prefab.
 */
using UnityEngine;
namespace MatchThreeTwo
{
public class LegoWhiteLogic : PlayObjectBaseLogic
{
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
        return GameObject.Instantiate(PrefabsReferance.instance.LegoWhite).GetComponent<PlayObjectBaseUI>();
    }

}
}
