/*
 * Runs a four-life boss that loses a life only when hit by an object of one of four colours it has
 * not yet been hit by. Each colour is removed from colorList on its first hit, so repeats are
 * ignored. BossRingsUI.OnHitByColor animates the matching ring while objectLives is 2 or more.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MatchThreeTwo
{
    public class BossRingsLogic : PlayObjectBaseLogic
    {
        BossRingsUI uiObject;
        /// <summary>
        /// Colours that can still cost a life; one for each of the 4 lives.
        /// </summary>
        List<PlayObjectColor> colorList = new List<PlayObjectColor>(){PlayObjectColor.C,PlayObjectColor.D,PlayObjectColor.A,PlayObjectColor.B};
        public override void OnCreate()
        {
            base.OnCreate();


            objectLives = 4;
        }

        public override bool GetCanBeTouched()
        {
            return false;
        }

        public override bool GetCanBeHitByNeighbor()
        {
            return true;
        }

        public override bool GetIsFallDown()
        {
            return false;
        }

        public override PlayObjectBaseUI CreatePlayObjectUI()
        {
            uiObject = GameObject.Instantiate(PrefabsReferance.instance.ColorRings).GetComponent<BossRingsUI>();
            return uiObject;
        }

        public override void OnHit(HitTreeData hitter, CounterByReferance counter, bool ignoreCreation)
        {
            PlayObjectColor hitColor = hitter.hitData.playObject.SubType;
            // A colour outside the list, or one already used, returns before base.OnHit, so that
            // hit has no effect.
            if(!colorList.Contains(hitColor)) { return; }

            colorList.Remove(hitColor);
            //  hit any color
            if (uiObject != null && objectLives>=2)
            {
                // The ring animation is started only while lives are 2 or more.
                uiObject.StartCoroutine(uiObject.OnHitByColor(hitColor,counter));
            }

            base.OnHit(hitter, counter, ignoreCreation);
        }
    }
}
