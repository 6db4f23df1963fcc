/*
 * Defines a bottle that can't be touched and is hit through its neighbours. Its first qualifying
 * hit gives it a colour. A hit involving a booster, either the hitter or the hitter's parent,
 * picks a random board colour. Otherwise a hit from a normal or colour-changing cube copies that
 * cube's colour. Once coloured, the bottle only takes same-colour hits, as GetCanBeHitType shows.
 */
using UnityEngine;

namespace BlockBlastTwo
{
    public class ColorBottleLogic : PlayObjectBaseLogic
    {
        public override void OnCreate()
        {
            base.OnCreate();
        }

        public override void OnHit(HitTreeData hitter, CounterByReferance counter)
        {

            // True when the hitter's parent is missing, or when the parent is neither a boost nor
            // hit as one.
            var sameGroupBuster = hitter.parent == null || hitter.parent.hitData == null ||
                (hitter.parent.hitData.playObject.GetIsBoost() == false && hitter.parent.hitData.playObject.GetIsHitAsBoost() == false);

            // The same test applied to the hitter itself. The bottle takes a random colour if
            // either test fails.
            var notSameGroupBuster = hitter == null || hitter.hitData == null ||
                (hitter.hitData.playObject.GetIsBoost() == false && hitter.hitData.playObject.GetIsHitAsBoost() == false);

            if (!changed)
            {
                if (!sameGroupBuster || !notSameGroupBuster)
                {
                    changed = true;
                    // The random value is shifted by one because colour values start at 1, which
                    // is why the UI indexes its sprites with SubType - 1.
                    SubType = (PlayObjectBaseLogic.PlayObjectColor)(RandomManager.GetBoardCreationRandom(0, GameHandler.instance.MaxColor) + 1);
                    // Adds a life before base.OnHit processes this same hit.
                    objectLives++;

                    if (uiObject != null)
                    {
                        uiObject.ChangeColor(SubType, counter);
                    }
                }
            }

            // Only reached when the booster branch did not fire. A cube hitter then hands over its
            // own SubType.
            if (!changed)
            {
                if (hitter.hitData.playObject.MainType == PlayObjectBaseLogic.PlayObjectType.NORMAL_CUBE ||
                    hitter.hitData.playObject.MainType == PlayObjectBaseLogic.PlayObjectType.CUBE_CHANGE_COLOR)
                {
                    changed = true;
                    SubType = hitter.hitData.playObject.SubType;
                    objectLives++;

                    if (uiObject != null)
                    {
                        uiObject.ChangeColor(SubType, counter);
                    }
                }
            }


            base.OnHit(hitter, counter);
        }

        public override bool GetCanBeHitByNeighbor()
        {
            return true;
        }

        public override PlayObjectBaseLogic.CanBeHitTypes GetCanBeHitType()
        {
            // Before any change, every hit type applies. After the change, only same-colour hits
            // do.
            return changed ? CanBeHitTypes.SAME_COLOR : CanBeHitTypes.ALL;
        }

        public override bool GetCanBeTouched()
        {
            return false;
        }


        private ColorBottleUI uiObject;
        /// <summary>
        /// Set once and never cleared here, so the bottle changes colour at most once.
        /// </summary>
        private bool changed;

        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            uiObject = GameObject.Instantiate(PrefabsReferance.instance.ColorBottle).GetComponent<ColorBottleUI>();

            return uiObject;
        }
    }
}
