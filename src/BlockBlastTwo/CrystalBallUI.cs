/*
 * Draws the crystal ball with the sprite of its colour. It re-skins the ball with a burst and a
 * sound after a colour change. When the last life is lost, it spins the sprite down as a break
 * effect.
 */
using UnityEngine;
using System.Collections;

namespace BlockBlastTwo
{
    public class CrystalBallUI : PlayObjectBaseUI
    {
        public SpriteRenderer MainSprite;
        public Sprite[] crystallBallSprites;

        public override void Init()
        {
            base.Init();
            // Without a tile, Init stops after the base setup, leaving the view unparented and
            // with its sprite unchanged.
            if (objectLogic.CurrentTile == null)
                return;
            
            MainSprite.sprite = crystallBallSprites[((int)objectLogic.SubType) - 1];
            transform.SetParent(Board.instance.BoardParent, false);
            transform.localScale = GraphicHelper.GetScaleToTileSize(MainSprite.sprite, 1f);
            BreakEffect.instance.Cache(MainSprite.sprite);
            gameObject.SetActive(true);
        }

        public override void OnHitEvent(HitTreeData data, CounterByReferance counter)
        {
            if (objectLogic.objectLives == 0 && objectLogic.disableBreakEffect == false)
            {
                BreakEffect.instance.transform.position = transform.position;
                BreakEffect.instance.CreateSpinFallDown(MainSprite.sprite);
            }

            base.OnHitEvent(data, counter);
        }

        public IEnumerator ChangeColor(PlayObjectBaseLogic.PlayObjectColor subType, CounterByReferance counter)
        {
            // A random wait of 0 to 0.3 seconds staggers the colour changes when many balls change
            // in the same pass.
            yield return new WaitForSeconds(Random.Range(0f,0.3f));
            GameObject clone = ReferanceHandler.Get(ReferanceHandler.instance.EndGameBoostCreationEffect);
            clone.transform.position = transform.position;
            clone.SetActive(true);
            // Uses the logic's current SubType, which ChangeColor in the logic has already
            // advanced.
            MainSprite.sprite = crystallBallSprites[((int)objectLogic.SubType) - 1];
            StartCoroutine(OnCantClick(counter));
            Audio.instance.playSound("BlockBlast2-cubechange", 0.05f);
        }
        
    }
}
