namespace BubbleShooter {
    using UnityEngine;

    /// <summary>
    /// UI
    /// </summary>
    public class SpinnerBigEdgeUI : BallBaseUI {

        /// <summary>
        /// Sprite
        /// </summary>
        public SpriteRenderer MainSprite;

        /// <summary>
        /// Sprite edge
        /// </summary>
        public Sprite EdgeSprite;

        /// <summary>
        /// On create
        /// </summary>
        public override void OnCreate() {
            this.transform.localScale = GraphicHelper.GetScaleToBallSize(this.MainSprite.sprite, 1f);
            base.OnCreate();
        }

        /// <summary>
        /// Set center for direction presentaion
        /// </summary>
        /// <param name="center"></param>
        public void SetCenter(SpinnerBigCenterLogic center, bool IsEdge) {
            if (IsEdge)
                this.MainSprite.sprite = EdgeSprite;

            this.MainSprite.transform.localEulerAngles = new Vector3(0, 0, GraphicHelper.AngleBetweenVector2(this.logicBase.CurrentTile.GetWorldPosition(), center.CurrentTile.GetWorldPosition()));
        }
    }
}
