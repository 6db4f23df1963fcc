/*
 * Animates one bubble-machine launch. The machine wiggles, waits a staggered delay, then sends a
 * bubble sprite along a curve from the fire position to the target tile. The supplied action,
 * which creates the real bubble, runs only when the curve finishes.
 */
using System.Collections;
using UnityEngine;

namespace MatchThreeTwo
{
    public class BubblesMachineUI : PlayObjectBaseUI
    {
        public SpriteRenderer MainSprite;
        Animator mator;
        public Transform firePos;
        public override void Init()
        {
            base.Init();

            this.transform.SetParent(Board.instance.BoardParent, false);
            this.transform.localScale = GraphicHelper.GetScaleToTileSize(MainSprite.sprite, 1.0f);
            this.gameObject.SetActive(true);
            mator = GetComponentInChildren<Animator>();
        }
        public IEnumerator CreateBubble(CounterByReferance counter, Tile tile, System.Action action, int delayIndex)
        {
            // The shared counter stays raised from here until the bubble lands in the completion
            // callback.
            counter.counter += 1;
            mator.Play("Wiggle");
            // Total wait before the shot is delayIndex × 0.2 + 0.3 seconds; for example, delay
            // index 2 launches after 0.7 s.
            yield return new WaitForSeconds(delayIndex * .2f);
            yield return new WaitForSeconds(.3f);
            mator.Play("empty");
            Audio.instance.playSound("BlockBlast2-bubblepop" );
            var effectClone = GameObject.Instantiate(ReferanceHandler.instance.CurveSprite);

            // Builds a bare sprite object under the curve effect so the effect carries a bubble
            // image scaled to one tile.
            GameObject copy = new GameObject();
            copy.transform.SetParent(effectClone.transform);
            copy.transform.localScale = GraphicHelper.GetScaleToTileSizeWorld(ReferanceHandler.instance.Bubble, 1f);
            copy.transform.localPosition = Vector3.zero;
            copy.SetActive(true);
            copy.AddComponent<SpriteRenderer>().sprite = ReferanceHandler.instance.Bubble;
            copy.GetComponent<SpriteRenderer>().sortingOrder = 3;

            effectClone.transform.position = firePos.position;
            effectClone.transform.localScale = Vector3.one;

            CurveLerp lerp = effectClone.GetComponent<CurveLerp>();
            lerp.bendMultiplyP = 0.5f;
            lerp.bendMultiplyN = -1;
            lerp.duration = .6f;
            lerp.startScale = 0.4f;
            lerp.endScale = 1;

            lerp.Show(tile.GetPosition(), true, () =>
            {
                action();
                counter.counter -= 1;
            });
            effectClone.SetActive(true);
        }
    }
}
