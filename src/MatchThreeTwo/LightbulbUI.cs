/*
 * Draws a lightbulb and switches its animator between on and off from the logic's turn count.
 */
using UnityEngine;
namespace MatchThreeTwo
{
public class LightbulbUI : PlayObjectBaseUI
{
    public SpriteRenderer MainSprite;

    private Animator mator;
    public override void Init()
    {
        base.Init();
        this.transform.SetParent(Board.instance.BoardParent, false);
        this.transform.localScale = GraphicHelper.GetScaleToTileSize(MainSprite.sprite, 1);
        gameObject.SetActive(true);
        mator = GetComponentInChildren<Animator>();
    }   
    public void ToggleState(int hitTurns)
    {
        // Only 0 and exactly the maximum change the state, so the counts in between leave the bulb
        // on.
        if (hitTurns == 0)
        {
            mator.Play("on");
        }
        else if (hitTurns == LightbulbLogic.hitTurnsMax)
        {
            mator.Play("off");
        }
    }
}
}
