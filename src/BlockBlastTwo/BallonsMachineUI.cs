/*
 * Animates a balloon machine spawning a balloon: it wiggles, waits its turn, sends a balloon
 * sprite along a curve to the target tile, and runs the replace action on arrival.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BlockBlastTwo
{
    public class BallonsMachineUI : PlayObjectBaseUI
    {
        public SpriteRenderer MainSprite;
        private Animator mator;
        public Transform firePos;

        public override void Init()
        {
            base.Init();
            transform.SetParent(Board.instance.BoardParent, false);
            transform.localScale = GraphicHelper.GetScaleToTileSize(MainSprite.sprite);
            gameObject.SetActive(true);

            mator = GetComponentInChildren<Animator>();
        }

        public IEnumerator CreateBalloon(CounterByReferance counter, Tile tile, Action action, int subType, int delayIndex)
        {
            // The counter is raised at the start and lowered only in the landing callback, so it
            // covers the whole wiggle, wait and flight.
            counter.counter++;
            mator.Play("Wiggle");
            yield return new WaitForSeconds(0.3f);
            // Stagger added after the 0.3 second wiggle: delayIndex 2 launches at 0.7 seconds.
            yield return new WaitForSeconds(delayIndex * 0.2f);
            mator.Play("empty");

            Audio.instance.playSound("BlockBlast2-bubblepop", 0.05f);
            GameObject effectClone = Instantiate(ReferanceHandler.instance.CurveSprite);

            GameObject copy = new GameObject();
            copy.transform.SetParent(effectClone.transform);
            copy.transform.localScale = GraphicHelper.GetScaleToTileSizeWorld(ReferanceHandler.instance.Bubble);
            copy.transform.localPosition = Vector3.zero;
            copy.SetActive(true);
            // subType is the color's integer value, so a value of 1 picks Ballons[0]; the scale
            // still comes from the bubble sprite.
            copy.AddComponent<SpriteRenderer>().sprite = ReferanceHandler.instance.Ballons[subType - 1];
            copy.GetComponent<SpriteRenderer>().sortingOrder = 3;

            effectClone.transform.position = firePos.position;
            effectClone.transform.localScale = Vector3.one;
            CurveLerp lerp = effectClone.GetComponent<CurveLerp>();
            lerp.bendMultiplyP = 0.5f;
            lerp.bendMultiplyN = -1f;
            lerp.duration = 0.6f;
            // The balloon grows from 0.4 to full scale over the 0.6 second flight.
            lerp.startScale = 0.4f;
            lerp.endScale = 1f;
            lerp.Show(tile.GetPosition(), true, () =>
            {
                action.Invoke();
                counter.counter--;
            });
            effectClone.SetActive(true);
        }
    }
}
