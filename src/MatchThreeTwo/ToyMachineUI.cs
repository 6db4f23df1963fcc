/*
 * The visual side of the toy machine. It sits on the board at one-tile size, plays a shake clip
 * for each hit level and fires a projectile at a target tile. ShootProjectile raises the shared
 * counter for its whole run and waits for a rise effect to finish. It then flies a one-tile
 * projectile sprite along a curve to the tile, and only on landing lowers the counter, resets the
 * shake and runs the callback it was given.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MatchThreeTwo
{
    public class ToyMachineUI : PlayObjectBaseUI
    {
        public SpriteRenderer MainSprite;
        public GameObject projectileObj;
        public Sprite projectile;
        private Animator mator;

        public override void Init()
        {
            base.Init();
            transform.SetParent(Board.instance.BoardParent, false);
            transform.localScale = GraphicHelper.GetScaleToTileSize(MainSprite.sprite, 1);
            gameObject.SetActive(true);
            mator = GetComponentInChildren<Animator>();
        }

        public void Shake(int hitCount)
        {
            // Levels above three are clamped, so hit 5 plays "Shake3". Zero plays "empty", which
            // ShootProjectile uses to reset the machine after a shot.
            hitCount = hitCount > 3 ? 3 : hitCount;
            mator.Play(hitCount > 0 ? ("Shake" + hitCount) : "empty");
        }

        public IEnumerator ShootProjectile(Tile tile, CounterByReferance counter, Action action)
        {
            // The counter is raised first so that anything waiting on it sees the shot as in
            // progress until it is lowered after landing.
            counter.counter++;
            bool projectileArrive = false;

            Audio.instance.playSound("BlockBlast2-bubblepop", 0.05f);

            CounterByReferance jumpCounter = new CounterByReferance();
            GameHandler.instance.StartCoroutine(GameHandler.instance.RaiseEffect
                (projectileObj, transform.position, jumpCounter));

            // Polls once per frame until the rise effect reports that its own counter has
            // finished.
            while (!jumpCounter.IsFinish())
                yield return null;

            Vector3 curveSpinTo = tile.GetPosition();
            GameObject effect = GameObject.Instantiate(ReferanceHandler.instance.CurveSprite);
            // The curve starts one and a half tiles above the machine.
            effect.transform.position = transform.position + new Vector3(0, Board.instance.GetWorldTileSize() * (3f / 2f), 0);
            effect.transform.localScale = Vector3.one;
            // An empty child object is created to hold the projectile sprite, scaled to one tile
            // in world space and drawn at sorting order 4.
            GameObject copy = new GameObject();
            copy.transform.SetParent(effect.transform);
            copy.transform.localScale = GraphicHelper.GetScaleToTileSizeWorld(projectile, 1);
            copy.transform.localPosition = Vector3.zero;
            copy.SetActive(true);
            copy.AddComponent<SpriteRenderer>().sprite = projectile;
            copy.GetComponent<SpriteRenderer>().sortingOrder = 4;
            CurveLerp curveLerp = effect.GetComponent<CurveLerp>();
            curveLerp.duration = 0.5f;
            curveLerp.bendMultiplyP = 0.5f;
            curveLerp.bendMultiplyN = 0.5f;
            // The landing callback only sets a flag; the loop below waits for it frame by frame
            // before finishing the shot.
            curveLerp.Show(curveSpinTo, true, () =>
            {
                projectileArrive = true;
            });

            while (!projectileArrive)
                yield return null;

            counter.counter--;
            Shake(0);
            action();
        }
    }
}
