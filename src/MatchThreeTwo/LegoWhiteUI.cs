/*
 * Draws a white block. Init sizes it to one tile from the first child sprite found. A final hit
 * spawns an explode effect with that sprite unless break effects are disabled.
 */
using UnityEngine;
namespace MatchThreeTwo
{
public class LegoWhiteUI : PlayObjectBaseUI
{
    public override void Init()
    {
        base.Init();
        this.transform.SetParent(Board.instance.BoardParent, false);
        this.transform.localScale = GraphicHelper.GetScaleToTileSize(GetComponentInChildren<SpriteRenderer>().sprite, 1);
        gameObject.SetActive(true);
    }
    public override void OnHitEvent(HitTreeData data, CounterByReferance counter)
    {

        if (objectLogic.objectLives == 0 && !objectLogic.disableBreakEffect)
        {
            ExplodeEffect ee = ReferanceHandler.Get(ReferanceHandler.instance.ItemExplodeEffect).GetComponent<ExplodeEffect>();
            ee.gameObject.SetActive(true);
            ee.transform.position = this.transform.position;
            ee.transform.localScale = this.transform.lossyScale;
            ee.ShowEffect(GetComponentInChildren<SpriteRenderer>().sprite, false);
        }
        base.OnHitEvent(data, counter);
    }
}
}
