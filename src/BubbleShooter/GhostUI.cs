/*
 * Scales the ghost's visual. ToggleState animates the ghost's tile over 0.2 seconds: each ball
 * there that allows ghost fading has its sprites' alpha eased toward a target, and its scale
 * pulses up to 110% and back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BubbleShooter
{
    public class GhostUI : BallBaseUI
    {
        public SpriteRenderer MainSprite;

        public override void OnCreate()
        {
            transform.localScale = GraphicHelper.GetScaleToBallSize(MainSprite.sprite);
            base.OnCreate();
        }


        /// <summary>
        /// Targets: the ghost itself fades to 0.2 when open and 0.6 when closed, and the other
        /// balls go to 1 when open and 0.2 when closed.
        /// </summary>
        public IEnumerator ToggleState(CounterByReferance counter,bool isOpen)
        {
            float startTime = Time.time;
            float normalize = 0f;
            float duration = 0.2f;
            float targetAlpha = isOpen ? 1f : 0.2f;
            // Only the closing direction spawns a creation effect at the ghost's position.
            if (!isOpen)
            {
                var effect = ReferanceHandler.Get(ReferanceHandler.instance.CreationEffect);
                effect.transform.SetParent(this.transform.parent);
                effect.transform.position = this.transform.position;
                effect.SetActive(true);
            }
            while (normalize < 1f)
            {
                // Not capped; Unity's Color.Lerp and Vector3.Lerp clamp t to 0..1, so the last
                // frame still lands on the target alpha and on normalScale.
                normalize = (Time.time - startTime) / duration;
                for (int i = 0; i < logicBase.CurrentTile.BallsInTile.Count; i++)
                {
                    if (!logicBase.CurrentTile.BallsInTile[i].CanBeAlphaByGhost())
                        continue;
                    if (logicBase.CurrentTile.BallsInTile[i] == logicBase)
                    {
                        targetAlpha = isOpen ? 0.2f : 0.6f;
                    }
                    else
                    {
                        targetAlpha = isOpen ? 1f : 0.2f;
                    }
                    var spriteRend = logicBase.CurrentTile.BallsInTile[i].GetUI().GetComponentsInChildren<SpriteRenderer>();
                    for (int j = 0; j < spriteRend.Length;j++)
                    {
                        // Each frame blends from the sprite's current color, so the alpha moves
                        // toward the target step by step, not along a fixed line.
                        var srcColor = spriteRend[j].color;
                        var destCol = srcColor;
                        destCol.a = targetAlpha;
                        spriteRend[j].color = Color.Lerp(srcColor, destCol, normalize);
                    }
                    // The pulse is based on normalScale, not the current scale, so each ball ends
                    // at its normal size.
                    var srcScale = logicBase.CurrentTile.BallsInTile[i].GetUI().normalScale;
                    var dstScale = srcScale * 1.1f;
                    // First half grows and second half shrinks; e.g. normalize 0.25 gives t 0.5
                    // (halfway to 1.1x), and 0.75 gives t 0.5 on the way back.
                    if (normalize < 0.5f)
                        logicBase.CurrentTile.BallsInTile[i].GetUI().transform.localScale 
                            = Vector3.Lerp(srcScale, dstScale, normalize * 2f);
                    else
                        logicBase.CurrentTile.BallsInTile[i].GetUI().transform.localScale
                            = Vector3.Lerp(dstScale, srcScale, (normalize * 2f) - 1f);
                }
                yield return 0;
            }
        }
    }
}
