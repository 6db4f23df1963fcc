/*
 * Draws the piece, lights one front layer per color that has hit it, and spins its root with a
 * decaying speed on each hit. On the final hit it also shows a burst effect and defers the base
 * hit handling until the spin is 30% through.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BlockBlastTwo
{
    public class ShavshevetUI : PlayObjectBaseUI
    {
        public SpriteRenderer SizeRef;
        public Transform root;
        public GameObject[] FrontLayers;
        public override void Init()
        {
            base.Init();
            transform.SetParent(Board.instance.BoardParent, false);
            transform.localScale = GraphicHelper.GetScaleToTileSize(SizeRef.sprite);
            gameObject.SetActive(true);
        }
		public IEnumerator ShowHitEffect(PlayObjectBaseLogic.PlayObjectColor color, bool destroy, CounterByReferance counter, Action onFinish)
		{
			if (destroy)
			{
                GameObject bomb = ReferanceHandler.Get(ReferanceHandler.instance.EndGameBoostCreationEffect);
				bomb.transform.position = transform.position;
                bomb.SetActive(true);
            }
			// Colors are 1-based; only 1 to 4 map to FrontLayers[0..3], and any other color lights
			// nothing.
			int index = (int)color-1;
            if (index>=0 && index <= 3)
            {
				FrontLayers[index].SetActive(true);

            }
            float gameTimeStarted = Time.time;
            float normalize = 0;
            float rotateSpeed = 200;
            // Runs for one second. Speed is multiplied by (1 - progress) every frame, so the spin
            // dies off quickly; by half a second each frame scales it by 0.5 or less.
            while (normalize < 1)
            {
                normalize = (Time.time - gameTimeStarted) / 1f;
                rotateSpeed *= (1 - normalize);
				root.transform.localEulerAngles += Vector3.forward * rotateSpeed;
                // onFinish runs once, on the first frame past 30% progress, then is cleared.
                if (normalize > 0.3f && onFinish != null)
                {
                    onFinish();
                    onFinish = null;
                }

                yield return null;
            }
  
		}

		public override void OnHitEvent(HitTreeData data, CounterByReferance counter)
		{
			if (objectLogic.objectLives == 0)
			{
                if (!objectLogic.disableBreakEffect)
                {
					// With the break effect on, base handling moves into the spin's onFinish, and
					// the early return stops it from also running below. With disableBreakEffect
					// set it runs immediately.
					StartCoroutine(ShowHitEffect(PlayObjectBaseLogic.PlayObjectColor.A, true, counter, delegate
					{
						base.OnHitEvent(data, counter);
					}));
					return;
				}
			}
			base.OnHitEvent(data, counter);
		}
	}
}
