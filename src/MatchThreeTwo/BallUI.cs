/*
 * Ball visual: it parents itself to the board and scales to tile size. On a hit that leaves no
 * lives, it spawns an explode effect from its own sprite unless the logic disabled the break
 * effect.
 */
using UnityEngine;

namespace MatchThreeTwo
{
	public class BallUI : PlayObjectBaseUI
	{
		public override void Init()
		{
			base.Init();
			transform.SetParent(Board.instance.BoardParent, false);
			transform.localScale = GraphicHelper.GetScaleToTileSize(GetComponentInChildren<SpriteRenderer>().sprite);
			gameObject.SetActive(true);
		}
		public override void OnHitEvent(HitTreeData data, CounterByReferance counter)
		{
			// Only the killing hit, with the break effect enabled, shows the burst; the base
			// handler runs in every case.
			if (objectLogic.objectLives == 0 && !objectLogic.disableBreakEffect)
			{
				ExplodeEffect effect = ReferanceHandler.Get(ReferanceHandler.instance.ItemExplodeEffect).GetComponent<ExplodeEffect>();
				effect.gameObject.SetActive(true);
				effect.transform.position = transform.position;
				effect.transform.localScale = transform.lossyScale;
				effect.ShowEffect(GetComponentInChildren<SpriteRenderer>().sprite, false);
			}
			base.OnHitEvent(data, counter);
		}

	}
}
