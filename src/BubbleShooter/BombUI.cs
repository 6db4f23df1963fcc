/*
 * Bomb visual. It is sized to one ball on creation. When it explodes it puts an explode effect in
 * its place, removes its own object and tells its logic.
 */
using UnityEngine;

namespace BubbleShooter
{
    public class BombUI : BallBaseUI
    {

        public SpriteRenderer MainSprite;

        public override void OnCreate()
        {
            transform.localScale = GraphicHelper.GetScaleToBallSize(MainSprite.sprite, 1);

            base.OnCreate();

        }

        protected override void PlayExplodeAnim(CounterByReferance counter)
        {
            // After the first explosion in a move, hitPhase equals MovesUsed, so later calls in
            // the same move return at once.
            if (hitPhase == GameHandler.instance.MovesUsed)
                return;
            hitPhase = GameHandler.instance.MovesUsed;


            GameObject g = ReferanceHandler.Get(ReferanceHandler.instance.BombExplode);
            g.transform.position = transform.position;
            g.SetActive(true);
            // Unity's Destroy takes effect at the end of the frame, so the calls below still run.
            GameObject.Destroy(gameObject);
            logicBase.UIDestroyed();

            Audio.instance.playSound("BlockBlast-Bomb", 0.05f);

        }

    }
}
