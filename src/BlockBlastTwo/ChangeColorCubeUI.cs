/*
 * The view for the color-changing cube. MainSprite and FrontSprite show the color, and BackGlow
 * lights up during moves to center and hints. Sprites and tints are looked up by SubType - 1, so
 * colors are expected to start at 1. ChangeColor waits a random delay, swaps the sprite, and on
 * non-wall tiles plays a burst, a sound and OnCantClick.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace BlockBlastTwo
{
    public class ChangeColorCubeUI : PlayObjectBaseUI
    {
        public SpriteRenderer MainSprite;
        public SpriteRenderer FrontSprite;
        public SpriteRenderer BackGlow;

        public override void Init()
        {
            base.Init();

            // With no tile, Init stops before registering events, setting sprites, parenting or
            // activating the object.
            if (objectLogic.CurrentTile == null) return;
            objectLogic.OnMoveToCenterEvent += (Vector3 center,CounterByReferance counter) => { StartCoroutine(OnMoveToCenterEvent(center, counter)); };
            // Both handlers fire on each event. The first runs the sorting and glow coroutine in
            // this class, and the second starts OnMoveToCenterEventC.
            objectLogic.OnMoveToCenterEvent += (Vector3 center, CounterByReferance counter) => { StartCoroutine(OnMoveToCenterEventC(center,counter)); };

            MainSprite.sprite = ReferanceHandler.instance.ItemsReplaceable[(int)objectLogic.SubType-1];
            UpdateFrontSprite();

            transform.SetParent(Board.instance.BoardParent, false);

            transform.localScale =
                GraphicHelper.GetScaleToTileSize(MainSprite.sprite, sizeMultiplyVal: 1);

            BreakEffect.instance.Cache(MainSprite.sprite);

            gameObject.SetActive(true);         
        }

        void UpdateFrontSprite()
        {
            // The front tint applies only when a project selector exists and its FrontsId is "6".
            if (ProjectSelector.instance != null)
                if (ProjectSelector.instance.FrontsId == "6")
                    FrontSprite.color = ReferanceHandler.instance.CubeMissleFillColors[(int)objectLogic.SubType - 1];
        }

        public override void OnHitEvent(HitTreeData data, CounterByReferance counter)
        {
            if (objectLogic.objectLives == 0 && !objectLogic.disableBreakEffect)
            {
                BreakEffect.instance.transform.position = transform.position;
                BreakEffect.instance.CreateSpinFallDown(MainSprite.sprite);
            }
            base.OnHitEvent(data, counter);
        }

        public override void OnShowAsHint(bool isShow)
        {

            BackGlow.gameObject.SetActive(isShow);

            // Showing raises all three sorting orders by 3 and hiding lowers them by 3, so show
            // and hide calls must pair up.
            int offset = isShow ? 3 : -3;
            BackGlow.sortingOrder += offset;
            MainSprite.sortingOrder += offset;
            FrontSprite.sortingOrder += offset;
        }

        IEnumerator OnMoveToCenterEvent(Vector3 center, CounterByReferance counter)
        {
            // A cube already at the center (within 0.01) draws at 7/8/9, above moving cubes at
            // 5/6/7. The glow then lasts for moveToCenterDuration.
            if (Vector3.Distance(transform.position, center) < 0.01f)
            {

                MainSprite.sortingOrder = 8;
                FrontSprite.sortingOrder = 9;
                BackGlow.sortingOrder = 7;

            }
            else
            {
                MainSprite.sortingOrder = 6;
                FrontSprite.sortingOrder = 7;
                BackGlow.sortingOrder = 5;
            }

            BackGlow.gameObject.SetActive(true);

            yield return new WaitForSeconds(moveToCenterDuration);

            BackGlow.gameObject.SetActive(false);
        }

        public IEnumerator ChangeColor(PlayObjectBaseLogic.PlayObjectColor subType,CounterByReferance counter) 
        {
            // The random delay of 0–0.3 s staggers cubes that change on the same fall-down.
            yield return new WaitForSeconds(Random.Range(0, 0.15f * 2));
            MainSprite.sprite = ReferanceHandler.instance.ItemsReplaceable[(int)objectLogic.SubType - 1];
            if (!objectLogic.CurrentTile.IsWall())
            { 
                GameObject burstEffect = ReferanceHandler.Get(ReferanceHandler.instance.EndGameBoostCreationEffect);
                burstEffect.transform.position = transform.position;
                burstEffect.SetActive(true);

                StartCoroutine(OnCantClick(counter));
                Audio.instance.playSound("BlockBlast2-cubechange", 0.05f);
            }
            UpdateFrontSprite();
        }
    }
}
