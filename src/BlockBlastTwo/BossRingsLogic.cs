/*
 * Logic for a four-life ring boss with one ring per colour: C, D, A and B. A neighbouring hit
 * counts only if the hitter's colour is still in the list, and that colour is then struck off so
 * it cannot count again. Hits of any other colour return before base.OnHit, so they cost no life.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BlockBlastTwo
{
	public class BossRingsLogic : PlayObjectBaseLogic
    {
        private BossRingsUI uiObject;

        private List<PlayObjectColor> colorList = new List<PlayObjectColor>()
        {
            PlayObjectColor.C,
            PlayObjectColor.D,
            PlayObjectColor.A,
            PlayObjectColor.B
        };

        public override void OnCreate()
		{
			base.OnCreate ();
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
            uiObject = (UnityEngine.Object.Instantiate(PrefabsReferance.instance.ColorRings) as GameObject).GetComponent<BossRingsUI>();
            return uiObject;
		}

        public override void OnHit(HitTreeData hitter, CounterByReferance counter)
        {
            PlayObjectColor color = hitter.hitData.playObject.SubType;
            if (!colorList.Contains(color))
            {
                return;
            }
            colorList.Remove(color);

            // The ring animation starts only while two or more lives remain before this hit is
            // applied, so the last matching colour gets no ring animation.
            if (uiObject != null && objectLives >= 2)
            {
                uiObject.StartCoroutine(uiObject.OnHitByColor(color, counter));
            }
            base.OnHit(hitter, counter);
        }
    }
}
