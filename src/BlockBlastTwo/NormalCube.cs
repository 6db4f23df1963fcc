/*
 * Shows a standard coloured cube and changes its front sign by how many matching colours are
 * nearby. Init subscribes to the logic's sign and move-to-centre events, picks sprites by
 * subtracting one from the colour value, caches the break sprite, and shows the starting sign.
 * While the cube sits in a jail tile, the sign is hidden and a coroutine waits for the jail to
 * clear. A counter that every sign change increases ends waits that have become outdated.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BlockBlastTwo
{
    public class NormalCube : PlayObjectBaseUI
    {
        public SpriteRenderer MainSprite;
        public SpriteRenderer FrontSprite;
        public SpriteRenderer BackGlow;

        private PlayObjectBaseLogic.PlayObjectColor subType;
        /// <summary>
        /// Generation counter for jail waits; any call to OnChangeCubeSign makes waits that are
        /// already running stale.
        /// </summary>
        private int waitForJailDestroyCount;

        public override void Init()
        {
            base.Init();
            objectLogic.OnChangeCubeSignEvent += OnChangeCubeSign;
            objectLogic.OnMoveToCenterEvent += (Vector3 center, CounterByReferance counter) => { StartCoroutine(OnMoveToCenterEvent(center, counter)); };
            objectLogic.OnMoveToCenterEvent += (Vector3 center, CounterByReferance counter) => { StartCoroutine(OnMoveToCenterEventC(center, counter)); };

            PlayObjectBaseLogic.PlayObjectType playObjectType = objectLogic.MainType;
            subType = objectLogic.SubType;

            // Colour values are used as 1-based indices, so colour 1 maps to Items[0].
            MainSprite.sprite = ReferanceHandler.instance.Items[(int)subType - 1];

            transform.SetParent(Board.instance.BoardParent, false);
            transform.localScale = GraphicHelper.GetScaleToTileSize(MainSprite.sprite, 1);

            BreakEffect.instance.Cache(MainSprite.sprite);

            gameObject.SetActive(true);

            // Sets the plain front sign and main sprite before any neighbour count is known.
            OnChangeCubeSign(0);
        }

        public override void OnHitEvent(HitTreeData data, CounterByReferance counter)
        {
            // The spin-fall break effect plays only once the last life is gone and the logic has
            // not turned the effect off.
            if (objectLogic.objectLives == 0 && !objectLogic.disableBreakEffect)
            {
                BreakEffect.instance.transform.position = transform.position;
                BreakEffect.instance.CreateSpinFallDown(MainSprite.sprite);
            }

            base.OnHitEvent(data, counter);
        }

        private void OnChangeCubeSign(int nearMatchColorsCount)
        {
            // This increment runs on every call, jail or not, so any WaitForJailDestroyC already
            // running sees a changed count and stops.
            waitForJailDestroyCount++;

            if (objectLogic.CurrentTile != null && objectLogic.CurrentTile.IsJail())
            {
                FrontSprite.gameObject.SetActive(false);
                // A second increment gives the new wait its own value; the previous wait holds the
                // older value and exits.
                StartCoroutine(WaitForJailDestroyC(++waitForJailDestroyCount));
                return;
            }

            FrontSprite.gameObject.SetActive(true);

            bool isLevelUp = false;
            // Tiers: 0 to 4 shows the colour's own front, 5 to 6 shows ItemsFront[6], 7 to 8 shows
            // ItemsFront[7], and 9 or more shows ItemsFront[8]. The three higher tiers also count
            // as a level-up.
            if (nearMatchColorsCount <= 4)
            {
                FrontSprite.sprite = ReferanceHandler.instance.ItemsFront[(int)subType - 1];
            }
            else if (nearMatchColorsCount <= 6)
            {
                FrontSprite.sprite = ReferanceHandler.instance.ItemsFront[6];
                isLevelUp = true;
            }
            else if (nearMatchColorsCount <= 8)
            {
                FrontSprite.sprite = ReferanceHandler.instance.ItemsFront[7];
                isLevelUp = true;

            }
            else if (nearMatchColorsCount >= 9)
            {
                FrontSprite.sprite = ReferanceHandler.instance.ItemsFront[8];
                isLevelUp = true;

            }

            if (ProjectSelector.instance != null && ProjectSelector.instance.FrontsId == "6")
            {
                // With front set "6", the front is tinted with the colour's fill whenever its
                // alpha is not already 1.
                if (FrontSprite.color.a != 1)
                {
                    FrontSprite.color = ReferanceHandler.instance.CubeMissleFillColors[(int)subType - 1];
                }
            }

            // A level-up swaps the body to the replaceable version; otherwise the body returns to
            // the normal sprite, so lower counts undo an earlier level-up.
            if (isLevelUp)
            {
                MainSprite.sprite = ReferanceHandler.instance.ItemsReplaceable[(int)subType - 1];
            }
            else
            {
                MainSprite.sprite = ReferanceHandler.instance.Items[(int)subType - 1];
            }
        }

        public override void OnShowAsHint(bool isShow)
        {
            BackGlow.gameObject.SetActive(isShow);
            // Relative shifts of +3 and -3 cancel out only if show and hide calls come in pairs;
            // two shows in a row lift the sprites by 6.
            int sortingValue = isShow ? 3 : -3;
            BackGlow.sortingOrder += sortingValue;
            MainSprite.sortingOrder += sortingValue;
            FrontSprite.sortingOrder += sortingValue;
        }

        private IEnumerator WaitForJailDestroyC(int myWaitForJailDestroyCount)
        {
            // While the jail remains, this waits a frame at a time. Once the jail is gone,
            // OnChangeCubeSign(0) raises the counter, which ends this loop after one refresh.
            while (myWaitForJailDestroyCount == waitForJailDestroyCount)
            {
                if (objectLogic.CurrentTile.IsJail())
                {
                    yield return null;
                    continue;
                }
                OnChangeCubeSign(0);
            }
        }

        private IEnumerator OnMoveToCenterEvent(Vector3 center, CounterByReferance counter)
        {
            // The cube that is already at the centre, within 0.01 units, is drawn two orders above
            // the cubes moving toward it.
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
    }
}
