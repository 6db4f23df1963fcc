/*
 * Draws a kiwi whose front sprite shows its remaining lives. A hit that leaves lives plays an
 * explode effect, swaps the sprite to the new count and starts a no-click cooldown. The final hit
 * only plays the explode effect, unless break effects are disabled. UpdateGraphic redraws a kiwi
 * created by spreading, and Shake drives the child animator.
 */
using UnityEngine;
namespace MatchThreeTwo
{
public class KiwiUI : PlayObjectBaseUI
{
    public SpriteRenderer MainSprite;


    public Sprite[] FrontLayers;

    private Animator mator;
    public override void Init()
    {
        base.Init();
        // The sprite is picked by lives − 1: 3 lives shows FrontLayers[2], and 1 life shows
        // FrontLayers[0].
        MainSprite.sprite = FrontLayers[objectLogic.objectLives-1];
        this.transform.SetParent(Board.instance.BoardParent, false);
        this.transform.localScale = GraphicHelper.GetScaleToTileSize(MainSprite.sprite, 1);
        gameObject.SetActive(true);
        // The animator is fetched only here, so Shake relies on Init having run.
        mator = GetComponentInChildren<Animator>();
    }
    public override void OnHitEvent(HitTreeData data, CounterByReferance counter)
    {
        if (objectLogic.objectLives == 0 && !objectLogic.disableBreakEffect)
        {
            ExplodeEffect ee = ReferanceHandler.Get(ReferanceHandler.instance.ItemExplodeEffect).GetComponent<ExplodeEffect>();
            ee.gameObject.SetActive(true);
            ee.transform.position = this.transform.position;
            ee.transform.localScale = this.transform.lossyScale;
			ee.ShowEffect(FrontLayers[0], false);
			Audio.instance.playSound("BlockBlast2-slicefruit", .05f);
        }
        else if (objectLogic.objectLives > 0)
        {
            ExplodeEffect ee = ReferanceHandler.Get(ReferanceHandler.instance.ItemExplodeEffect).GetComponent<ExplodeEffect>();
            ee.gameObject.SetActive(true);
            ee.transform.position = this.transform.position;
            ee.transform.localScale = this.transform.lossyScale;
			ee.ShowEffect(FrontLayers[0], false);
			// For example, after a hit that leaves 2 lives, the sprite becomes FrontLayers[1].
			MainSprite.sprite = FrontLayers[objectLogic.objectLives-1];
            StartCoroutine(OnCantClick(counter));
			Audio.instance.playSound("BlockBlast2-slicefruit", .05f);
		}
		base.OnHitEvent(data,counter);
    }
    public void UpdateGraphic()
    {
        MainSprite.sprite = FrontLayers[objectLogic.objectLives - 1];
        GameObject newCreationEffect = ReferanceHandler.Get(ReferanceHandler.instance.ItemCreationEffect);
        newCreationEffect.transform.position = this.transform.position;
        newCreationEffect.SetActive(true);
        // A fresh counter is passed that no caller holds, so this cooldown does not delay anything
        // that waits on a shared counter.
        StartCoroutine(OnCantClick(new CounterByReferance()));
        Audio.instance.playSound("BlockBlast2-slicefruit", .05f);
    }
    public void Shake(bool shake)
    {
        mator.Play(shake ? "Shake3" : "empty");
    }
}
}
