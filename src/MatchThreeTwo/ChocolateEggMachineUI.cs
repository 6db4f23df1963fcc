/*
 * Shows the chocolate-egg machine. Shake plays an animation and reveals one more loaded egg per
 * hit, capped at 3, while Shake(0) clears them. ShootProjectile fires one curved projectile per
 * selected tile from the matching egg, running the paired action on landing. It holds the shared
 * counter raised until the last projectile lands, then restores the animator and empties the eggs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MatchThreeTwo
{
    public class ChocolateEggMachineUI : PlayObjectBaseUI
    {
        public SpriteRenderer MainSprite;
        public Sprite projectile;

        /// <summary>
        /// At least three entries are needed: Shake uses up to eggs[2], and ShootProjectile uses
        /// one egg per selected tile.
        /// </summary>
        public GameObject[] eggs;
        Animator mator;

        public override void Init()
        {
            base.Init();
            this.transform.SetParent(Board.instance.BoardParent, false);
            this.transform.localScale = GraphicHelper.GetScaleToTileSize(MainSprite.sprite, 1.0f);
            this.gameObject.SetActive(true);
            mator = GetComponentInChildren<Animator>();
        }

        public void Shake(int hitCount)
        {
            // Clamped so extra hits replay the full state; hitCount 5 plays "egg3" and shows
            // eggs[2].
            hitCount = hitCount > 3 ? 3 : hitCount;
            mator.Play(hitCount > 0 ? "egg" + hitCount : "empty");
            if (hitCount == 0)
            {
                for (int i = 0; i < eggs.Length; i++)
                {
                    eggs[i].SetActive(false);
                }
            }
            else
            {
                eggs[hitCount - 1].SetActive(true);
            }
        }

        public IEnumerator ShootProjectile(List<Tile> selectedTiles, CounterByReferance counter, List<System.Action> actions)
        {
            counter.counter += 1;
            bool projectileArrive = false;
            yield return new WaitForSeconds(.3f);
            // The animator is paused during the shot so the eggs' activation below is not
            // overridden, and it is re-enabled at the end.
            mator.enabled = false;
            for (int i = 0; i < eggs.Length; i++)
            {
                eggs[i].SetActive(true);
            }
            
            for (int i = 0; i < selectedTiles.Count; i++)
            {
                // Waits grow with i, so launches fall at 0.3, 0.5 and 0.9 s for three tiles.
                yield return new WaitForSeconds(i * 0.2f);

                eggs[i].SetActive(false);
                Audio.instance.playSound("BlockBlast2-bubblepop");

                Vector3 curveSpinTo = selectedTiles[i].GetPosition();

                GameObject effect = GameObject.Instantiate(ReferanceHandler.instance.CurveSprite);
                effect.transform.position = eggs[i].transform.position;

                effect.transform.localScale = Vector3.one;

                GameObject copy = new GameObject();
                copy.transform.SetParent(effect.transform);
                copy.transform.localScale = GraphicHelper.GetScaleToTileSizeWorld(projectile, 1f);
                copy.transform.localPosition = Vector3.zero;
                copy.SetActive(true);
                copy.AddComponent<SpriteRenderer>().sprite = projectile;
                copy.GetComponent<SpriteRenderer>().sortingOrder = 4;

                CurveLerp curveLerp = effect.GetComponent<CurveLerp>();
                curveLerp.endScale = 1;
                curveLerp.startScale = 0.4f;
                curveLerp.duration = 0.8f;
                curveLerp.bendMultiplyP = 0.3f;
                curveLerp.bendMultiplyN = 0.3f;
                // Copied so each callback runs its own action and not the loop's final index.
                int index = i;
                curveLerp.Show(curveSpinTo, true, () =>
                {
                    actions[index]();                   
                    // Only the last projectile releases the wait below; all projectiles share a
                    // 0.8 s duration, and it launches last.
                    if (index == selectedTiles.Count - 1)
                    {
                        projectileArrive = true;
                    }
                });
            }

            while (!projectileArrive)
            {
                yield return null;
            }
            counter.counter -= 1;
            mator.enabled = true;
            Shake(0);
        }
    }
}
