/*
 * A bottle piece that takes on the colour of what hits it, once. On the first qualifying hit it
 * records a colour, adds a life and recolours its UI. From then on, GetCanBeHitType widens from
 * SAME_COLOR to COLOR. It cannot be touched but can be hit by neighbours.
 */
namespace MatchThreeTwo
{
    using UnityEngine;

    public class ColorBottleLogic : PlayObjectBaseLogic
    {
        ColorBottleUI uiObject;

        /// <summary>
        /// Set by the first colour change; every later hit skips both colour branches and goes
        /// straight to base.OnHit.
        /// </summary>
        bool changed = false;

        public ColorBottleLogic()
        {
        }

        public override void OnCreate()
        {
            base.OnCreate();
        }

        public override void OnHit(HitTreeData hitter, CounterByReferance counter, bool ignoreCreation)
        {
            // True when there is no parent hit, or when the parent object is neither a boost nor
            // hit as a boost; it is false only when the parent acts as a boost.
            bool hitByParentIsBoost = hitter.parent == null || hitter.parent.hitData == null || (!hitter.parent.hitData.playObject.GetIsBoost()
                && !hitter.parent.hitData.playObject.GetIsHitAsBoost());

            // Same test on the direct hitter, so the branch below runs when either the hitter or
            // its parent acts as a boost.
            bool hitByBoost = hitter == null || hitter.hitData == null || (!hitter.hitData.playObject.GetIsBoost()
                && !hitter.hitData.playObject.GetIsHitAsBoost());

            if (!changed && (!hitByParentIsBoost || !hitByBoost))
            {
                PlayObjectColor subtype = hitter.hitData.playObject != null
                                        && hitter.hitData.playObject.SubType != PlayObjectColor.NON ? hitter.hitData.playObject.SubType : PlayObjectColor.NON;

                PlayObjectColor parentSubtype = hitter.parent.hitData != null && hitter.parent.hitData.playObject != null
                                              && hitter.parent.hitData.playObject.SubType != PlayObjectColor.NON ? hitter.parent.hitData.playObject.SubType : PlayObjectColor.NON;
                // Prefers the direct hitter's colour and falls back to the parent's; it stays NON
                // only if neither has one.
                PlayObjectColor surenSubtype = subtype == PlayObjectColor.NON ? parentSubtype : subtype;

                changed = true;
                // With no colour from either source, a random one is drawn from the board-creation
                // random source, capped by MaxColor and 5. It is shifted up by one, which matches
                // the minus-one sprite index in ColorBottleUI.
                SubType = surenSubtype == PlayObjectColor.NON ? (PlayObjectColor)(RandomManager.GetBoardCreationRandom(0, Mathf.Min(GameHandler.instance.MaxColor, 5)) + 1) : surenSubtype;
                objectLives++;
                
                if (uiObject != null)
                {
                    uiObject.ChangeColor(SubType, counter);
                }
            }
            else if (!changed && (hitter.hitData.playObject.MainType == PlayObjectType.NORMAL_CUBE || hitter.hitData.playObject.MainType == PlayObjectType.CUBE_CHANGE_COLOR))
            {
                changed = true;
                SubType = hitter.hitData.playObject.SubType;
                objectLives++;

                if (uiObject != null)
                {
                    uiObject.ChangeColor(SubType, counter);
                }
            }
            // Runs on every hit, whether or not the colour changed.
            base.OnHit(hitter, counter, ignoreCreation);
        }

        public override bool GetCanBeHitByNeighbor()
        {
            return true;
        }

        public override CanBeHitTypes GetCanBeHitType()
        {
            return changed ? CanBeHitTypes.COLOR : CanBeHitTypes.SAME_COLOR;
        }

        public override bool GetCanBeTouched()
        {
            return false;
        }

        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            uiObject = GameObject.Instantiate(PrefabsReferance.instance.ColorBottle).GetComponent<ColorBottleUI>();
            return uiObject;
        }
    }
}
