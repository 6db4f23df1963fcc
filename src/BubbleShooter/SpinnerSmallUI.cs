/*
 * Visual of a small spinner swap: the logic of every ball on the two tiles moves to the other tile
 * at once, then their visuals turn half a circle around the midpoint between the tiles over 0.3
 * seconds.
 */
namespace BubbleShooter {
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// UI
    /// </summary>
    public class SpinnerSmallUI : BallBaseUI {
        
        /// <summary>
        /// Sprite
        /// </summary>
        public SpriteRenderer MainSprite;

        /// <summary>
        /// Holder to turn
        /// </summary>
        public Transform Holder;

        /// <summary>
        /// On create
        /// </summary>
        public override void OnCreate() {
            this.transform.localScale = GraphicHelper.GetScaleToBallSize(this.MainSprite.sprite, 1f);
            base.OnCreate();
        }

        /// <summary>
        /// Set center for direction preview
        /// </summary>
        /// <param name="center"></param>
        public void SetCenter(SpinnerSmallLogic center) {
            this.MainSprite.transform.localEulerAngles = new Vector3(0, 0, GraphicHelper.AngleBetweenVector2(this.logicBase.CurrentTile.GetWorldPosition(), center.CurrentTile.GetWorldPosition()));
        }

        /// <summary>
        /// Action
        /// </summary>
        public IEnumerator Spin(CounterByReferance counter, Tile tileA, Tile tileB) {
            counter.counter++;
            // Copies are taken because SetTile changes the tiles' ball lists while the swap runs.
            List<BallBaseLogic> tileAlist = new List<BallBaseLogic>(tileA.BallsInTile);
            List<BallBaseLogic> tileBlist = new List<BallBaseLogic>(tileB.BallsInTile);

            for (int i = 0; i < tileAlist.Count; i++) {
                tileAlist[i].SetTile(tileB);
            }

            for (int i = 0; i < tileBlist.Count; i++) {
                tileBlist[i].SetTile(tileA);
            }

            List<BallBaseLogic> spinners = new List<BallBaseLogic>();
            List<BallBaseLogic> all = new List<BallBaseLogic>(tileAlist);
            all.AddRange(tileBlist);

            // Temporary pivot at the midpoint: tiles at (0,0) and (1,0) give a pivot at (0.5,0),
            // and a 180 degree turn there swaps their positions.
            Transform midPart = new GameObject().transform;
            midPart.SetParent(this.transform.parent);
            midPart.transform.position = tileA.GetWorldPosition() + (tileB.GetWorldPosition() - tileA.GetWorldPosition()) * 0.5f;

            for (int i = 0; i < all.Count; i++) {
                all[i].GetUI().transform.SetParent(midPart);
            }

            // Walking backward lets RemoveAt run without skipping entries; spinner balls are
            // pulled out so they turn along with the pivot, while the other balls are kept
            // upright.
            for (int i = all.Count - 1; i >= 0; i--) {
                if (all[i].MainType == this.logicBase.MainType) {
                    spinners.Add(all[i]);
                    all.RemoveAt(i);
                }
            }

            // The half-turn goes clockwise or counter-clockwise at random.
            int angel = UnityEngine.Random.Range(0, 2) == 1 ? 180 : -180;

            Vector3 holderAngelStart = this.Holder.localEulerAngles;
            Vector3 holderAngelEnd = holderAngelStart;
            holderAngelStart.z -= angel;
            
            float startTime = Time.time;
            float normalize = 0;
            while (normalize < 1) {
                normalize = (Time.time - startTime) / 0.3f;
                normalize = normalize > 1 ? 1 : normalize;
                midPart.transform.localEulerAngles = Vector3.Lerp(Vector3.zero, new Vector3(0, 0, angel), normalize);

                for (int i = 0; i < all.Count; i++) {
                    // Resets world rotation every frame, so the carried non-spinner balls circle
                    // the pivot without visibly rotating.
                    all[i].GetUI().transform.eulerAngles = Vector3.zero;
                }
                yield return null;
            }

            // Released as soon as the turn ends; the remaining reparenting and cleanup finish in
            // the same frame.
            counter.counter--;

            for (int i = 0; i < all.Count; i++) {
                all[i].GetUI().transform.SetParent(midPart.parent);
            }

            for (int i = 0; i < spinners.Count; i++) {
                spinners[i].GetUI().transform.SetParent(midPart.parent);
            }

            // All visuals are moved back to the pivot's parent before it is destroyed, so
            // destroying it takes none of them along.
            Destroy(midPart.gameObject);
        }
    }
}
