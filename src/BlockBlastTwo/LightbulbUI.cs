/*
 * Switches the bulb's Animator between on and off. Init must run first because it fetches the
 * Animator.
 */
using UnityEngine;

namespace BlockBlastTwo
{
    public class LightbulbUI : PlayObjectBaseUI
    {
        public SpriteRenderer MainSprite;

        Animator mator;

        public override void Init()
        {
            base.Init();

            transform.SetParent(Board.instance.BoardParent, false);
            transform.localScale = GraphicHelper.GetScaleToTileSize(MainSprite.sprite);

            BreakEffect.instance.Cache(MainSprite.sprite);

            gameObject.SetActive(true);

            mator = GetComponentInChildren<Animator>();
        }

        public void ToggleState(int hitTurns)
        {
            // Only 0 and exactly hitTurnsMax change the animation, so later counts such as 4 or 5
            // leave it as it is.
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
