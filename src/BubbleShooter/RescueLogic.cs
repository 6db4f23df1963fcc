/*
 * A rescue bubble carrying a character. Creating its UI spawns the character. The ball falling, or
 * being destroyed with events enabled, releases the character through RescueUI.FallDown, which
 * acts only once.
 */
using UnityEngine;

namespace BubbleShooter
{
	public class RescueLogic : BallBaseLogic
	{
		private RescueUI ui;

		public override BallBaseUI CreatePlayObjectUI()
		{
			// The character is built together with the UI, so ui is set before any fall or
			// destroy.
			ui = Object.Instantiate(PrefabReferance.instance.RESCUE).GetComponent<RescueUI>();
			ui.CreateRescueChar();
			return ui;
		}

		public override void OnFall(CounterByReferance counter, int lowestY)
		{
			if (ui != null)
			{
				ui.FallDown();
			}
			base.OnFall(counter, lowestY);
		}

		protected override void OnDestroy(bool disableEvents, CounterByReferance counter)
		{
			// With events disabled, the character is not released.
			if (ui != null && !disableEvents)
			{
				ui.FallDown();
			}
			base.OnDestroy(disableEvents, counter);
		}
	}
	public class RescueUI : BallBaseUI
	{
		public SpriteRenderer MainSprite;

		private static GameObject charPrefab;

		private GameObject RescueCharRoot;

		private bool falldown;

		public override void OnCreate()
		{
			transform.localScale = GraphicHelper.GetScaleToBallSize(MainSprite.sprite, 1f);
			base.OnCreate();
		}

		public void CreateRescueChar()
		{
			// Loaded from Resources on every call. The character sits at the sprite's origin at
			// unit local scale and is given its RescueChar behaviour here.
			charPrefab = Resources.Load("GameSpecific/bubbleshooter/rescue_char/rescue_char") as GameObject;
			RescueCharRoot = Object.Instantiate(charPrefab);
			RescueCharRoot.transform.SetParent(MainSprite.transform);
			RescueCharRoot.transform.localPosition = Vector3.zero;
			RescueCharRoot.transform.localScale = Vector3.one;
			RescueCharRoot.AddComponent<RescueChar>();
		}

		public void FallDown()
		{
			if (!falldown)
			{
				falldown = true;
				RescueCharRoot.GetComponent<RescueChar>().FallDown();
			}
		}
	}
}
