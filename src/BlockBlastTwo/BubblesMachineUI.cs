/*
 * Animates a bubble machine firing a bubble along a curve to a tile. The creation action runs on
 * landing. CreateBubble raises the counter at the start and lowers it in the landing callback, so
 * anything waiting on the counter waits for the bubble to land. The animator is fetched in Init,
 * which therefore has to run first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace BlockBlastTwo
{
    public class BubblesMachineUI : PlayObjectBaseUI
    {
        public SpriteRenderer MainSprite;
        Animator mator;
        public Transform firePos;

        public override void Init()
        {
            base.Init();
            transform.SetParent(Board.instance.BoardParent, false);

            transform.localScale =
                GraphicHelper.GetScaleToTileSize(MainSprite.sprite, sizeMultiplyVal: 1);

            gameObject.SetActive(true);

            mator = GetComponentInChildren<Animator>();
        }

        public IEnumerator CreateBubble(CounterByReferance counter, Tile tile,System.Action action,int delayIndex)
        {
            counter.counter++;
            mator.Play("Wiggle");
            // Total wait is delayIndex × 0.2 s + 0.3 s. The third machine (delayIndex 2) fires
            // after 0.7 s.
            yield return new WaitForSeconds(delayIndex * 0.2f);
            yield return new WaitForSeconds(0.3f);
            mator.Play("empty");

            Audio.instance.playSound("BlockBlast2-bubblepop", 0.05f);
            GameObject effectClone = Instantiate(ReferanceHandler.instance.CurveSprite);

            // The bubble sprite sits on a child object scaled to tile size. That lets the curve
            // scale the parent from 0.4 to 1 over 0.6 s.
            GameObject copy = new GameObject();
            copy.transform.SetParent(effectClone.transform);
            copy.transform.localScale = GraphicHelper.GetScaleToTileSizeWorld(ReferanceHandler.instance.Bubble, sizeMultiplyVal: 1);
            copy.transform.localPosition = Vector3.zero;
            copy.SetActive(true);
            copy.AddComponent<SpriteRenderer>().sprite = ReferanceHandler.instance.Bubble;
            copy.GetComponent<SpriteRenderer>().sortingOrder = 3;

            effectClone.transform.position = firePos.position;
            effectClone.transform.localScale = Vector3.one;

            CurveLerp curveLerp = effectClone.GetComponent<CurveLerp>();
            curveLerp.bendMultiplyP = 0.5f;
            curveLerp.bendMultiplyN = -1f;
            curveLerp.duration = 0.6f;
            curveLerp.startScale = 0.4f;
            curveLerp.endScale = 1;

            // action creates the real bubble on the target tile. The counter is released only
            // afterwards.
            curveLerp.Show(tile.GetPosition(),true,()=> {           
                action();
                counter.counter--;
            });       

            effectClone.SetActive(true);
        }
    }
}
