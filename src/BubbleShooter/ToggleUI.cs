/*
 * Shows the toggle's state with sprite 1 for open and sprite 0 for closed. ToggleState swaps the
 * sprite and places a pooled creation effect at the ball, under the same parent, then ends after
 * one frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BubbleShooter
{
    public class ToggleUI : BallBaseUI
    {
        public SpriteRenderer MainSprite;
        public Sprite[] sprites;

        public override void OnCreate()
        {
            // Reads the initial state from the logic, so logicBase must be a ToggleLogic by the
            // time OnCreate runs.
            MainSprite.sprite = sprites[(logicBase as ToggleLogic).isOpen ? 1 : 0];
            transform.localScale = GraphicHelper.GetScaleToBallSize(MainSprite.sprite);
            base.OnCreate();
        }

        public IEnumerator ToggleState(CounterByReferance counter, bool isOpen)
        {
            MainSprite.sprite = sprites[isOpen ? 1 : 0];
            GameObject effect = ReferanceHandler.Get(ReferanceHandler.instance.CreationEffect);
            effect.transform.SetParent(transform.parent);
            effect.transform.position = transform.position;
            effect.SetActive(true);
            yield return null;
        }
    }
}
