/*
 * Shows a crystal ball sprite that matches its color, plays a break effect on its final hit, and
 * animates the color changes that CrystalBallLogic requests.
 */
using System.Collections;
using UnityEngine;


namespace MatchThreeTwo

{

    public class CrystalBallUI : PlayObjectBaseUI
    {
        public SpriteRenderer MainSprite;
        public Sprite[] crystallBallSprites;
        #region Unity functions

        public CrystalBallUI()
        {
        }

        #endregion

        #region Class functions

        public override void Init()
        {
            base.Init();

            // With no tile, the object is left inactive and unscaled.
            if (objectLogic.CurrentTile == null)
                return;

            // crystallBallSprites is indexed by SubType - 1, so SubType 1 uses the first sprite.
            MainSprite.sprite = crystallBallSprites[(int)objectLogic.SubType - 1];
            transform.SetParent(Board.instance.BoardParent, false);
            transform.localScale = GraphicHelper.GetScaleToTileSize(MainSprite.sprite, 1);

            gameObject.SetActive(true);
        }

        #endregion

        #region Event logic


        public override void OnHitEvent(HitTreeData data, CounterByReferance counter)
        {
            if (objectLogic.objectLives == 0)
            {
                if (!objectLogic.disableBreakEffect)
                {
                    // The pooled explosion copies this object's world scale and the sprite of the
                    // first SpriteRenderer found in its children.
                    var go = ReferanceHandler.Get(ReferanceHandler.instance.ItemExplodeEffect).GetComponent<ExplodeEffect>();
                    go.gameObject.SetActive(true);
                    go.transform.position = transform.position;
                    go.transform.localScale = transform.lossyScale;
                    go.ShowEffect(GetComponentInChildren<SpriteRenderer>().sprite);
                }
            }

            // The base handler runs on every hit, not only the final one.
            base.OnHitEvent(data, counter);
        }

        public IEnumerator ChangeColor(PlayObjectBaseLogic.PlayObjectColor subType, CounterByReferance counter)
        {
            // A random wait of 0 to 0.3 seconds staggers balls that change at the same time. After
            // the wait, the sprite is read from objectLogic.SubType as it stands then.
            yield return new WaitForSeconds(Random.Range(0, 0.3f));
            var clone = ReferanceHandler.Get(ReferanceHandler.instance.EndGameBoostCreationEffect);
            clone.transform.position = transform.position;
            clone.SetActive(true);
            MainSprite.sprite = crystallBallSprites[(int)objectLogic.SubType - 1];
            // OnCantClick receives the caller's counter, so the change is tied to the same count
            // the fall-down handlers share.
            StartCoroutine(OnCantClick(counter));
            Audio.instance.playSound("BlockBlast2-cubechange", 0.05f);
        }
        #endregion
    }
}
