/*
 * Swap animation for a piece. OnCreate sizes the object and registers its legacy clips. The
 * SwitchTiles coroutine then flies the piece along a curved effect to another tile, and LateUpdate
 * copies the effect's position onto this transform every frame. A shared counter goes up when the
 * flight starts and down when it lands, so a caller can wait on a group of flights.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BubbleShooter
{
    public class BatUI : BallBaseUI
    {

        public SpriteRenderer SizeRefSprite;

        public AnimationClip[] clips;

        private Animation mation;

        public override void OnCreate()
        {
            transform.localScale = GraphicHelper.GetScaleToBallSize(SizeRefSprite.sprite, 1);

            mation = GetComponentInChildren<Animation>();

            // Clips are marked legacy because the Animation component plays only legacy clips.
            // They are added under their own names because SwitchTiles looks them up as "fly" and
            // "idle".
            foreach (AnimationClip clip in clips)
            {
                clip.legacy = true;
                mation.AddClip(clip, clip.name);
            }

            base.OnCreate();
        }

        private Transform trackHack;

        public IEnumerator SwitchTiles(Tile otherTile, System.Action action, CounterByReferance counter, int indexInArray, bool isLast, AudioSource audio)
        {
            GameObject effect = null;

            mation.Play("fly");

            counter.counter++;

            Vector3 myTilePos = logicBase.CurrentTile.GetWorldPosition();
            Vector3 otherTilePos = otherTile.GetWorldPosition();

            action.Invoke();

            // Staggers the pieces in a batch: index 0 starts at once, and index 3 waits 3 × 0.2 =
            // 0.6 seconds.
            yield return new WaitForSeconds(((float)indexInArray) * 0.2f);

            CounterByReferance phaseCounter = new CounterByReferance();

            Transform origionalParent = transform.parent;

            SpriteRenderer[] myChilds = GetComponentsInChildren<SpriteRenderer>(true);
            foreach (SpriteRenderer s in myChilds)
            {
                // Raised by 8 so the flying piece draws over its neighbours. The same array,
                // inactive children included, is lowered by 8 after landing.
                s.sortingOrder += 8;
            }

            Vector3 myGlobalScale = transform.lossyScale;
            Vector3 myLocalScale = transform.localScale;

            effect = Instantiate(ReferanceHandler.instance.CurveSprite);

            trackHack = effect.transform;

            effect.transform.position = transform.position;
            effect.transform.localScale = Vector3.one;
            Vector3 curveSpinTo = otherTilePos;
            BlockBlastTwo.CurveLerp script = effect.GetComponent<BlockBlastTwo.CurveLerp>();
            script.duration = 0.7f;
            script.bendMultiplyP = .3f;
            script.bendMultiplyN = .3f;
            script.rotationSpeed = 0;
            // The completion callback increments phaseCounter, and the loop below polls it once
            // per frame.
            script.Show(curveSpinTo, true, () => phaseCounter.counter++);

            while (phaseCounter.counter == 0)
            {

                yield return null;
            }

            transform.position = otherTilePos;
            counter.counter--;

            foreach (SpriteRenderer s in myChilds)
            {
                s.sortingOrder -= 8;
            }
            mation.Play("idle");

            // Only the last piece of the batch stops the shared audio.
            if (isLast && audio != null)
            {
                audio.Stop();
            }
        }

        private void LateUpdate()
        {
            // LateUpdate runs after Update, so the curve's movement for this frame is already
            // applied when its position is copied.
            if (trackHack != null)
                transform.position = trackHack.transform.position;
        }

    }
}
