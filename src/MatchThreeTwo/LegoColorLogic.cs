/*
 * Handles the logic for a coloured block that cannot be touched, does not fall, and can be hit by
 * neighbours through the same-colour hit type. Its visuals come from the LegoColor prefab.
 */
using UnityEngine;
namespace MatchThreeTwo
{
public class LegoColorLogic : PlayObjectBaseLogic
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


    public override CanBeHitTypes GetCanBeHitType()
    {
        return CanBeHitTypes.SAME_COLOR;
    }
 

    public override PlayObjectBaseUI CreatePlayObjectUI()
    {
        return GameObject.Instantiate(PrefabsReferance.instance.LegoColor).GetComponent<PlayObjectBaseUI>();
    }

}
}
