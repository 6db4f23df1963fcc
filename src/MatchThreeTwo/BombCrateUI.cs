/*
 * Shows a crate whose look follows objectLogic.objectLives. Init parents it to the board, sizes it
 * to one tile and activates it. OnHitEvent picks an effect from the current lives and then always
 * passes on to the base handler. With two or more lives it detaches one front layer and flings it
 * off the bottom of the screen along a curve. With one life it plays the item explosion and swaps
 * in BrokenSprite. At zero it plays only the bomb sound, and only if the break effect is not
 * disabled. ShowExplosion plays the explosion visuals and sound on demand.
 */
using UnityEngine;

namespace MatchThreeTwo
{
    public class BombCrateUI : PlayObjectBaseUI
    {
        [SerializeField] public SpriteRenderer MainSprite;
        [SerializeField] public GameObject[] FrontLayers;
        [SerializeField] public Sprite BrokenSprite;

		public override void Init ()
		{
            base.Init();
            transform.SetParent(Board.instance.BoardParent, false);
            transform.localScale = GraphicHelper.GetScaleToTileSize(MainSprite.sprite);
            gameObject.SetActive(true);
        }

        public void ShowExplosion()
        {
            // The break effect is given the sprite of the first child SpriteRenderer, so it pieces
            // apart whatever the crate currently shows.
            ExplodeEffect clone = ReferanceHandler.Get(ReferanceHandler.instance.ItemExplodeEffect).GetComponent<ExplodeEffect>();
            clone.gameObject.SetActive(true);
            clone.transform.position = transform.position;
            clone.transform.localScale = transform.lossyScale;
            clone.ShowEffect(GetComponentInChildren<SpriteRenderer>().sprite, false);

            GameObject explodeClone = ReferanceHandler.Get(ReferanceHandler.instance.BombExplodeParticle);
            explodeClone.transform.position = transform.position;
            explodeClone.SetActive(true);
            Audio.instance.playSound("BlockBlast-Bomb");
        }

       
        public override void OnHitEvent(HitTreeData data, CounterByReferance counter)
        {
            if (objectLogic.objectLives == 0 && !objectLogic.disableBreakEffect)
            {

                Audio.instance.playSound("BlockBlast-Bomb");
            }
            else if(objectLogic.objectLives>=2)
            {
                // For L lives the layer at index L-2 is taken, e.g. 3 lives throws FrontLayers[1]
                // and 2 lives throws FrontLayers[0], so the array needs at least L-1 entries for
                // the highest L that reaches here.
                GameObject topObj = FrontLayers[objectLogic.objectLives - 2];
                // World scale is read before reparenting, so the layer keeps its on-screen size
                // under the unit-scaled curve object.
                Vector3 originTopObjScale = topObj.transform.lossyScale;
                GameObject curveClone = Instantiate(ReferanceHandler.instance.CurveSprite);
                curveClone.transform.position = topObj.transform.position;
                curveClone.transform.localScale = Vector3.one;
                topObj.transform.SetParent(curveClone.transform);
                topObj.transform.localScale = originTopObjScale;
                topObj.transform.localPosition = Vector3.zero;
                topObj.SetActive(true);
                float randomX = 4;
                Vector3 pos = transform.position;
                pos.y = -10;
                // The x offset is 4*r - 2 with r in [0, 1.01], so about -2 to +2.04 around the
                // crate; y = -10 sends the layer below the board.
                pos.x += randomX * UnityEngine.Random.Range(0.0f, 1.01f) - randomX * 0.5f;
                curveClone.GetComponent<CurveLerp>().Show(pos, true);
                StartCoroutine(OnCantClick(counter));

                Audio.instance.playSound("BlockBlast2-egghit");
            }
            else if(objectLogic.objectLives==1)
            {
                ExplodeEffect clone = ReferanceHandler.Get(ReferanceHandler.instance.ItemExplodeEffect).GetComponent<ExplodeEffect>();
                clone.gameObject.SetActive(true);
                clone.transform.position = transform.position;
                clone.transform.localScale = transform.lossyScale;
                clone.ShowEffect(GetComponentInChildren<SpriteRenderer>().sprite, false);
                // The explosion above was started with the sprite found before this swap, so it
                // shows the intact crate breaking.
                MainSprite.sprite = BrokenSprite;
                StartCoroutine(OnCantClick(counter));

                Audio.instance.playSound("BlockBlast2-egghit");
            }


            // Runs in every branch, including zero lives with the break effect disabled and
            // negative lives.
            base.OnHitEvent(data, counter);
        }

       
    }
}
