/*
 * Draws the arm piece and removes arms one by one. OnHitArm turns a tile's offset from the centre
 * into one of eight arm objects, with positive Y as up. MoveArm shakes that arm, shrinks it to
 * nothing and hides it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MatchThreeTwo
{
    public class SquideUI : PlayObjectBaseUI
    {
        public GameObject armUpLeft, armUp, armUpRight, armRight,
            armDownRight, armDown, armDownLeft, armLeft;
        public override void Init()
        {
            base.Init();
            this.transform.SetParent(Board.instance.BoardParent, false);
            this.transform.localScale = GraphicHelper.GetScaleToTileSize(GetComponentInChildren<SpriteRenderer>().sprite);
            this.gameObject.SetActive(true);
        }
        /// <summary>
        /// Only the signs of the offsets matter; for example diffX = 1 and diffY = -1 picks
        /// armDownRight. The centre tile's zero offset matches no arm, so nothing animates.
        /// </summary>
        public void OnHitArm(Tile tile)
        {
            int diffX = tile.GetX() - objectLogic.CurrentTile.GetX();
            int diffY = tile.GetY() - objectLogic.CurrentTile.GetY();

            GameObject toMove = null;

            if (diffX > 0 && diffY > 0) toMove = armUpRight;
            if (diffX == 0 && diffY > 0) toMove = armUp;
            if (diffX < 0 && diffY > 0) toMove = armUpLeft;
            if (diffX > 0 && diffY == 0) toMove = armRight;
            if (diffX < 0 && diffY == 0) toMove = armLeft;
            if (diffX > 0 && diffY < 0) toMove = armDownRight;
            if (diffX == 0 && diffY < 0) toMove = armDown;
            if (diffX < 0 && diffY < 0) toMove = armDownLeft;

            if (toMove == null)
                return;

            StartCoroutine(MoveArm(toMove));
        }

        private IEnumerator MoveArm(GameObject arm)
        {
            arm.GetComponent<Animator>().Play("Shake3");

            yield return new WaitForSeconds(0.3f);

            // Turns off the animator after the shake so it cannot override the scale being shrunk
            // below.
            arm.GetComponent<Animator>().enabled = false;
            float startTime = Time.time;
            float normalize = 0;
            float duration = 0.2f;
            while (normalize < 1f)
            {
                normalize = (Time.time - startTime) / duration;
                normalize = normalize > 1 ? 1 : normalize;
                // Lerps from the current scale each frame rather than a fixed start, so the shrink
                // is front-loaded and reaches zero when normalize hits 1 after 0.2 s.
                arm.transform.localScale = Vector3.Lerp(arm.transform.localScale, Vector3.zero, normalize);
                yield return null;
            }
            arm.SetActive(false);
        }
    }
}
