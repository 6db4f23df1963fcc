/*
 * View for front ice. Init hooks the logic's move-to-center event so the ice destroys itself when
 * that event fires, then parents the view to the board, scales it to one tile and shows it.
 * Destruct spawns a pooled explode effect from the ice sprite at the same place and world scale,
 * plays the ice-hit sound, and then lets the base destroy the view.
 */
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace MatchThreeTwo
{
    public class FrontIceUI : PlayObjectBaseUI
    {
        public override void Init()
        {
            base.Init();
            objectLogic.OnMoveToCenterEvent += (center, counter, b) =>
            {
                Destruct(false);
            };
            transform.SetParent(Board.instance.BoardParent, false);
            transform.localScale = GraphicHelper.GetScaleToTileSize(GetComponentInChildren<SpriteRenderer>().sprite, 1f);
            gameObject.SetActive(true);
            offsetZ = -0.001f;
        }

        public override void Destruct(bool disableEvents)
        {
            var explode = ReferanceHandler.Get(ReferanceHandler.instance.ItemExplodeEffect).GetComponent<ExplodeEffect>();
            explode.gameObject.SetActive(true);
            explode.transform.position = transform.position;
            // World scale is copied so that the effect appears the same size as the ice on screen.
            explode.transform.localScale = transform.lossyScale;
            explode.ShowEffect(GetComponentInChildren<SpriteRenderer>().sprite, false);
            Audio.instance.playSound("BlockBlast2-icehit", 0.05f);
            // The effect and the sound come before the base call, while transform and sprite still
            // hold the ice's values.
            base.Destruct(disableEvents);
        }
    }
}
