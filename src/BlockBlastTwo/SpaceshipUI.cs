/*
 * Animates a spaceship piece swapping places with another tile's object on the board. SwitchTiles
 * runs as a coroutine in three curve flights, each driven by its own CurveLerp effect. First the
 * ship flies to the other tile. Then it carries that tile's object back to its own tile. Last it
 * flies alone to the other tile and settles there. During each flight LateUpdate snaps the ship to
 * the effect stored in trackHack, so the ship follows the curve instead of moving itself, and a
 * shared counter is raised at the start and lowered at the end so a caller can wait for every
 * swap.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;

namespace BlockBlastTwo
{
    public class SpaceshipUI : PlayObjectBaseUI
    {
        public SpriteRenderer SizeRefSprite;
        public Animator SpaceshipMator;
        public Animator commonMator;
        public Transform holderTransform;
        /// <summary>
        /// The latest curve effect the ship follows in LateUpdate; it is reassigned at the start of
        /// each of the three flights.
        /// </summary>
        Transform trackHack;
        public override void Init()
        {
            base.Init();
            transform.SetParent(Board.instance.BoardParent, false);
            // Scale is fitted to the board tile size using the reference sprite.
            transform.localScale = GraphicHelper.GetScaleToTileSize(SizeRefSprite.sprite);
            gameObject.SetActive(true);
        }

        public override void OnHitEvent(HitTreeData data, CounterByReferance counter)
        {
            commonMator.Play("Shake2");
            base.OnHitEvent(data, counter);
        }

        /// <summary>
        /// indexInArray staggers the start by 0.2 seconds per index, so a ship at index 3 starts
        /// 0.6 seconds after index 0. Each of the three flights lasts 0.7 seconds. The waits
        /// between them poll phaseCounter, which the completion callbacks raise from 0 to 1 to 2 to
        /// 3. action runs only after the third flight, just before counter is lowered.
        /// </summary>
        public IEnumerator SwitchTiles(Tile otherTile, Action action, CounterByReferance counter, int indexInArray, bool isLast, AudioSource audio)
        {
            SpaceshipMator.Play("glow");
            counter.counter++;
            yield return new WaitForSeconds(indexInArray * 0.2f);
            CounterByReferance phaseCounter = new CounterByReferance();
            Transform origionalParent = transform.parent;
            Vector3 myTilePos = objectLogic.CurrentTile.GetPosition();
            Vector3 otherTilePos = otherTile.GetPosition();
            Transform otherObject = otherTile.GetMainObject().GetUI().transform;
            // Ship sprites are raised by 8 and the carried object's sprites by 4, so the ship
            // draws above its cargo and both draw above the board until the matching decrements.
            var myChilds = GetComponentsInChildren<SpriteRenderer>(true);
            foreach (var child in myChilds)
            {
                child.sortingOrder += 8;
            }
            var myGlobalScale = transform.lossyScale;
            var myLocalScale = transform.localScale;
            // The other object's world scale is later written as its local scale under the effect.
            // The effect is instantiated at the root with scale one, so this keeps the object's
            // size while it is carried.
            var otherGlobalScale = otherObject.lossyScale;
            var otherLocalScale = otherObject.localScale;
            GameObject effect = Instantiate(ReferanceHandler.instance.CurveSprite);
            trackHack = effect.transform;
            effect.transform.position = transform.position;
            effect.transform.localScale = Vector3.one;
            Vector3 curveSpinTo = otherTilePos;
            CurveLerp curveLerp = effect.GetComponent<CurveLerp>();
            curveLerp.duration = 0.7f;
            curveLerp.bendMultiplyP = 0.3f;
            curveLerp.bendMultiplyN = 0.3f;
            curveLerp.rotationSpeed = 0.0f;
            curveLerp.Show(
                curveSpinTo, true,
                () =>
                {
                    phaseCounter.counter++;
                });
            while (phaseCounter.counter == 0)
            {
                yield return null;
            }
            // Pins the ship on the other tile before the second effect is placed at the ship's
            // position.
            transform.position = otherTilePos;
            var otherChilds = otherObject.GetComponentsInChildren<SpriteRenderer>();
            foreach (var otherChild in otherChilds)
            {
                otherChild.sortingOrder += 4;
            }
            effect = Instantiate(ReferanceHandler.instance.CurveSprite);
            trackHack = effect.transform;
            effect.transform.position = transform.position;
            effect.transform.localScale = Vector3.one;
            // Parenting the other object to the effect at the ship's holderTransform makes it ride
            // the curve with the ship. The completion callback returns it to the ship's original
            // parent.
            otherObject.SetParent(effect.transform);
            otherObject.localScale = otherGlobalScale;
            otherObject.position = holderTransform.position;
            curveSpinTo = myTilePos;
            curveLerp = effect.GetComponent<CurveLerp>();
            curveLerp.duration = 0.7f;
            curveLerp.bendMultiplyP = 0.3f;
            curveLerp.bendMultiplyN = 0.3f;
            curveLerp.rotationSpeed = 0.0f;
            curveLerp.Show(
                curveSpinTo, true,
                () =>
                {
                    phaseCounter.counter++;
                    otherObject.SetParent(origionalParent);
                });
            while (phaseCounter.counter == 1)
            {
                yield return null;
            }
            transform.position = myTilePos;
            // After the carry, the other object gets its local scale back and takes the
            // board-local position of the spaceship logic's current tile.
            otherObject.localScale = otherLocalScale;
            otherObject.position = myTilePos;
            otherObject.transform.localPosition = GraphicHelper.GetPositionInBoardLocal(objectLogic.CurrentTile.GetX(), objectLogic.CurrentTile.GetY());
            foreach (var otherChild in otherChilds)
            {
                otherChild.sortingOrder -= 4;
            }
            effect = Instantiate(ReferanceHandler.instance.CurveSprite);
            trackHack = effect.transform;
            effect.transform.position = transform.position;
            effect.transform.localScale = Vector3.one;
            curveSpinTo = otherTilePos;
            curveLerp = effect.GetComponent<CurveLerp>();
            curveLerp.duration = 0.7f;
            curveLerp.bendMultiplyP = 0.3f;
            curveLerp.bendMultiplyN = 0.3f;
            curveLerp.rotationSpeed = 0.0f;
            curveLerp.Show(
                curveSpinTo, true,
                () =>
                {
                    phaseCounter.counter++;
                });
            while (phaseCounter.counter == 2)
            {
                yield return null;
            }
            // Final settle: the original parent and local scale are restored, and the ship is
            // placed at the other tile's board-local position.
            transform.SetParent(origionalParent);
            transform.localScale = myLocalScale;
            transform.localPosition = GraphicHelper.GetPositionInBoardLocal(otherTile.GetX(), otherTile.GetY());
            action();
            counter.counter--;
            foreach (var child in myChilds)
            {
                child.sortingOrder -= 8;
            }
            SpaceshipMator.Play("idle");
            // Only the ship flagged as last in the batch stops the shared audio.
            if (isLast && audio != null)
            {
                audio.Stop();
            }
        }

        /// <summary>
        /// Copies the tracked effect's position onto the ship each frame while trackHack refers to
        /// a live object.
        /// </summary>
        private void LateUpdate()
        {
            if (trackHack != null)
            {
                transform.position = trackHack.transform.position;
            }
        }
    }
}
