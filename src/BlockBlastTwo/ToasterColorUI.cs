/*
 * Shows a toaster in its sub type's color and animates its toasts. Init picks the body sprite and
 * sets the toast prefab's sprite from the sub type, so every later clone shows the matching toast.
 * CreateToast plays the sound and calls the objective action for the flight target. It then
 * bounces a cloned toast above the toaster and either destroys it or sends it along a CurveLerp
 * effect sized to the objective icon, with a static throttle on the landing sparkle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;


namespace BlockBlastTwo
{
    public class ToasterColorUI : PlayObjectBaseUI
    {
        public SpriteRenderer MainSprite;
        public GameObject toastPrefab;
        public Sprite[] ColorSprites;
        /// <summary>
        /// This timestamp is separate from the all-colors toaster's. It spaces sparkles from
        /// colored toasters at least 0.5 seconds apart.
        /// </summary>
        static float lastObjectiveSparkleEffectTime;
        public override void Init()
        {
            base.Init();
            // Without a tile, Init skips sprite setup and parenting and does not activate the
            // object.
            if (objectLogic.CurrentTile == null)
            {
                return;
            }
            // Body sprites are indexed one below the sub type value, toasts by the value itself:
            // sub type 3 uses ColorSprites[2] and ToasterToast[3].
            MainSprite.sprite = ColorSprites[((int)objectLogic.SubType - 1)];
            toastPrefab.GetComponentInChildren<SpriteRenderer>(true).sprite = ReferanceHandler.instance.ToasterToast[(int)objectLogic.SubType];
            transform.SetParent(Board.instance.BoardParent, false);
            transform.localScale = GraphicHelper.GetScaleToTileSize(MainSprite.sprite);
            gameObject.SetActive(true);
        }

        public IEnumerator CreateToast(Func<Vector3> reduceObjectiveAction)
        {
            Audio.instance.playSound("BlockBlast2-toast", 0.05f);
            // The objective is reduced at once; the returned position is only used when the
            // toaster is an objective.
            Vector3 curveSpinTo = reduceObjectiveAction == null ? Vector3.zero : reduceObjectiveAction();
            GameObject clone = Instantiate(toastPrefab);
            clone.transform.SetParent(toastPrefab.transform.parent);
            clone.transform.localScale = toastPrefab.transform.localScale;
            clone.SetActive(true);

            // With a tile size of 1, the toast rises from 0.5 to 2.0 above the centre in 0.15
            // seconds, drops to 1.5 in 0.05 seconds, then pauses 0.3 seconds.
            Vector3 startPosition = transform.position + new Vector3(0, Board.instance.GetWorldTileSize() * 0.5f, 0);
            Vector3 midPosition = startPosition + new Vector3(0, Board.instance.GetWorldTileSize() * 1.5f, 0);
            Vector3 endPosition = startPosition + new Vector3(0, Board.instance.GetWorldTileSize() * 1f, 0);

            float durationA = 0.15f;
            float durationB = 0.05f;
            float startTime = Time.time;
            float normalize = 0;
            while (normalize < 1)
            {
                normalize = (Time.time - startTime) / durationA;
                normalize = normalize > 1 ? 1 : normalize;
                clone.transform.position = Vector3.Lerp(startPosition, midPosition, normalize);
                yield return null;
            }
            startTime = Time.time;
            normalize = 0;
            while (normalize < 1)
            {
                normalize = (Time.time - startTime) / durationB;
                normalize = normalize > 1 ? 1 : normalize;
                clone.transform.position = Vector3.Lerp(midPosition, endPosition, normalize);
                yield return null;
            }
            yield return new WaitForSeconds(0.3f);
            if (reduceObjectiveAction == null)
            {
                // When the toaster is not an objective, the toast clone is destroyed after the
                // bounce.
                Destroy(clone);
                yield break;
            }
            // World scale is captured before reparenting under the root-level effect of scale one,
            // which keeps the toast's on-screen size.
            var startScale = clone.transform.lossyScale;
            MainAndSub mainAndSub = new MainAndSub(objectLogic.MainType, objectLogic.SubType);

            var effect = Instantiate(ReferanceHandler.instance.CurveSprite);
            effect.transform.localScale = Vector3.one;
            effect.transform.position = clone.transform.position;
            clone.transform.SetParent(effect.transform);
            clone.transform.localPosition = Vector3.zero;
            clone.transform.localScale = startScale;
            var renderers = clone.GetComponentsInChildren<SpriteRenderer>(true);
            foreach (var item in renderers)
            {
                // Sorting is raised by 10 so the flying toast draws over the board.
                item.sortingOrder += 10;
            }
            CurveLerp.Add(mainAndSub, clone);
            float targetWidth = LevelObjectives.instance.GetObjectiveWidth(objectLogic);
            float mySpriteWidth = effect.GetComponentInChildren<SpriteRenderer>(true).bounds.size.x;
            CurveLerp curveLerpEffect = effect.GetComponent<CurveLerp>();
            // Scales from 1 to the target width over the sprite width, for example 0.6 / 1.2 =
            // 0.5, so the toast lands at the icon's size.
            curveLerpEffect.endScale = targetWidth / mySpriteWidth;
            curveLerpEffect.startScale = 1;
            Action finishSound = () =>
            {
                // The sparkle is suppressed within 0.5 seconds of the last one.
                if (Time.time - lastObjectiveSparkleEffectTime < 0.5f)
                {
                    return;
                }
                var toBreakEfffect = ReferanceHandler.Get(ReferanceHandler.instance.EndGameBoostCreationEffect);
                toBreakEfffect.transform.position = curveSpinTo;
                toBreakEfffect.SetActive(true);
                lastObjectiveSparkleEffectTime = Time.time;
            };
            curveLerpEffect.Show(
                curveSpinTo, true,
                finishSound);
        }
    }
}
