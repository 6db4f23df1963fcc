/*
 * Shows the pink candy: it shakes through its Animator when hit and animates the jump to a new
 * tile. ShootProjectile raises the shared counter, switches to the candy sprite, plays sounds and
 * lifts every child renderer by 8. It then launches a curve sprite toward the target, and while
 * HackTrack is set, LateUpdate pins the candy to that sprite. On arrival it runs the logic's
 * callback, restores sorting, snaps to its current tile's board position and lowers the counter.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
namespace MatchThreeTwo
{

    public class PinkCandyUI : PlayObjectBaseUI
    {
        public SpriteRenderer MainSprite;
        public Sprite CandySprite;

        /// <summary>
        /// Set in Init, so Shake and ShootProjectile need Init to have run first.
        /// </summary>
        Animator mator;

        Transform HackTrack;


        public override void Init()
        {
            base.Init();
            transform.SetParent(Board.instance.BoardParent, false);
            transform.localScale = GraphicHelper.GetScaleToTileSize(MainSprite.sprite, 1f);
            gameObject.SetActive(true);
            mator = GetComponentInChildren<Animator>();
        }


        public void Shake()
        {
            mator.Play("Shake3");
        }

        public IEnumerator ShootProjectile(Tile selectedTile, CounterByReferance counter, Action action)
        {
            counter.counter++;
            bool projectileArrive = false;
            mator.Play("empty");
            MainSprite.sprite = CandySprite;
            Audio.instance.playSound("BlockBlast2-chocolateegg", 0.05f);
            Audio.instance.playSound("BlockBlast2-bubblepop", 0.05f);
            // The list includes inactive renderers, and the same array is used to take the 8 back
            // off, so both changes hit exactly the same renderers.
            SpriteRenderer[] myChilds = GetComponentsInChildren<SpriteRenderer>(true);
            foreach (SpriteRenderer myChild in myChilds)
            {
                myChild.sortingOrder += 8;
            }
            Vector3 curveSpinTo = selectedTile.GetPosition();
            GameObject effect = UnityEngine.Object.Instantiate(ReferanceHandler.instance.CurveSprite);
            HackTrack = effect.transform;
            effect.transform.position = transform.position;
            effect.transform.localScale = Vector3.one;
            CurveLerp curveLerp = effect.GetComponent<CurveLerp>();
            curveLerp.endScale = 1;
            curveLerp.startScale = .4f;
            curveLerp.duration = 0.3f;
            curveLerp.bendMultiplyP = 0.3f;
            curveLerp.bendMultiplyN = 0.3f;
            // The arrival callback only sets the local flag; the loop below checks it once a
            // frame.
            curveLerp.Show(curveSpinTo, true, () => { projectileArrive = true; });
            while (!projectileArrive)
                yield return null;
            HackTrack = null;
            action();
            foreach (SpriteRenderer myChild in myChilds)
            {
                myChild.sortingOrder -= 8;
            }
            // The callback has called SetTile by now, so CurrentTile is the target tile and the
            // candy snaps to that cell.
            transform.localPosition = GraphicHelper.GetPositionInBoardLocal(objectLogic.CurrentTile.GetX(), objectLogic.CurrentTile.GetY());

            counter.counter--;
        }

        /// <summary>
        /// Runs after Update each frame, so the candy follows the curve sprite's latest position
        /// while the projectile flies.
        /// </summary>
        private void LateUpdate()
        {
            if (HackTrack != null)
                transform.position = HackTrack.position;
        }
    }
}
