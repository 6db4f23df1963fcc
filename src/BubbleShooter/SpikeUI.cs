namespace BubbleShooter {
    using UnityEngine;

    /// <summary>
    /// UI
    /// </summary>
    public class SpikeUI : BallBaseUI {
        
        /// <summary>
        /// sprite
        /// </summary>
        public SpriteRenderer MainSprite;

        /// <summary>
        /// On create
        /// </summary>
        public override void OnCreate() {
            this.transform.localScale = GraphicHelper.GetScaleToBallSize(this.MainSprite.sprite, 1f);
            base.OnCreate();
        }
    }
}
