/*
 * Visual of the big spinner center: Spin turns it one hex step and carries the arm visuals with it
 * by parenting them to the center during the turn.
 */
namespace BubbleShooter {
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// UI
    /// </summary>
    public class SpinnerBigCenterUI : BallBaseUI {
        
        /// <summary>
        /// Sprite
        /// </summary>
        public SpriteRenderer MainSprite;

        /// <summary>
        /// On create
        /// </summary>
        public override void OnCreate() {
            this.transform.localScale = GraphicHelper.GetScaleToBallSize(this.MainSprite.sprite, 1f);
            base.OnCreate();
        }

        /// <summary>
        /// Logic
        /// </summary>
        public IEnumerator Spin(CounterByReferance counter, List<SpinnerBigEdgeLogic> parts) {
            // Keeps the shared counter raised during the 0.3 second turn so the caller waits for
            // it.
            counter.counter++;
            for (int i = 0; i < parts.Count; i++) {
                parts[i].GetUI().transform.SetParent(this.transform);
            }

            // The target is the current angle minus 60, so from 300 degrees it lerps to 240. Unity
            // reports angles from 0 to 360, so each turn covers about 60 degrees in the same
            // direction.
            int angel = Mathf.RoundToInt(this.transform.localEulerAngles.z) - 60;
            Vector3 startRot = this.transform.localEulerAngles;
            float startTime = Time.time;
            float normalize = 0;
            while (normalize < 1) {
                normalize = (Time.time - startTime) / 0.3f;
                normalize = normalize > 1 ? 1 : normalize;
                this.transform.localEulerAngles = Vector3.Lerp(startRot, new Vector3(0, 0, angel), normalize);
                yield return null;
            }

            counter.counter--;
            for (int i = 0; i < parts.Count; i++) {
                parts[i].GetUI().transform.SetParent(this.transform.parent);
            }

            // After the arms return to the center's parent, they are snapped onto the tiles the
            // logic already assigned, which removes any drift from the rotation; parts without a
            // tile stay where they are.
            for (int i = 0; i < parts.Count; i++) {
                if (parts[i].CurrentTile != null) {
                    parts[i].GetUI().transform.position = parts[i].CurrentTile.GetWorldPosition();
                }
            }
        }
    }
}
