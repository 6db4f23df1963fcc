namespace BubbleShooter {
    using System.Collections;
    using UnityEngine;

    /// <summary>
    /// UII
    /// </summary>
    public class SpikeToggleUI : BallBaseUI {

        /// <summary>
        /// sprite
        /// </summary>
        public SpriteRenderer MainSprite;

        /// <summary>
        /// Clips
        /// </summary>
        public AnimationClip[] clips;
        Animation mation;

        /// <summary>
        /// Create
        /// </summary>
        public override void OnCreate() {
            this.transform.localScale = GraphicHelper.GetScaleToBallSize(this.MainSprite.sprite, 1f);

            this.mation = this.GetComponent<Animation>();

            // Adding legacy animation clips to the animation component
            foreach (AnimationClip clip in clips) {
                clip.legacy = true;
                this.mation.AddClip(clip, clip.name);
            }

            base.OnCreate();
        }

        /// <summary>
        /// Swith State
        /// </summary>
        public IEnumerator ToggleState(CounterByReferance counter, bool isOpen) {
            this.mation.Play(isOpen ? "on" : "off");
            yield return null;
        }
    }
}
