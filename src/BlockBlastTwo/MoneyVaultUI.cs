/*
 * Turns the vault view into money: it hides the vault sprite, shows Moneyobj, and runs OnCantClick
 * with a fresh counter that is not tied to any caller. It also places a pooled end-game boost
 * creation effect on the tile.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

namespace BlockBlastTwo
{
    public class MoneyVaultUI : PlayObjectBaseUI
    {
        public SpriteRenderer MainSprite;
        public GameObject Moneyobj;

        public override void Init()
        {
            base.Init();

            transform.SetParent(Board.instance.BoardParent, false);
            transform.localScale = GraphicHelper.GetScaleToTileSize(MainSprite.sprite);
            gameObject.SetActive(true);
        }

        public void ChangeGraphic()
        {
            MainSprite.gameObject.SetActive(false);
            Moneyobj.SetActive(true);
            StartCoroutine(OnCantClick(new CounterByReferance()));

            GameObject eff = ReferanceHandler.Get(ReferanceHandler.instance.EndGameBoostCreationEffect);
            eff.transform.position = transform.position;
            eff.SetActive(true);
        }
    }
}
