/*
 * Shows a penguin trapped in ice, scaled to a tile under the board parent. Every hit that reaches
 * this handler with lives above zero, or at zero with the break effect on, spawns an explode
 * effect at its position. A killing hit uses the first child sprite for the effect and sets the
 * penguin's sorting order to 5. A lesser hit plays the ice sound, shows one front layer for the
 * lives left and starts OnCantClick. The base handler runs last in every case.
 */
using UnityEngine;

namespace MatchThreeTwo
{
    public class PenguineIceUI : PlayObjectBaseUI
    {
        public SpriteRenderer MainSprite;
		public SpriteRenderer PenguinSprite;
		public GameObject[] FrontLayers;
        public override void Init()
        {
            base.Init();
            transform.SetParent(Board.instance.BoardParent, false);
            transform.localScale = GraphicHelper.GetScaleToTileSize(MainSprite.sprite, 1f);
            gameObject.SetActive(true);
        }
        public override void OnHitEvent(HitTreeData data, CounterByReferance counter)
        {
            if (objectLogic.objectLives == 0 && !objectLogic.disableBreakEffect)
            {
                ExplodeEffect effect = ReferanceHandler.Get(ReferanceHandler.instance.ItemExplodeEffect).GetComponent<ExplodeEffect>();
                effect.gameObject.SetActive(true);
                effect.transform.position = transform.position;
                effect.transform.localScale = transform.lossyScale;
                effect.ShowEffect(GetComponentInChildren<SpriteRenderer>().sprite, false);
				PenguinSprite.sortingOrder = 5;
            }
            else if(objectLogic.objectLives > 0)
            {
                ExplodeEffect effect = ReferanceHandler.Get(ReferanceHandler.instance.ItemExplodeEffect).GetComponent<ExplodeEffect>();
                effect.gameObject.SetActive(true);
                effect.transform.position = transform.position;
                effect.transform.localScale = transform.lossyScale;
                effect.ShowEffect(MainSprite.sprite, false);
                Audio.instance.playSound("BlockBlast2-icehit",0.05f);
                for (int i = 0; i < FrontLayers.Length; i++)
                {
					// Only the layer at index lives minus 2 stays active. For example, 3 lives
					// shows layer 1, 2 lives shows layer 0, and 1 life gives index -1, hiding them
					// all.
					FrontLayers[i].SetActive(i == objectLogic.objectLives-2);
                }

                StartCoroutine(OnCantClick(counter));
            }
            base.OnHitEvent(data,counter);
        }
        
    }
}
