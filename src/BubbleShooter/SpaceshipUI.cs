/*
 * Animates a spaceship ball swapping places with the ball on another tile by flying three curved
 * legs: out to the target, back home carrying the target ball, and out to the target again. Each
 * leg spawns a CurveSprite effect and points trackHack at it, and LateUpdate pins the ship to that
 * effect, so the curve's motion moves the ship. A local phase counter, bumped by each leg's
 * completion callback, gates the next leg. The caller's shared counter stays raised for the whole
 * flight so the caller can wait, and the final action runs once the ship sits on the target tile.
 */
namespace BubbleShooter {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Ball UI
    /// </summary>
    public class SpaceshipUI : BallBaseUI {

        /// <summary>
        /// Spirte for refence so sprite will be relative
        /// </summary>
        public SpriteRenderer SizeRefSprite;

        /// <summary>
        /// Animator for the spaceship effect
        /// </summary>
        public Animator SpaceshipMator;

        /// <summary>
        /// Animator for common effect
        /// </summary>
        public Animator commonMator;

        /// <summary>
        /// Holder position for for user experience
        /// </summary>
        public Transform holderTransform;
        /// <summary>
        /// Transform whose position the ship copies in every LateUpdate; each flight leg replaces
        /// it with the newest curve effect.
        /// </summary>
        Transform trackHack;

        /// <summary>
        /// Call on created
        /// </summary>
        public override void OnCreate() {
            // Scales the ship so its reference sprite matches the ball size, before the base setup
            // runs.
            this.transform.localScale = GraphicHelper.GetScaleToBallSize(this.SizeRefSprite.sprite, 1f);
            base.OnCreate();
        }

        /// <summary>
        /// call on ball hit
        /// </summary>
        /// <param name="hitter">hitter</param>
        /// <param name="counter">counter</param>
        public override void OnHit(BallBaseLogic hitter, CounterByReferance counter) {
            this.commonMator.Play("Shake2");
            base.OnHit(hitter, counter);
        }

        /// <summary>
        /// Spaceship moving
        /// </summary>
        /// <param name="otherTile">target tile</param>
        /// <param name="action">call then finish</param>
        /// <param name="counter">control counter</param>
        /// <param name="indexInArray">index in multiple spaceship if needed so spaceship wont bump in each other</param>
        /// <param name="isLast">is lust in parallel spaceships, if so will trigger VFX</param>
        /// <param name="audio">audio to stop</param>
        /// <returns></returns>
        public IEnumerator SwitchTiles(Tile otherTile, Action action, CounterByReferance counter, int indexInArray, bool isLast, AudioSource audio) {
            this.SpaceshipMator.Play("glow");
            // Held for the whole flight so the owner of the counter waits for every ship; each
            // ship decrements it right after invoking its action.
            counter.counter++;
            // Staggers ships flying in parallel so they do not bump into each other: index 0
            // starts at once, and index 3 waits 0.6 seconds.
            yield return new WaitForSeconds(indexInArray * 0.2f);

            CounterByReferance phaseCounter = new CounterByReferance();
            Transform origionalParent = this.transform.parent;

            // Both tile positions are read before any position or parent changes, so every leg
            // aims at the original spots.
            Vector3 myTilePos = this.logicBase.CurrentTile.GetWorldPosition();
            Vector3 otherTilePos = otherTile.GetWorldPosition();

            Transform otherObject = otherTile.GetMainBall().GetUI().transform;

            SpriteRenderer[] myChilds = this.GetComponentsInChildren<SpriteRenderer>(true);
            // Raises the ship's renderers, inactive ones included, by 8 sorting steps so it draws
            // above the board while flying; the same array is lowered by 8 at the end.
            foreach (SpriteRenderer child in myChilds) {
                child.sortingOrder += 8;
            }

            Vector3 myGlobalScale = this.transform.lossyScale;
            Vector3 myLocalScale = this.transform.localScale;
            Vector3 otherGlobalScale = otherObject.lossyScale;
            Vector3 otherLocalScale = otherObject.localScale;

            // Leg one: a new curve effect starts at the ship and travels to the target tile, and
            // LateUpdate makes the ship follow it.
            GameObject effect = GameObject.Instantiate<GameObject>(ReferanceHandler.instance.CurveSprite);
            this.trackHack = effect.transform;
            effect.transform.position = this.transform.position;
            effect.transform.localScale = Vector3.one;

            Vector3 curveSpinTo = otherTilePos;
            BlockBlastTwo.CurveLerp curveLerp = effect.GetComponent<BlockBlastTwo.CurveLerp>();
            curveLerp.duration = 0.7f;
            curveLerp.bendMultiplyP = 0.3f;
            curveLerp.bendMultiplyN = 0.3f;
            curveLerp.rotationSpeed = 0;
            curveLerp.Show(curveSpinTo, true, () => {
                phaseCounter.counter++;
            });

            // Polls every frame until the first leg's callback moves the phase counter from 0 to
            // 1.
            while (phaseCounter.counter == 0)
                yield return null;

            this.transform.position = otherTilePos;

            // The target ball is raised by 4, which puts it above the board but below the ship's
            // +8 while it is being carried.
            SpriteRenderer[] otherChilds = otherObject.GetComponentsInChildren<SpriteRenderer>();
            foreach (SpriteRenderer child in otherChilds) {
                child.sortingOrder += 4;
            }

            effect = GameObject.Instantiate<GameObject>(ReferanceHandler.instance.CurveSprite);
            this.trackHack = effect.transform;
            effect.transform.position = this.transform.position;
            effect.transform.localScale = Vector3.one;

            // The target ball is parented to the new effect at the holder point. The effect has no
            // parent and unit scale, so setting the ball's local scale to its former world scale
            // keeps its on-screen size.
            otherObject.SetParent(effect.transform);
            otherObject.localScale = otherGlobalScale;
            otherObject.position = this.holderTransform.position;

            curveSpinTo = myTilePos;
            curveLerp = effect.GetComponent<BlockBlastTwo.CurveLerp>();
            curveLerp.duration = 0.7f;
            curveLerp.bendMultiplyP = 0.3f;
            curveLerp.bendMultiplyN = 0.3f;
            curveLerp.rotationSpeed = 0;
            // Leg two flies the ship home; when it ends, the callback counts the phase and hands
            // the carried ball back to the ship's original parent.
            curveLerp.Show(curveSpinTo, true, () => {
                phaseCounter.counter++;
                otherObject.SetParent(origionalParent);
            });

            // Waits until the second callback moves the phase counter past 1.
            while (phaseCounter.counter == 1)
                yield return null;

            this.transform.position = myTilePos;

            // Restores the carried ball's scale and drops it on the ship's own tile, which
            // completes its half of the swap; its sorting boost is removed next.
            otherObject.localScale = otherLocalScale;
            otherObject.position = myTilePos;
            otherObject.transform.position = this.logicBase.CurrentTile.GetWorldPosition();

            foreach (SpriteRenderer child in otherChilds) {
                child.sortingOrder -= 4;
            }

            // Leg three flies the ship back out, so after the swap it ends where the other ball
            // was.
            effect = GameObject.Instantiate<GameObject>(ReferanceHandler.instance.CurveSprite);
            this.trackHack = effect.transform;
            effect.transform.position = this.transform.position;
            effect.transform.localScale = Vector3.one;

            curveSpinTo = otherTilePos;
            curveLerp = effect.GetComponent<BlockBlastTwo.CurveLerp>();
            curveLerp.duration = 0.7f;
            curveLerp.bendMultiplyP = 0.3f;
            curveLerp.bendMultiplyN = 0.3f;
            curveLerp.rotationSpeed = 0;
            curveLerp.Show(curveSpinTo, true, () => {
                phaseCounter.counter++;
            });

            while (phaseCounter.counter == 2)
                yield return null;

            // Restores the ship's parent and scale and pins it on the target tile before the
            // action runs.
            this.transform.SetParent(origionalParent);
            this.transform.localScale = myLocalScale;
            this.transform.position = otherTile.GetWorldPosition();

            // The completion action runs after both visuals are in place and before the shared
            // counter is released.
            action.Invoke();

            counter.counter--;

            foreach (SpriteRenderer child in myChilds) {
                child.sortingOrder -= 8;
            }

            this.SpaceshipMator.Play("idle");
            // Only the last ship of a parallel group stops the audio, so earlier finishers leave
            // the sound playing for the rest.
            if (isLast && audio != null)
                audio.Stop();

        }

        /// <summary>
        /// Runs after Update each frame, so the ship takes whatever position the current curve
        /// effect reached this frame; while trackHack is null the ship is left alone.
        /// </summary>
        void LateUpdate() {
            if (trackHack != null)
                this.transform.position = this.trackHack.transform.position;
        }
    }
}
