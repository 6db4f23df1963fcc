/*
 * View for the jail. Init destroys the view when the logic's move-to-center event fires, then
 * parents it to the board, scales it to one tile and shows it. OnHitEvent shows an explode effect
 * from the jail sprite only when the hit leaves zero lives and the logic hasn't disabled break
 * effects. The base then handles the hit either way.
 */
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace MatchThreeTwo
{
    public class JailUI : PlayObjectBaseUI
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
        public override void OnHitEvent(HitTreeData data, CounterByReferance counter)
        {
            // Lives are read after the logic has applied the hit, so 0 here means this hit broke
            // the jail.
            if (objectLogic.objectLives == 0 && !objectLogic.disableBreakEffect)
            {
                var explode = ReferanceHandler.Get(ReferanceHandler.instance.ItemExplodeEffect).GetComponent<ExplodeEffect>();
                explode.gameObject.SetActive(true);
                explode.transform.position = transform.position;
                explode.transform.localScale = transform.lossyScale;
                explode.ShowEffect(GetComponentInChildren<SpriteRenderer>().sprite, false);
            }
            base.OnHitEvent(data, counter);
        }
    }
}
