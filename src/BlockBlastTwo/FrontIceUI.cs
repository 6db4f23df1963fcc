/*
 * Shows a front-ice layer and removes it with a break effect and sound. Init hooks the logic's
 * move-to-center event so the ice destructs when that event fires, then sizes the object to a tile
 * from its child sprite.
 */
using UnityEngine;

namespace BlockBlastTwo
{
    public class FrontIceUI : PlayObjectBaseUI
    {
        public override void Init()
        {
            base.Init();
            objectLogic.OnMoveToCenterEvent += (center, counter) => { Destruct(false); };

            transform.SetParent(Board.instance.BoardParent, false);
            transform.localScale = GraphicHelper.GetScaleToTileSize(GetComponentInChildren<SpriteRenderer>().sprite);

            BreakEffect.instance.Cache(GetComponentInChildren<SpriteRenderer>().sprite);

            gameObject.SetActive(true);
            offsetZ = -0.001f;
        }

        public override void Destruct(bool disableEvents)
        {
            // The shared break effect is moved here before the falling piece is created, so the
            // piece appears at the ice's position.
            BreakEffect.instance.transform.position = transform.position;
            BreakEffect.instance.CreateSpinFallDown(GetComponentInChildren<SpriteRenderer>().sprite);
            Audio.instance.playSound("BlockBlast2-icehit");
            base.Destruct(disableEvents);
        }
    }
}
