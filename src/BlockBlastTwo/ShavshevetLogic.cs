/*
 * A stationary piece that can't be touched but is hit by its neighbors; it becomes breakable only
 * after hits from each of colors A through D. Its huge starting lives keep it alive until the last
 * color is crossed off. Lives then drop to 1, and base.OnHit finishes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BlockBlastTwo
{
    public class ShavshevetLogic : PlayObjectBaseLogic
    {
        /// <summary>
        /// Colors still needed. Each one is removed once, so repeat hits of a color, or hits from
        /// colors outside A to D, leave the list unchanged.
        /// </summary>
        List<PlayObjectColor> hitterColors = new List<PlayObjectColor>()
        {
            PlayObjectColor.A,
            PlayObjectColor.B,
            PlayObjectColor.C,
            PlayObjectColor.D
        };
		public ShavshevetUI uiObject;

        public override void OnCreate()
        {
           base.OnCreate();
           objectLives = 10000000;
        }

      
        public override void OnHit(HitTreeData hitter, CounterByReferance counter)
        {
            PlayObjectColor hitterPoColor = hitter.hitData.playObject.SubType;
            if (hitterColors.Contains(hitterPoColor))
            {
                hitterColors.Remove(hitterPoColor);
            }
            if (hitterColors.Count == 0)
            {
                // Set before base.OnHit, so the hit that removes the last color is processed with
                // lives at 1.
                objectLives = 1;
            }
			if (uiObject != null)
			{
				// Runs the spin effect on the UI object, lighting the front layer for the hitter's
				// color; destroy is false here.
				uiObject.StartCoroutine(uiObject.ShowHitEffect(hitterPoColor, false, counter, null));
			}
            base.OnHit(hitter, counter);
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
			uiObject = GameObject.Instantiate(PrefabsReferance.instance.Shavshevet).GetComponent<ShavshevetUI>();
			return uiObject;
		}
	}
}
