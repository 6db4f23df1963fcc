/*
 * Handles the logic for a lightbulb with two lives. A hit resets a turn counter to 0 and switches
 * the bulb on. Each finished move adds one to the counter, and when it reaches three, lives are
 * restored to 2 and the bulb shows off. The move-finish handler is attached in OnCreate and
 * detached in OnDestroy.
 */
using UnityEngine;
namespace MatchThreeTwo
{
public class LightbulbLogic : PlayObjectBaseLogic
{
    private LightbulbUI uiObject;

    private int hitTurns;
    public const int hitTurnsMax = 3;
    public override void OnCreate()
    {
        // Starting at the maximum means the bulb begins in the off state.
        hitTurns = hitTurnsMax;
        base.OnCreate();
        GameHandler.instance.OnMoveFinishEvent += OnMoveFinish;
        objectLives = 2;
    }

    private void OnMoveFinish()
    {
        // The counter keeps growing past the maximum, so lives are reset to 2 after every later
        // move until the next hit.
        hitTurns++;
        if (uiObject != null)
        {
            uiObject.ToggleState(hitTurns);
        }
        if (hitTurns >= hitTurnsMax)
        {
            objectLives = 2;
        }
    }

    public override bool GetCanBeHitByNeighbor()
    {
        return true;
    }

    public override bool GetIsFallDownVerticalOnly()
    {
        return true;
    }

    public override PlayObjectBaseUI CreatePlayObjectUI()
    {
        uiObject = GameObject.Instantiate(PrefabsReferance.instance.Lightbulb).GetComponent<LightbulbUI>();
        return uiObject;
    }
    public override void OnHit(HitTreeData hitter, CounterByReferance counter, bool ignoreCreation)
    {
        hitTurns = 0;
        if (uiObject != null)
        {
            uiObject.ToggleState(hitTurns);
        }
        base.OnHit(hitter, counter, ignoreCreation);
    }

    protected override void OnDestroy(bool disableEvents)
    {
        GameHandler.instance.OnMoveFinishEvent -= OnMoveFinish;
        base.OnDestroy(disableEvents);
    }
}
}
