/*
 * Animates a ball machine: Shake maps a hit count to one of three shake clips, and ShootProjectile
 * fires one curved projectile per selected tile, running that tile's replace action when it lands.
 * ShootProjectile keeps the shared counter raised from its start until the last projectile lands,
 * then returns the machine to its idle clip.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BlockBlastTwo
{
    public class BallMachineUI : PlayObjectBaseUI
    {
        public SpriteRenderer MainSprite;
        public Sprite projectile;
        public Transform firePos;
        private Animator mator;

        public override void Init()
        {
            base.Init();
            transform.SetParent(Board.instance.BoardParent, false);
            transform.localScale = GraphicHelper.GetScaleToTileSize(MainSprite.sprite);
            gameObject.SetActive(true);

            mator = GetComponentInChildren<Animator>();
        }


        public void Shake(int hitCount)
        {
            // Counts above three reuse the strongest clip, so 5 plays "Shake3", while 0 plays
            // "empty".
            hitCount = hitCount > 3 ? 3 : hitCount;
            mator.Play(hitCount > 0 ? "Shake" + hitCount : "empty");
        }

        public IEnumerator ShootProjectile(List<Tile> selectedTiles, CounterByReferance counter, List<Action> actions)
        {
            counter.counter++;
            bool projectileArrive = false;
            for (int i = 0; i < selectedTiles.Count; i++)
            {
                // The delays add up: waits of 0, 0.2 and 0.4 seconds launch three projectiles at
                // 0, 0.2 and 0.6 seconds.
                yield return new WaitForSeconds(i * 0.2f);
                Audio.instance.playSound("BlockBlast2-bubblepop", 0.05f);

                Vector3 curveSpinTo = selectedTiles[i].GetPosition();
                GameObject effect = Instantiate(ReferanceHandler.instance.CurveSprite);
                effect.transform.position = firePos.position;
                effect.transform.localScale = Vector3.one;

                // The projectile sprite sits on a child object, so it is scaled to a tile
                // independently of the curve effect's unit scale.
                GameObject copy = new GameObject();
                copy.transform.SetParent(effect.transform);
                copy.transform.localScale = GraphicHelper.GetScaleToTileSizeWorld(projectile);
                copy.transform.localPosition = Vector3.zero;
                copy.SetActive(true);
                copy.AddComponent<SpriteRenderer>().sprite = projectile;
                copy.GetComponent<SpriteRenderer>().sortingOrder = 4;

                CurveLerp curveLerp = effect.GetComponent<CurveLerp>();
                curveLerp.duration = 0.8f;
                curveLerp.bendMultiplyP = 0.3f;
                curveLerp.bendMultiplyN = 0.3f;
                // Copy of i for the callback, because a for-loop variable is shared by all of its
                // closures.
                int index = i;
                curveLerp.Show(curveSpinTo, true, () =>
                {
                    actions[index].Invoke();
                    // Only the last projectile's callback ends the wait below; earlier ones were
                    // launched sooner with the same 0.8 second flight.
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

            counter.counter--;
            Shake(0);
        }
    }
}
