/*
 * Animates one piece trading places with the object on another tile, as a coroutine that several
 * pieces can run at once with staggered starts. The piece first flies along a curve to the other
 * tile. A second curve then carries the other tile's object back to this piece's tile, and a third
 * flight returns the piece to the other tile. LateUpdate keeps the piece glued to whichever curve
 * effect was created last, and a local phase counter gates each flight on the previous one's
 * completion callback. The caller's shared counter stays raised for the whole swap, so it can wait
 * for every swap to end.
 */
using System.Collections;
using UnityEngine;

namespace MatchThreeTwo
{
    public class SpaceshipUI : PlayObjectBaseUI
    {
        /// <summary>
        /// Reference sprite whose size decides the tile-fitting scale applied in Init.
        /// </summary>
        public SpriteRenderer SizeRefSprite;
        public Animator SpaceshipMator, commonMator;
        public Transform holderTransform;
        /// <summary>
        /// Transform of the most recent curve effect; LateUpdate copies its position onto this
        /// piece every frame while it is set.
        /// </summary>
        Transform trackHack;
        /// <summary>
        /// Parents the piece under the board without keeping its world position, scales it so
        /// SizeRefSprite fits one tile, then shows it.
        /// </summary>
        public override void Init()
        {
            base.Init();

            this.transform.SetParent(Board.instance.BoardParent, false);
            this.transform.localScale = GraphicHelper.GetScaleToTileSize(SizeRefSprite.sprite);

            this.gameObject.SetActive(true);
        }
        /// <summary>
        /// Plays the shake animation on the shared animator before the base hit handling runs.
        /// </summary>
        public override void OnHitEvent(HitTreeData data, CounterByReferance counter)
        {
            commonMator.Play("Shake2");
            base.OnHitEvent(data, counter);
        }

        /// <summary>
        /// indexInArray staggers the start by 0.2 s per index, so index 3 waits 0.6 s. Only the
        /// call with isLast stops the audio source, and only if one was given.
        /// </summary>
        public IEnumerator SwitchTiles(Tile otherTile, System.Action action, CounterByReferance counter, int indexInArray, bool isLast, AudioSource audio)
        {         
            SpaceshipMator.Play("glow");
            // Raised here and lowered only after the swap has fully finished, so the caller can
            // wait until every staggered swap reaches zero.
            counter.counter++;

            yield return new WaitForSeconds(indexInArray * 0.2f);

            // Each curve callback advances this counter by one, and the waits below block until it
            // moves past 0, then 1, then 2.
            CounterByReferance phaseCounter = new CounterByReferance();
            // Captured before any reparenting, so both objects can be returned to this parent at
            // the end.
            Transform origionalParent = this.transform.parent;
            Vector3 myTilePos = objectLogic.CurrentTile.GetPosition();
            Vector3 otherTilePos = otherTile.GetPosition();
            Transform otherObject = otherTile.GetMainObject().GetUI().transform;

            SpriteRenderer[] myChilds = GetComponentsInChildren<SpriteRenderer>(true);
            // Lifts this piece's sprites, including inactive ones, 8 sorting orders so it draws
            // above the board during the swap; the same amount is taken off at the end.
            foreach (SpriteRenderer s in myChilds) s.sortingOrder += 8;

            Vector3 myGlobalScale = this.transform.lossyScale;
            Vector3 myLocalScale = this.transform.localScale;
            Vector3 otherGlobalScale = otherObject.lossyScale;
            Vector3 otherLocalScale = otherObject.localScale;

            // First flight: a curve effect starts at this piece's position and heads for the other
            // tile; LateUpdate makes the piece follow it.
            GameObject effect = Instantiate(ReferanceHandler.instance.CurveSprite);
            trackHack = effect.transform;
            effect.transform.position = this.transform.position;
            effect.transform.localScale = Vector3.one;
            Vector3 curveSpinTo = otherTilePos;
            CurveLerp curveLerp = effect.GetComponent<CurveLerp>();
            curveLerp.duration = 0.7f;
            curveLerp.bendMultiplyP = 0.3f;
            curveLerp.bendMultiplyN = 0.3f;
            curveLerp.rotationSpeed = 0f;

            curveLerp.Show(curveSpinTo, true, ()=>
            {
                phaseCounter.counter++;
            }); 

            while (phaseCounter.counter == 0)
                yield return null;

            // Snaps the piece exactly onto the other tile once the first curve reports completion.
            this.transform.position = otherTilePos;

            SpriteRenderer[] otherChilds = otherObject.GetComponentsInChildren<SpriteRenderer>();
            // Raises the other object by only 4, so it still draws under the travelling piece at
            // +8.
            foreach (SpriteRenderer s in otherChilds) s.sortingOrder += 4;

            effect = Instantiate(ReferanceHandler.instance.CurveSprite);
            trackHack = effect.transform;
            effect.transform.position = this.transform.position;
            effect.transform.localScale = Vector3.one;
            // Second flight: the other object is reparented to the new effect so it rides the
            // curve back to this piece's tile.
            otherObject.SetParent(effect.transform);
            // The effect has no parent and a unit scale, so using the previous world scale as the
            // local scale keeps the object's visible size.
            otherObject.localScale = otherGlobalScale;
            // Places the carried object at holderTransform's world position before the curve
            // starts.
            otherObject.position = holderTransform.position;
            curveSpinTo = myTilePos;
            curveLerp = effect.GetComponent<CurveLerp>();
            curveLerp.duration = 0.7f;
            curveLerp.bendMultiplyP = 0.3f;
            curveLerp.bendMultiplyN = 0.3f;
            curveLerp.rotationSpeed = 0f;
            
            curveLerp.Show(curveSpinTo, true, () =>
            {
                phaseCounter.counter++;

                // Returns the carried object to the board parent as soon as its curve completes.
                otherObject.SetParent(origionalParent);
            });

            while (phaseCounter.counter == 1)
                yield return null;

            this.transform.position = myTilePos;
            otherObject.localScale = otherLocalScale;
            otherObject.position = myTilePos;
            
            // Overrides the world position set just above with the board-local position of this
            // piece's logical tile.
            otherObject.transform.localPosition = GraphicHelper.GetPositionInBoardLocal(objectLogic.CurrentTile.GetX(), objectLogic.CurrentTile.GetY());
            foreach (SpriteRenderer s in otherChilds) s.sortingOrder -= 4;

            // Third flight: the piece travels from its own tile back to the other tile.
            effect = Instantiate(ReferanceHandler.instance.CurveSprite);
            trackHack = effect.transform;
            effect.transform.position = this.transform.position;
            effect.transform.localScale = Vector3.one;
            curveSpinTo = otherTilePos;
            curveLerp = effect.GetComponent<CurveLerp>();
            curveLerp.duration = 0.7f;
            curveLerp.bendMultiplyP = 0.3f;
            curveLerp.bendMultiplyN = 0.3f;
            curveLerp.rotationSpeed = 0f;
            curveLerp.Show(curveSpinTo, true, () =>
            {
                phaseCounter.counter++;
            });


            while (phaseCounter.counter == 2)
                yield return null;

            // Restores the original parent and local scale, then sets the board-local position of
            // the other tile.
            this.transform.SetParent(origionalParent);
            this.transform.localScale = myLocalScale;
            this.transform.localPosition = GraphicHelper.GetPositionInBoardLocal(otherTile.GetX(), otherTile.GetY());

            // Runs the caller's action after both objects are placed, and before the shared
            // counter drops.
            action();
            
            counter.counter--;

            foreach (SpriteRenderer s in myChilds) s.sortingOrder -= 8;
            SpaceshipMator.Play("idle");

            if (isLast)
                if(audio!=null)
                    audio.Stop();
        }
        /// <summary>
        /// Runs after Update, so the follow position wins over any movement set earlier in the
        /// frame; Unity treats a destroyed effect's transform as null here.
        /// </summary>
        void LateUpdate()
        {
            if (trackHack != null)
                this.transform.position = trackHack.transform.position;
        }
    }
}
