/*
 * Draws a cube missile and fills its progress bar through a sprite mask as cubes of its color are
 * collected. Each call from CubeMissleLogic starts a coroutine that flies a copy of the collected
 * cube's sprite to the missile. Once the copy lands, the coroutine widens the mask to match the
 * fraction still to collect. On the final hit it raises the hit counter, hands it to a pooled
 * horizontal rocket effect, hides itself and destructs.
 */
using System.Collections;
using UnityEngine;

namespace MatchThreeTwo
{
    public class CubeMissleUI : PlayObjectBaseUI
    {
        public SpriteRenderer MainSprite, FillBar;
        public SpriteMask Mask;
        /// <summary>
        /// The mask's sprite width and its original x scale, read in Init before the scale is
        /// zeroed. The fill math uses both later.
        /// </summary>
        float maskXSize;
        float maskXScale;

        #region Unity functions

        public CubeMissleUI()
        {
        }

        #endregion

        #region Class functions

        public override void Init()
        {
            base.Init();

            // Both the missile sprite and the fill color are chosen by SubType - 1.
            var tempGraphic = ReferanceHandler.instance.CubeMissleColors[(int)objectLogic.SubType - 1];
            MainSprite.sprite = tempGraphic;
            FillBar.color = ReferanceHandler.instance.CubeMissleFillColors[(int)objectLogic.SubType - 1];
            transform.SetParent(Board.instance.BoardParent, false);
            transform.localScale = GraphicHelper.GetScaleToTileSize(MainSprite.sprite, 1);

            gameObject.SetActive(true);

            maskXSize = Mask.sprite.bounds.size.x;
            maskXScale = Mask.transform.localScale.x;
            // With zero width the fill bar starts fully hidden.
            Mask.transform.localScale = new Vector3(0, 1, 0);

            // A new sorting layer per missile, with the mask's custom range limited to that layer
            // and orders 0 to 20, keeps the mask from clipping anything but this fill bar.
            var layerId = GameHandler.instance.GetNewLayerId();
            FillBar.sortingLayerID = SortingLayerHelper.GetID(layerId);
            Mask.isCustomRangeActive = true;
            Mask.frontSortingLayerID = SortingLayerHelper.GetID(layerId);
            Mask.backSortingLayerID = SortingLayerHelper.GetID(layerId);
            Mask.frontSortingOrder = 20;
            Mask.backSortingOrder = 0;
        }
        #endregion
        #region Event logic
        public void OnPlayobjectDestroyed(PlayObjectBaseLogic incomingObjectLogic, float fillPrecent)
        {
            StartCoroutine(OnPlayobjectDestroyedC(incomingObjectLogic, fillPrecent));
        }
        private IEnumerator OnPlayobjectDestroyedC(PlayObjectBaseLogic incomingObjectLogic, float fillPrecent)
        {
            var projectileArrive = false;
            var curveSpinTo = transform.position;
            var effect = Instantiate(ReferanceHandler.instance.CurveSprite);
            effect.transform.position = incomingObjectLogic.CurrentTile.GetPosition();
            effect.transform.localScale = Vector3.one;

            var copy = new GameObject();
            var sprite = ReferanceHandler.instance.Items[(int)incomingObjectLogic.SubType - 1];
            copy.transform.SetParent(effect.transform);
            // The copy is fitted to one tile and scaled by the world x scale of the parent canvas.
            copy.transform.localScale = GraphicHelper.GetScaleToTileSize(sprite, 1) * transform.GetComponentInParent<Canvas>().transform.lossyScale.x;
            copy.transform.localPosition = Vector3.zero;
            copy.SetActive(true);
            copy.AddComponent<SpriteRenderer>().sprite = sprite;
            copy.GetComponent<SpriteRenderer>().sortingOrder = 4;

            var curveLerp = effect.GetComponent<CurveLerp>();
            curveLerp.endScale = 0.5f;
            curveLerp.duration = 0.5f;
            curveLerp.bendMultiplyP = 0.5f;
            curveLerp.bendMultiplyN = 0.5f;
            curveLerp.Show(curveSpinTo, true, () => { projectileArrive = true; });
            // The bar does not change until the curve's completion callback sets projectileArrive.
            while (!projectileArrive)
            {
                yield return null;
            }

            var startf = 0.18f;
            var endf = 1f;
            var delta = endf - startf;

            // A negative remainder, possible when counting continues past zero, is clamped so the
            // bar shows full.
            fillPrecent = fillPrecent > 1 ? 1 : fillPrecent;
            fillPrecent = fillPrecent < 0 ? 0 : fillPrecent;
            // The width factor is (1 - fillPrecent) * 0.82 + 0.18. For example, 0.6 remaining
            // gives 0.508, and nothing remaining gives 1. When maskXScale is 1, the position term
            // keeps the left edge fixed at -maskXSize/2.
            Mask.transform.localPosition = new Vector3(-maskXSize * 0.5f + maskXSize * 0.5f * ((1 - fillPrecent) * delta + startf), 0, 0);
            Mask.transform.localScale = new Vector3(maskXScale * ((1 - fillPrecent) * delta + startf), 1, 0);

            // A new counter is passed, so this reaction is not counted on the shared hit counter.
            StartCoroutine(OnCantClick(new CounterByReferance()));
        }
        public override void OnHitEvent(HitTreeData data, CounterByReferance counter)
        {
            if (objectLogic.objectLives == 0)
            {
                // The counter is raised here and passed to the RocketEffect component. Nothing in
                // this class lowers it.
                counter.counter++;
                var go = ReferanceHandler.Get(ReferanceHandler.instance.CubeHorizontalRocketEffect);
                go.transform.position = transform.position;
                go.SetActive(true);
                go.GetComponent<RocketEffect>().Counter = counter;
                // The object is hidden at once while the rocket effect plays on, and the base
                // handler is not called.
                gameObject.SetActive(false);
                Audio.instance.playSound("BlockBlast-Rocket", 0.05f);
                Destruct();
            }
        }
        #endregion
    }
}
