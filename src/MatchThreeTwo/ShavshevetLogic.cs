/*
 * Defines a board object that breaks only after it has been hit by each of four colors.
 * ShavshevetLogic keeps the colors not yet seen and crosses one off on each hit. Once the list is
 * empty, it drops its lives to 1. Each hit also starts the UI's spinning hit effect for that
 * color. ShavshevetUI lights the front layer matching the color and, when lives reach zero, plays
 * the break effect.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MatchThreeTwo
{
    public class ShavshevetLogic : PlayObjectBaseLogic
    {
        public ShavshevetUI uiObject;
        /// <summary>
        /// Colors still needed; a hit by a color already removed or outside this set changes
        /// nothing here.
        /// </summary>
        List<PlayObjectColor> hitterColors = new List<PlayObjectColor>() { PlayObjectColor.A, PlayObjectColor.B, PlayObjectColor.C, PlayObjectColor.D };

        public ShavshevetLogic() { }
        public override void OnCreate()
        {
            base.OnCreate();
            // Lives are kept this high until all four colors have hit.
            objectLives = 10000000;
        }
        public override void OnHit(HitTreeData hitter, CounterByReferance counter, bool ignoreCreation)
        {
            PlayObjectColor currentColor = hitter.hitData.playObject.SubType;
            if (hitterColors.Contains(currentColor))
            {
                hitterColors.Remove(currentColor);
            }

            if (hitterColors.Count== 0)
            {
                objectLives = 1;
            }
            if(uiObject != null)
            {
                uiObject.StartCoroutine(uiObject.ShowHitEffect(currentColor,false, counter, null));
            }
            base.OnHit(hitter, counter, ignoreCreation);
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
    public class ShavshevetUI : PlayObjectBaseUI
    {
        public SpriteRenderer SizeRef;
        public Transform root;
        public GameObject[] FrontLayers;

        public override void Init()
        {
            base.Init();
            this.transform.SetParent(Board.instance.BoardParent, false);
            transform.localScale = GraphicHelper.GetScaleToTileSize(SizeRef.sprite, 1f);
            gameObject.SetActive(true);
        }

        public IEnumerator ShowHitEffect(PlayObjectBaseLogic.PlayObjectColor color, bool destroy, CounterByReferance counter, Action onFinish)
        {

            if (destroy)
            {
                var endEffect = ReferanceHandler.Get(ReferanceHandler.instance.EndGameBoostCreationEffect);
                endEffect.transform.position = this.transform.position;
                endEffect.SetActive(true);
                
            }
            // The index is the color value minus one. Only values that give 0..3 light a front
            // layer; other colors only spin.
            int index = ((int) color) - 1;
            if (index >= 0 && index <= 3)
            {
                FrontLayers[index].SetActive(true);
            }
            // The spin lasts about one second. Each frame the speed is multiplied by (1 - elapsed
            // fraction), so it decays quickly: by 0.5 s the running speed is at most half of what
            // it was. onFinish fires once, on the first frame past 0.3 s.
            float startTime = Time.time;
            float normalize = 0;
            float rotateSpeed = 200;
            
            while (normalize < 1)
            {
                normalize = (Time.time - startTime) / 1f;
                rotateSpeed *= (1 - normalize);
                root.transform.localEulerAngles += Vector3.forward * rotateSpeed;
                if (normalize > 1f * 0.3f && onFinish != null)
                {
                    onFinish.Invoke();
                    onFinish = null;
                }

                yield return null;
            }

        }
        public override void OnHitEvent(HitTreeData data, CounterByReferance counter)
        {
            // On the breaking hit, the destroy variant also passes base.OnHitEvent as its
            // callback. It therefore runs again about 0.3 s into the effect, in addition to the
            // direct call below.
            if (objectLogic.objectLives == 0 && !objectLogic.disableBreakEffect)
            {

                StartCoroutine(ShowHitEffect(PlayObjectBaseLogic.PlayObjectColor.A, true, counter, () => base.OnHitEvent(data, counter)));
                
            }
            base.OnHitEvent(data, counter);
        }
    }
}
