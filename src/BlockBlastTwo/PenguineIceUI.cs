/*
 * Shows the penguin ice block. It plays a break effect and an ice sound on each non-final hit and
 * shows the front layer that matches the lives left. The last hit breaks the ice and lowers the
 * penguin's draw order.
 */
using UnityEngine;

namespace BlockBlastTwo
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
            transform.localScale = GraphicHelper.GetScaleToTileSize(MainSprite.sprite, 1);
            BreakEffect.instance.Cache(MainSprite.sprite);
            gameObject.SetActive(true);
        }

        public override void OnHitEvent(HitTreeData data, CounterByReferance counter)
        {
            if (objectLogic.objectLives == 0 && !objectLogic.disableBreakEffect)
            {
                BreakEffect.instance.transform.position = transform.position;
                BreakEffect.instance.CreateSpinFallDown(MainSprite.sprite);
                // Lowers the penguin once the ice has broken away.
                PenguinSprite.sortingOrder = 5;
            }
            else if (objectLogic.objectLives > 0)
            {
                BreakEffect.instance.transform.position = transform.position;
                BreakEffect.instance.CreateSpinFallDown(MainSprite.sprite);

                Audio.instance.playSound("BlockBlast2-icehit", 0.05f);

                for (int i = 0; i < FrontLayers.Length; i++)
                {
                    // Only the layer at lives - 2 stays on: 3 lives shows layer 1, 2 lives shows
                    // layer 0, and 1 life matches no index, so every layer is hidden.
                    FrontLayers[i].SetActive(i == objectLogic.objectLives - 2);
                }
                StartCoroutine(OnCantClick(counter));
            }

            base.OnHitEvent(data, counter);
        }
    }
}
