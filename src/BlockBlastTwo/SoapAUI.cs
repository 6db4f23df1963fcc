/*
 * Draws the soap and, in CreateBubble, flies a bubble sprite from the soap to the target tile
 * along a CurveLerp, destroying the soap as the flight starts. The shared counter goes up when the
 * flight starts and down in the arrival callback, after the bubble object is created, so it counts
 * the flight as pending work.
 */
using System;
using UnityEngine;
namespace BlockBlastTwo
{
    public class SoapAUI : PlayObjectBaseUI
    {
        public SpriteRenderer MainSprite;
        public override void Init()
        {
            base.Init();
            transform.SetParent(Board.instance.BoardParent, false);
            transform.localScale = GraphicHelper.GetScaleToTileSize(MainSprite.sprite);
            gameObject.SetActive(true);
        }
        /// <summary>
        /// The bubble grows from 0.4 to full scale over 0.6 s. Its arrival runs action first, then
        /// decrements the counter.
        /// </summary>
        public void CreateBubble(CounterByReferance counter, Tile tile, Action action)
        {
            counter.counter++;
            GameObject line = GameObject.Instantiate(ReferanceHandler.instance.CurveSprite);
            GameObject copy = new GameObject();
            copy.transform.SetParent(line.transform);
            // Uses the world-space tile scale, since the copy's parent is a CurveSprite clone
            // placed in world space.
            copy.transform.localScale = GraphicHelper.GetScaleToTileSizeWorld(ReferanceHandler.instance.Bubble);
            copy.transform.localPosition = Vector3.zero;
            copy.SetActive(true);
            copy.AddComponent<SpriteRenderer>().sprite = ReferanceHandler.instance.Bubble;
            copy.GetComponent<SpriteRenderer>().sortingOrder = 3;
            line.transform.position = this.transform.position;
            line.transform.localScale = Vector3.one;
            CurveLerp curveLerp = line.GetComponent<CurveLerp>();
            curveLerp.bendMultiplyP = 0.5f;
            curveLerp.bendMultiplyN = -1;
            curveLerp.duration = 0.6f;
            curveLerp.startScale = 0.4f;
            curveLerp.endScale = 1f;
            curveLerp.Show(tile.GetPosition(), true, new Action(() => { action(); counter.counter--; }));
            line.SetActive(true);
            // The soap is destroyed right away; the flight lives on its own CurveSprite clone.
            objectLogic.DestroySelfDisableEffect(true, false);
            Audio.instance.playSound("BlockBlast2-bubblepop", 0.05f);
        }

    }
}
