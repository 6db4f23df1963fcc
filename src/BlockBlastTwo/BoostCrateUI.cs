/*
 * Shows the boost crate's damage layers and the icon of the boost it will release.
 */
using UnityEngine;
using static BlockBlastTwo.PlayObjectBaseLogic;

namespace BlockBlastTwo
{
	public class BoostCrateUI : PlayObjectBaseUI
	{
		public SpriteRenderer MainSprite;
		public SpriteRenderer BoostSprite;
		public Sprite[] FrontLayers;
		public Sprite[] BoostsSprites;
		public override void Init ()
		{
			base.Init ();

			transform.SetParent( Board.instance.BoardParent,false);
			transform.localScale = GraphicHelper.GetScaleToTileSize(MainSprite.sprite,1);
			BreakEffect.instance.Cache (MainSprite.sprite);

			this.gameObject.SetActive (true);
		}
		public override void OnHitEvent (HitTreeData data,CounterByReferance counter)
		{
			if (objectLogic.objectLives == 0 && !objectLogic.disableBreakEffect)
			{
				BreakEffect.instance.transform.position = transform.position;
				BreakEffect.instance.CreateSpinFallDown (GetComponentInChildren<SpriteRenderer> ().sprite);
				Audio.instance.playSound ("BlockBlast2-egghit",0.05f);
			}
			else if (objectLogic.objectLives > 0)
			{
				// Lives start at 3, so a hit leaving 2 shows FrontLayers[1] and one leaving 1
				// shows FrontLayers[0].
				MainSprite.sprite = FrontLayers[objectLogic.objectLives-1];
				StartCoroutine (OnCantClick (counter));
				Audio.instance.playSound ("BlockBlast2-egghit",0.05f);
			}
			base.OnHitEvent (data,counter);
		}
		/// <summary>
		/// BoostsSprites is indexed as horizontal missile 0, vertical missile 1 and bomb 2. Any
		/// other type leaves the icon unchanged.
		/// </summary>
		public void SetBoostType (PlayObjectType boostType) {
			if(boostType == PlayObjectType.MISSLE_HORIZONTAL)
				BoostSprite.sprite = BoostsSprites [0];
			if(boostType == PlayObjectType.MISSLE_VERTICAL)
				BoostSprite.sprite = BoostsSprites [1];
			if(boostType == PlayObjectType.BOMB)
				BoostSprite.sprite = BoostsSprites [2];
		}
	}
}
