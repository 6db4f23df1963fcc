/*
 * Displays the squid piece with eight arm objects and removes the arm matching a cleared tile.
 * OnHitArm picks an arm from the signs of the tile's offset from the piece. MoveArm then shakes
 * that arm, shrinks it to zero and hides it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;


namespace BlockBlastTwo
{
    public class SquideUI : PlayObjectBaseUI
    {
        public GameObject armUpLeft;
        public GameObject armUp;
        public GameObject armUpRight;
        public GameObject armRight;
        public GameObject armDownRight;
        public GameObject armDown;
        public GameObject armDownLeft;
        public GameObject armLeft;
        public override void Init()
        {
            base.Init();
            transform.SetParent(Board.instance.BoardParent, false);
            transform.localScale = GraphicHelper.GetScaleToTileSize(GetComponentInChildren<SpriteRenderer>().sprite);
            BreakEffect.instance.Cache(GetComponentInChildren<SpriteRenderer>().sprite);
            gameObject.SetActive(true);
        }

        public void OnHitArm(Tile tile)
        {
            // Positive y selects an Up arm and positive x a Right arm. For example, offset (-1, 1)
            // picks armUpLeft. Offset (0, 0) matches no arm and returns.
            int x = tile.GetX() - objectLogic.CurrentTile.GetX();
            int y = tile.GetY() - objectLogic.CurrentTile.GetY();
            GameObject arm = null;
            if (x > 0 && y > 0)
            {
                arm = armUpRight;
            }
            if (x == 0 && y > 0)
            {
                arm = armUp;
            }
            if (x < 0 && y > 0)
            {
                arm = armUpLeft;
            }
            if (x > 0 && y == 0)
            {
                arm = armRight;
            }
            if (x < 0 && y == 0)
            {
                arm = armLeft;
            }
            if (x > 0 && y < 0)
            {
                arm = armDownRight;
            }
            if (x == 0 && y < 0)
            {
                arm = armDown;
            }
            if (x < 0 && y < 0)
            {
                arm = armDownLeft;
            }
            if (arm == null)
            {
                return;
            }
            StartCoroutine(MoveArm(arm));
        }

        IEnumerator MoveArm(GameObject arm)
        {
            arm.GetComponent<Animator>().Play("Shake3");
            yield return new WaitForSeconds(0.3f);
            // The animator is disabled after the 0.3 second shake so it no longer drives the arm's
            // scale.
            arm.GetComponent<Animator>().enabled = false;
            float startTime = Time.time;
            float normalize = 0;
            float duration = 0.2f;
            while (normalize < 1)
            {
                normalize = (Time.time - startTime) / duration;
                normalize = normalize > 1 ? 1 : normalize;
                // Each frame lerps from the current scale toward zero by the elapsed fraction of
                // 0.2 seconds, so the shrink speeds up and reaches zero when normalize hits 1.
                arm.transform.localScale = Vector3.Lerp(arm.transform.localScale, Vector3.zero, normalize);
                yield return null;
            }
            arm.SetActive(false);
        }
    }
}
