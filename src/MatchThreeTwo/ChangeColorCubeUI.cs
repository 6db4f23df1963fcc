/*
 * Shows the color-changing cube. Its sprite follows the logic's SubType, and a back glow appears
 * during hints and moves to center. Color changes redraw after a random short delay with a
 * creation effect. Init stops before hooking events, drawing or activating when the logic has no
 * current tile.
 */
using System.Collections;
using UnityEngine;

namespace MatchThreeTwo
{
    public class ChangeColorCubeUI : PlayObjectBaseUI
    {
        public SpriteRenderer MainSprite;
        public SpriteRenderer FrontSprite;
        public SpriteRenderer BackGlow;

        public override void Init()
        {
            base.Init();
            if (objectLogic.CurrentTile == null)
                return;

            // Two handlers run on each move-to-center: this view's glow coroutine and the
            // OnMoveToCenterEventC coroutine.
            objectLogic.OnMoveToCenterEvent += (center, counter, userSwipe) =>
            {
                StartCoroutine(this.OnMoveToCenterEvent(center, counter));
            };

            objectLogic.OnMoveToCenterEvent += (center, counter, userSwipe) =>
            {
                StartCoroutine(this.OnMoveToCenterEventC(center, counter, userSwipe));
            };

            SetGraphic();

            this.transform.SetParent(Board.instance.BoardParent, false);
            this.transform.localScale = GraphicHelper.GetScaleToTileSize(MainSprite.sprite, 1.0f);
            this.gameObject.SetActive(true);
        }

        /// <summary>
        /// Items is indexed by color minus one, so color 1 uses Items[0].
        /// </summary>
        public override void SetGraphic()
        {
            MainSprite.sprite = ReferanceHandler.instance.Items[(int)objectLogic.SubType - 1];
            BackGlow.sprite = MainSprite.sprite;
        }

        public override void OnHitEvent(HitTreeData data, CounterByReferance counter)
        {
            if (objectLogic.objectLives == 0 && !objectLogic.disableBreakEffect)
            {
                ExplodeEffect clone = ReferanceHandler.Get(ReferanceHandler.instance.ItemExplodeEffect).GetComponent<ExplodeEffect>();
                clone.gameObject.SetActive(true);
                clone.transform.position = this.transform.position;
                clone.transform.localScale = this.transform.lossyScale;
                clone.ShowEffect(GetComponentInChildren<SpriteRenderer>().sprite, false);
            }

            base.OnHitEvent(data, counter);
        }

        public override void OnShowAsHint(bool isShow)
        {
            BackGlow.gameObject.SetActive(isShow);
            // Sorting orders shift by +3 on show and −3 on hide, so calls must come in pairs or
            // the layers drift.
            int s = isShow ? 3 : -3;
            BackGlow.sortingOrder += s;
            MainSprite.sortingOrder += s;
            FrontSprite.sortingOrder += s;
        }

        IEnumerator OnMoveToCenterEvent(Vector3 center, CounterByReferance counter)
        {
            // The cube already at the center, within 0.01 units, draws above the one moving in
            // (8/9/7 against 6/7/5). The glow stays on for the move's duration.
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

        public IEnumerator ChangeColor(PlayObjectBaseLogic.PlayObjectColor subType, CounterByReferance counter)
        {
            // A random 0–0.3 s delay keeps several cubes from changing on the same frame.
            yield return new WaitForSeconds(Random.Range(0, .3f));
            SetGraphic();
            // On a wall tile the graphic changes quietly, with no effect, input lock or sound.
            if (!objectLogic.CurrentTile.IsWall())
            {
                GameObject clone = ReferanceHandler.Get(ReferanceHandler.instance.EndGameBoostCreationEffect);
                clone.transform.position = this.transform.position;
                clone.SetActive(true);
                StartCoroutine(OnCantClick(counter));
                Audio.instance.playSound("BlockBlast2-cubechange");
            }
        }
    }
}
