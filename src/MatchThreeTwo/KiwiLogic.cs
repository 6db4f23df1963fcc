/*
 * Handles the logic for a kiwi with three lives. After the kiwi is hit, the next settled board
 * creates a new kiwi on a random neighbour that is occupied only by normal cubes. The neighbour's
 * main object is removed, the new kiwi takes this kiwi's remaining lives, and its graphic is
 * redrawn. The original kiwi is not removed. It stops listening for the event when it is hit at
 * one life.
 */
using UnityEngine;
using System.Collections.Generic;
namespace MatchThreeTwo
{
public class KiwiLogic : PlayObjectBaseLogic
{
    public KiwiUI uiObject;

    private bool gotHit;
    

    public override void OnCreate()
    {
        base.OnCreate();
        // KiwiUI indexes FrontLayers by lives − 1, so there must be at least three sprites.
        objectLives = 3;
        GameHandler.instance.OnFallDownFinish.Add(this, OnFallDownFinish);
    }

    private bool OnFallDownFinish(CounterByReferance counter, bool ignoreCreationAndMove, List<Tile> repeatHitTiles)
    {
        if (ignoreCreationAndMove || objectLives == 0 || !gotHit)
        {
            return false;
        }

        List<Tile> options = new List<Tile>();
        options.AddRange(CurrentTile.Neighbors);
        for (int i = options.Count - 1; i >= 0; i--)
        {
            Tile option = options[i];
            // Unlike jelly, a kiwi skips empty tiles. This keeps GetMainObject below from being
            // called on a tile with nothing in it.
            if (option.ObjectsInTile.Count == 0){
                options.RemoveAt(i);
                continue;
            }
            for (int j = option.ObjectsInTile.Count - 1; j >= 0; j--)
            {
                if (option.ObjectsInTile[j].MainType != PlayObjectType.NORMAL_CUBE){
                    options.RemoveAt(i);
                    break;
                }
            }
        }
        
        if (options.Count == 0)
        {
            return false;
        }

        // The flag is cleared only when a kiwi is created, so an unused hit carries over to the
        // next settle.
        gotHit = false;
        Tile selected = options[RandomManager.GetRandom(0, options.Count)];
        selected.GetMainObject().DestroySelfDisableEffect(true, true);

        KiwiLogic newKiwi = Board.instance.CommonCreateNewPlayObject(selected,
            PlayObjectType.KIWI,
            PlayObjectColor.NON, false, true) as KiwiLogic;

        // The new kiwi gets the same life count. UpdateGraphic then redraws its sprite for that
        // count and plays a creation effect.
        newKiwi.objectLives = objectLives;
        if (newKiwi.uiObject != null){
            newKiwi.uiObject.UpdateGraphic();
        }
        if (uiObject != null){
            uiObject.Shake(false);
        }
        return true;
    }
    
    public override bool GetCanBeHitByNeighbor()
    {
        return true;
    }

    public override PlayObjectBaseUI CreatePlayObjectUI()
    {
        uiObject = GameObject.Instantiate(PrefabsReferance.instance.Kiwi).GetComponent<KiwiUI>();
        return uiObject;
    }

    public override void OnHit(HitTreeData hitter, CounterByReferance counter, bool ignoreCreation)
    {
        gotHit = true;
        if (uiObject != null)
        {
            uiObject.Shake(true);
        }
        // The hit taken at one life unsubscribes before the base handling, so this kiwi never
        // spreads again after that point.
        if (objectLives == 1)
        {
            GameHandler.instance.OnFallDownFinish.Remove(this);
        }
        base.OnHit(hitter, counter, ignoreCreation);
    }

}
}
