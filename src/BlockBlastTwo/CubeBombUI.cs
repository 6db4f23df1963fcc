/*
 * Draws a bomb tile whose fill bar is revealed through a sprite mask as matching cubes are
 * collected, and plays an explosion when its logic runs out of lives. Init picks the sprite and
 * fill colour from SubType, sizes the object to a tile and hides the fill. Each call of
 * OnPlayobjectDestroyed starts a coroutine that flies a copy of the destroyed cube's sprite to the
 * bomb and, once it lands, widens the mask for the given remaining fraction. OnHitEvent spawns the
 * effect and destructs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BlockBlastTwo
{
    public class CubeBombUI : PlayObjectBaseUI
    {
        public SpriteRenderer MainSprite;

        public SpriteRenderer FillBar;

        public SpriteMask Mask;

        /// <summary>
        /// Width of the mask sprite and the mask's starting X scale, read in Init before the scale
        /// is zeroed; the fill math scales from these two values.
        /// </summary>
        float maskXSize;
        float maskXScale;

        public override void Init()
        {
            base.Init();

            // SubType is one-based here: SubType 1 reads index 0 of each colour array.
            Sprite sprite = ReferanceHandler.instance.CubeBombColors[(int)objectLogic.SubType - 1];
            MainSprite.sprite = sprite;
            FillBar.color = ReferanceHandler.instance.CubeMissleFillColors[(int)objectLogic.SubType - 1];

            transform.SetParent(Board.instance.BoardParent, false);
            transform.localScale = GraphicHelper.GetScaleToTileSize(MainSprite.sprite);

            BreakEffect.instance.Cache(MainSprite.sprite);

            gameObject.SetActive(true);

            maskXSize = Mask.sprite.bounds.size.x;
            maskXScale = Mask.transform.localScale.x;
            // An X scale of 0 hides the fill bar entirely until the first collected cube widens
            // the mask.
            Mask.transform.localScale = new Vector3(0f, 1f, 0f);
            // A new sorting layer is shared only by FillBar and the mask's custom range (orders 0
            // to 20), so the mask clips the fill bar and nothing else on the board.
            int maskableLayer = GameHandler.instance.GetNewLayerId();
            FillBar.sortingLayerID = SortingLayerHelper.GetID(maskableLayer);
            Mask.isCustomRangeActive = true;
            Mask.frontSortingLayerID = SortingLayerHelper.GetID(maskableLayer);
            Mask.backSortingLayerID = SortingLayerHelper.GetID(maskableLayer);
            Mask.frontSortingOrder = 20;
            Mask.backSortingOrder = 0;
        }

        public void OnPlayobjectDestroyed(PlayObjectBaseLogic incomingObjectLogic, float fillPrecent)
        {
            StartCoroutine(OnPlayobjectDestroyedC(incomingObjectLogic, fillPrecent));
        }

        IEnumerator OnPlayobjectDestroyedC(PlayObjectBaseLogic incomingObjectLogic, float fillPrecent)
        {
            bool projectileArrive = false;

            Vector3 curveSpinTo = this.transform.position;

            GameObject effect = Instantiate(ReferanceHandler.instance.CurveSprite);
            effect.transform.position = incomingObjectLogic.CurrentTile.GetPosition();
            effect.transform.localScale = Vector3.one;

            GameObject copy = new GameObject();

            // The flying copy shows the destroyed object's item sprite, again indexed by its
            // SubType minus one.
            Sprite sprite = ReferanceHandler.instance.Items[(int)incomingObjectLogic.SubType - 1];

            copy.transform.SetParent(effect.transform);

            copy.transform.localScale = GraphicHelper.GetScaleToTileSize(sprite) * GetComponentInParent<Canvas>().transform.lossyScale.x;
            copy.transform.localPosition = Vector3.zero;

            copy.SetActive(true);
            copy.AddComponent<SpriteRenderer>().sprite = sprite;
            copy.GetComponent<SpriteRenderer>().sortingOrder = 4;

            CurveLerp comp = effect.GetComponent<CurveLerp>();

            comp.endScale = 0.5f;
            comp.duration = 0.5f;
            comp.bendMultiplyP = 0.5f;
            comp.bendMultiplyN = 0.5f;

            comp.Show(curveSpinTo, true, () =>
            {
                projectileArrive = true;
            });

            // The mask changes only after CurveLerp reports arrival, so the bar grows when the
            // projectile reaches the bomb.
            while (!projectileArrive)
            {
                yield return null;
            }

            float startf = 0.18f;
            float endf = 1f;

            float delta = endf - startf;

            fillPrecent = fillPrecent > 1 ? 1 : fillPrecent;
            fillPrecent = fillPrecent < 0 ? 0 : fillPrecent;

            // fillPrecent is the fraction still to collect. The mask factor is (1 - fillPrecent) *
            // 0.82 + 0.18, so a full count still shows 18% of the bar and zero shows all of it.
            // For 0.7 remaining, the factor is 0.3 * 0.82 + 0.18 = 0.426. The X position moves the
            // mask's centre left by maskXSize / 2 * (1 - factor), so the shown part grows from the
            // left.
            Mask.transform.localPosition = new Vector3(-(maskXSize * 0.5f) + ((maskXSize * 0.5f) * ((1 - fillPrecent) * delta + startf)), 0, 0);
            Mask.transform.localScale = new Vector3(maskXScale * ((1 - fillPrecent) * delta + startf), 1f, 0f);

            StartCoroutine(OnCantClick(new CounterByReferance()));
        }

        public override void OnHitEvent(HitTreeData data, CounterByReferance counter)
        {
            // Only a hit that leaves zero lives sets off the explosion; earlier hits do nothing
            // here.
            if (objectLogic.objectLives == 0)
            {
                GameObject explodeEffect = ReferanceHandler.Get(ReferanceHandler.instance.expSmall);
                explodeEffect.transform.position = transform.position;
                explodeEffect.SetActive(true);
                Audio.instance.playSound("BlockBlast-Bomb");

                Destruct(false);
            }
        }
    }
}
