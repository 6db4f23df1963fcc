/*
 * View for the ice machine. Init parents and scales it and caches the animator. OnHit maps the hit
 * count to a shake clip. CreateIce is the coroutine the logic starts when the machine fires. It
 * raises the counter, plays Shake3 and waits 0.6 s. It then launches one curved projectile per
 * target tile. Only the landing of the last projectile resets the animation, lowers the counter,
 * runs the action that places the ice and plays a second sound. With no targets the counter is
 * lowered at once and the action is skipped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
namespace MatchThreeTwo
{
    public class IceMachineUI : PlayObjectBaseUI
    {
        public SpriteRenderer MainSprite;
        Animator mator;
        public Sprite ProjectileSprite;
        public override void Init()
        {
            base.Init();
            transform.SetParent(Board.instance.BoardParent, false);
            transform.localScale = GraphicHelper.GetScaleToTileSize(MainSprite.sprite, 1f);
            gameObject.SetActive(true);
            mator = GetComponentInChildren<Animator>();
        }

        public void OnHit(int hitCount)
        {
            // Counts 2 and 3 share Shake2, and any value outside 0 to 3 leaves the current clip
            // playing.
            if (hitCount == 0)
                mator.Play("empty");
            if (hitCount == 1)
                mator.Play("Shake1");
            if (hitCount == 2)
                mator.Play("Shake2");
            if (hitCount == 3)
                mator.Play("Shake2");
        }

        public IEnumerator CreateIce(CounterByReferance counter, List<Tile> aroundTiles, System.Action action)
        {
            counter.counter++;
            mator.Play("Shake3");
            yield return new WaitForSeconds(0.6f);
            Audio.instance.playSound("BlockBlast2-icehit", 0.05f);
            // With no tiles no landing callback would ever lower the counter, so it is lowered
            // here to keep it balanced.
            if (aroundTiles.Count == 0)
            {
                counter.counter--;
            }
            for (int i = 0; i < aroundTiles.Count; i++)
            {
                // Every projectile is a new CurveSprite instance with a newly built child sprite,
                // and none is reused.
                GameObject curveObject = Instantiate(ReferanceHandler.instance.CurveSprite);
                GameObject Sprite = new GameObject();
                Sprite.transform.SetParent(curveObject.transform);
                Sprite.transform.localScale = GraphicHelper.GetScaleToTileSizeWorld(ProjectileSprite, 1f);
                Sprite.transform.localPosition = Vector3.zero;
                Sprite.SetActive(true);
                Sprite.AddComponent<SpriteRenderer>().sprite = ProjectileSprite;
                Sprite.GetComponent<SpriteRenderer>().sortingOrder = 3;
                curveObject.transform.position = transform.position;
                curveObject.transform.localScale = Vector3.one;
                var CurveLerp = curveObject.GetComponent<CurveLerp>();
                CurveLerp.bendMultiplyP = 0.5f;
                CurveLerp.bendMultiplyN = -1f;
                CurveLerp.duration = 0.6f;
                CurveLerp.startScale = 0.4f;
                CurveLerp.endScale = 1f;
                // A copy of i for the closure, since the loop variable is shared and would read
                // its final value when the callback runs.
                int index = i;
                CurveLerp.Show(aroundTiles[i].GetPosition(), true, () => {
                    // All projectiles start in the same frame with the same 0.6 s duration, so the
                    // last index is chosen to finish the sequence once.
                    if (index == aroundTiles.Count - 1)
                    {
                        mator.Play("empty");
                        counter.counter--;
                        action();
                        Audio.instance.playSound("BlockBlast2-icehit", 0.05f);
                    }
                });
                curveObject.SetActive(true);
            }
        }
    }
}
