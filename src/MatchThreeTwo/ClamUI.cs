/*
 * Drives a clam piece's visuals on the board: sprite swaps between its closed, open and pearl
 * states, a shake animation, and a projectile flight. ShootProjectile spawns a curve effect and
 * sets HackTrack, so LateUpdate pins the clam to that effect and the clam itself flies to the
 * target tile before snapping back. Init must run first, since it fetches the Animator that Shake
 * and ShootProjectile play.
 */
namespace MatchThreeTwo
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class ClamUI : PlayObjectBaseUI
    {
        public SpriteRenderer MainSprite;
        public Sprite PearlSprite;
        public Sprite OpenSprites;
        public GameObject ClamOpenPearlObject;
        Animator mator;
        /// <summary>
        /// While set, LateUpdate copies this transform's world position every frame; null leaves
        /// the clam where the board puts it.
        /// </summary>
        Transform HackTrack = null;

        public ClamUI()
        {
        }

        public override void Init()
        {
            base.Init();
            transform.SetParent(Board.instance.BoardParent, false);
            transform.localScale = GraphicHelper.GetScaleToTileSize(MainSprite.sprite, 1f);
            gameObject.SetActive(true);

            mator = GetComponentInChildren<Animator>();
        }

        public void ChangeOpenSprite()
        {
            MainSprite.sprite = OpenSprites;
            // Uses a fresh counter that no caller holds, so this lockout is not part of any shared
            // wait.
            StartCoroutine(OnCantClick(new CounterByReferance()));
            ClamOpenPearlObject.SetActive(true);

            Audio.instance.playSound("BlockBlast2-chocolateegg", 0.05f);
        }

        public void Shake()
        {
            mator.Play("Shake3");
            Audio.instance.playSound("BlockBlast2-chocolateegg", 0.05f);
        }

        public IEnumerator ShootProjectile(Tile selectedTile, CounterByReferance counter, System.Action action)
        {
            counter.counter += 1;
            bool projectileArrive = false;

            mator.Play("empty");
            MainSprite.sprite = PearlSprite;
            ClamOpenPearlObject.SetActive(false);

            Audio.instance.playSound("BlockBlast2-chocolateegg", 0.05f);
            Audio.instance.playSound("BlockBlast2-bubblepop", 0.05f);

            // includeInactive is true, so hidden children such as the open-pearl object are raised
            // as well and the later minus 8 restores each one.
            SpriteRenderer[] myChilds = this.GetComponentsInChildren<SpriteRenderer>(true);
            foreach (SpriteRenderer sr in myChilds) { sr.sortingOrder += 8; }

            Vector3 curveSpinTo = selectedTile.GetPosition();

            GameObject effect = GameObject.Instantiate(ReferanceHandler.instance.CurveSprite);

            HackTrack = effect.transform;
            effect.transform.position = transform.position;
            effect.transform.localScale = Vector3.one;

            CurveLerp curveLerp = effect.GetComponent<CurveLerp>();
            curveLerp.endScale = 1f;
            curveLerp.startScale = 0.4f;
            curveLerp.duration = 0.3f;
            curveLerp.bendMultiplyP = 0.3f;
            curveLerp.bendMultiplyN = 0.3f;
            curveLerp.Show(curveSpinTo, true, () => { projectileArrive = true; });

            // Polls once per frame until the Show completion callback sets the flag.
            while (!projectileArrive) { yield return null; }

            // Cleared before repositioning, so LateUpdate stops dragging the clam along with the
            // effect.
            HackTrack = null;
            action.Invoke();

            foreach (SpriteRenderer sr in myChilds) { sr.sortingOrder -= 8; }

            transform.localPosition = GraphicHelper.GetPositionInBoardLocal(objectLogic.CurrentTile.GetX(), objectLogic.CurrentTile.GetY());
            counter.counter -= 1;
            yield break;
        }

        void LateUpdate()
        {
            // LateUpdate runs after every Update, so it reads the effect's position after any
            // movement made in Update that frame.
            if (HackTrack != null) { transform.position = HackTrack.position; }
        }
    }
}
