/*
 * Bouncer visual. It scales to ball size, tilts to match the diagonal its logic reports, and
 * registers legacy clips. Bounce plays the hit clip together with a creation effect.
 */
using UnityEngine;

namespace BubbleShooter
{
    public class BouncerUI : BallBaseUI
    {

        public SpriteRenderer MainSprite;
        public AnimationClip[] clips;

        private Animation mation;

        public override void OnCreate()
        {
            transform.localScale = GraphicHelper.GetScaleToBallSize(MainSprite.sprite, 1) ;

            // The two diagonal types tilt the object by -60 or +60 degrees. UPDOWN and LEFTRIGHT
            // keep the prefab's rotation.
            if (logicBase.GetChangeDirection() == BallBaseLogic.ChangeDirectionType.DOWNLEFTUPRIGHT)
                transform.localEulerAngles = new Vector3(0,0,-60);

            if (logicBase.GetChangeDirection() == BallBaseLogic.ChangeDirectionType.DOWNRIGHTTUPLEFT)
                transform.localEulerAngles = new Vector3(0, 0, 60);

            mation = GetComponentInChildren<Animation>();

            foreach (AnimationClip clip in clips)
            {
                clip.legacy = true;
                mation.AddClip(clip, clip.name);
            }


            base.OnCreate();
        }

        public void Bounce()
        {
            
            mation.Play("hit");

            
            GameObject g = ReferanceHandler.Get(ReferanceHandler.instance.CreationEffect);
            // The effect shares this object's parent, so it sits at the same level in the
            // hierarchy as the bouncer.
            g.transform.SetParent(transform.parent);
            g.transform.position = transform.position;
            g.SetActive(true);
        }
    }
}
