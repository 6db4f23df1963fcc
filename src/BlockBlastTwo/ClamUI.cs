/*
 * Draws the clam and animates its opening, its shake and its flight to a target tile.
 * ShootProjectile launches a curve effect toward the target. While that effect flies, LateUpdate
 * pins the clam to the effect's transform through HackTrack. When the effect lands, the coroutine
 * runs the logic's action, restores the sprites' sorting, snaps the clam onto its current tile,
 * and releases the shared counter. Each sound here plays at the same 0.05 setting.
 */
using UnityEngine;
using System.Collections;

namespace BlockBlastTwo
{
    public class ClamUI : PlayObjectBaseUI
    {
        public SpriteRenderer MainSprite;
        public Sprite PearlSprite;
        public Sprite OpenSprites;
        public GameObject ClamOpenPearlObject;
        private Animator mator;
        /// <summary>
        /// Set only while a projectile is in flight. While it is non-null, LateUpdate makes the
        /// clam follow this transform.
        /// </summary>
        private Transform HackTrack;
        public override void Init()
        {
            base.Init();
            transform.SetParent(Board.instance.BoardParent, false);
            transform.localScale = GraphicHelper.GetScaleToTileSize(MainSprite.sprite, 1f);
            gameObject.SetActive(true);
            // Cached here because Shake and ShootProjectile play states on it. Both therefore need
            // Init to have run first.
            mator = GetComponentInChildren<Animator>();
        }

        public void ChangeOpenSprite()
        {
            MainSprite.sprite = OpenSprites;
            // Passes a fresh counter, so this lock does not hold up any caller's counter.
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
            // Raised for the whole flight and lowered only after the action and the snap. This
            // matches the increment and decrement pairing used by the other coroutines.
            counter.counter++;

            bool projectileArrive = false;
            mator.Play("empty");
            MainSprite.sprite = PearlSprite;
            ClamOpenPearlObject.SetActive(false);
            Audio.instance.playSound("BlockBlast2-chocolateegg", 0.05f);
            Audio.instance.playSound("BlockBlast2-bubblepop", 0.05f);

            SpriteRenderer[] myChilds = GetComponentsInChildren<SpriteRenderer>(true);
            foreach (SpriteRenderer child in myChilds)
            {
                // Lifts every child sprite, including inactive ones, by 8 sorting steps so the
                // clam draws above other tiles in flight. Step 167 lowers them by the same 8.
                child.sortingOrder += 8;
            }

            Vector3 curveSpinTo = selectedTile.GetPosition();

            GameObject effect = GameObject.Instantiate(ReferanceHandler.instance.CurveSprite);
            HackTrack = effect.transform;
            effect.transform.position = transform.position;
            effect.transform.localScale = Vector3.one;
            CurveLerp curveLerp = effect.GetComponent<CurveLerp>();
            curveLerp.endScale = 1;
            curveLerp.startScale = 0.4f;
            curveLerp.duration = 0.3f;
            curveLerp.bendMultiplyP = 0.3f;
            curveLerp.bendMultiplyN = 0.3f;
            curveLerp.Show(curveSpinTo, true, () =>
            {
                projectileArrive = true;
            });

            // Polls once per frame until the curve's completion callback sets the flag.
            while (projectileArrive == false)
                yield return null;

            // Cleared before the action runs, so LateUpdate stops dragging the clam before it is
            // snapped into place.
            HackTrack = null;
            action();

            foreach (SpriteRenderer child in myChilds)
            {
                child.sortingOrder -= 8;
            }
            // Reads CurrentTile after the action has run, so the clam lands on the tile the action
            // assigned.
            transform.localPosition = GraphicHelper.GetPositionInBoardLocal(objectLogic.CurrentTile.GetX(), objectLogic.CurrentTile.GetY());
            counter.counter--;

        }

        private void LateUpdate()
        {
            if (HackTrack != null)
            {
                transform.position = HackTrack.position;
            }
        }
    }
}
