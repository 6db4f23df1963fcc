// The map's reward and event pieces (called from MapScene and CanvasUIPrefab): the count event buttons
// (Top Right, stacked by MapUIPositioner, hidden by their events once collected), the hill event button,
// the level chest button with its chest (LevelChestButtonAnim, ChestItemAnim, EventChestLevels), the
// stars chest (EventChestStars), a few small map components, and the CountEventPanel of UI/CanvasUI.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Host.Scenes
{
	/// <summary>
	/// Adds the map's event and reward widgets. MapButtons makes four top-right event buttons and
	/// the bottom-left level chest button. Their clicks go to static event handlers, to Common by
	/// method name, or to the button's own LevelChestButtonAnim. The new rects are then appended
	/// after the stacks MapScene already filled. MapDecor fills CubeIconSet's sprite lists and
	/// builds hidden ball icon sets under IconCreator. CountEventPanel builds an inactive panel and
	/// sets its fields by name through Make.Set.
	/// </summary>
	public static class MapFeatures
	{
		/// <summary>
		/// Every side button is a 120 x 120 square.
		/// </summary>
		const float ButtonSize = 120f;

		static Button SideButton(Transform ui, string name)
		{
			Button b = Make.Button(ui, name);
			((RectTransform)b.transform).sizeDelta = new Vector2(ButtonSize, ButtonSize);
			return b;
		}

		/// <summary>
		/// Copies the existing rects and adds the buttons' rects after them, keeping argument
		/// order; rects must not be null, since a List cannot be built from a null array.
		/// </summary>
		static RectTransform[] Append(RectTransform[] rects, params Button[] buttons)
		{
			List<RectTransform> all = new List<RectTransform>(rects);
			foreach (Button b in buttons) all.Add((RectTransform)b.transform);
			return all.ToArray();
		}

		/// <summary>The event buttons of the map's UI, added to MapUIPositioner's side stacks.</summary>
		public static void MapButtons(Transform ui, MapUIPositioner pos, Common common)
		{
			Button complete = SideButton(ui, "CompleteLevelsEventButton");
			// The click goes straight to a static handler on EventCompleteLevels.
			complete.onClick.AddListener(EventCompleteLevels.OnClickedEventButton);
			pos.CompleteLevelsEventButton = complete.gameObject;

			Button stars = SideButton(ui, "CollectStarsEventButton");
			stars.gameObject.AddComponent<EventCollectStars>();
			stars.onClick.AddListener(EventCollectStars.OnClickedEventButton);
			pos.CollectStarsEventButton = stars.gameObject;

			Button items = SideButton(ui, "CollectItemsEventButton");
			items.gameObject.AddComponent<EventCollectItems>();
			items.onClick.AddListener(EventCollectItems.OnClickedEventButton);
			pos.CollectItemsEventButton = items.gameObject;

			Button hill = SideButton(ui, "HillEventButton");
			// The hill button opens the hill event through Common's OnClickHillEventButton, named
			// as a string.
			hill.onClick.AddPersistentListener(common, "OnClickHillEventButton");

			// The chest flies from its button into ChestCollectPanel's ChestParent and back.
			Button chest = SideButton(ui, "LevelChestButton");
			chest.gameObject.AddComponent<EventChestLevels>();
			Image chestImage = Make.Image(chest.transform, "Chest");
			((RectTransform)chestImage.transform).sizeDelta = new Vector2(100f, 100f);
			ChestItemAnim item = chestImage.gameObject.AddComponent<ChestItemAnim>();
			// ChestItemAnim moves its own transform and gets its own Animator and a "Center"
			// child.
			item.chest = item.transform;
			item.mator = item.gameObject.AddComponent<Animator>();
			item.centerPos = Make.Obj("Center", item.transform).transform;
			Text chestText = Make.Text(chest.transform, "Text - Chest", "Level chest", 0f, -70f);
			LevelChestButtonAnim chestButton = chest.gameObject.AddComponent<LevelChestButtonAnim>();
			chestButton.bottomText = chestText.transform;
			// Clicking the chest button runs LevelChestButtonAnim.OnClick, which also holds the
			// text under the chest.
			chest.onClick.AddPersistentListener(chestButton, "OnClick");

			// The stars chest is placed under the UI but added to no side stack.
			Make.Rect("StarsChestEvent", ui).AddComponent<EventChestStars>();

			// With MapScene's stacks this gives top right: menu, daily, complete, stars, items,
			// hill; and bottom left: offer, pig, chest.
			pos.TopRightSideRects = Append(pos.TopRightSideRects, complete, stars, items, hill);
			pos.BottomLeftSideRects = Append(pos.BottomLeftSideRects, chest);
		}

		/// <summary>Small map components: cube icons with fronts (CubeIconSet) and the ball icon sets (IconCreator).</summary>
		public static void MapDecor(Transform mapParent)
		{
			Transform icons = Make.Rect("CubeIcons", mapParent, 350f, -880f, 300f, 100f).transform;
			CubeIconSet set = icons.gameObject.AddComponent<CubeIconSet>();
			string[] colours = { "red", "blue", "green" };
			for (int i = 0; i < colours.Length; i++)
			{
				// All three lists are filled in the same colour order, so index i means the same
				// colour in colors, cubes and fronts.
				set.colors.Add(Make.Art("color_" + colours[i]));
				set.cubes.Add(Make.Art("cube_" + colours[i]));
				set.fronts.Add(Make.Art("front_" + colours[i]));
			}
			for (int i = 0; i < colours.Length; i++)
			{
				// The cubes step right and up: x = -100, 0, 100 and y = 0, 20, 40.
				Image cube = Make.Image(icons, "Cube" + (i + 1), -100f + 100f * i, 20f * i);
				((RectTransform)cube.transform).sizeDelta = new Vector2(80f, 80f);
				cube.sprite = set.cubes[i];
			}

			IconCreator creator = Make.Obj<IconCreator>("IconCreator");
			creator.BallsSets = new GameObject[2];
			// Makes two ball sets, each with IconCreator.setSize images named "1" up to setSize,
			// all hidden until used.
			for (int s = 0; s < creator.BallsSets.Length; s++)
			{
				GameObject balls = Make.Obj("BallsSet" + (s + 1), creator.transform);
				for (int i = 1; i <= IconCreator.setSize; i++) Make.Image(balls.transform, i.ToString());
				balls.SetActive(false);
				creator.BallsSets[s] = balls;
			}
		}

		/// <summary>UI/CanvasUI's CountEventPanel (a MenuPanel wired in the inspector; MangeStartChildren starts it).</summary>
		public static void CountEventPanel(Transform canvasUI)
		{
			Image bg = Make.Image(canvasUI, "CountEventPanel");
			((RectTransform)bg.transform).sizeDelta = new Vector2(480f, 640f);
			Transform p = bg.transform;
			GameObject go = p.gameObject;
			// Deactivating the panel before adding CountEventPanel keeps its Awake from running
			// until it is shown, after Make.Set has filled its fields.
			go.SetActive(false);
			CountEventPanel panel = go.AddComponent<CountEventPanel>();
			GameObject backBig = Make.Image(p, "BackBig").gameObject;
			GameObject backSmall = Make.Image(p, "BackSmall").gameObject;
			Text title = Make.Text(p, "Text - Title", "", 0f, 270f);
			Text description = Make.Text(p, "Text - Description", "", 0f, 200f);
			Image[] icons = new Image[3];
			Text[] texts = new Text[3];
			for (int i = 0; i < 3; i++)
			{
				icons[i] = Make.Image(p, "Image - Icon" + (i + 1), -150f + 150f * i, 90f);
				texts[i] = Make.Text(p, "Text - Icon" + (i + 1), "", -150f + 150f * i, 20f);
			}
			Make.Image(p, "BarBack", 0f, -50f);
			Image bar = Make.Image(p, "BarFront", 0f, -50f);
			GameObject darkChest = Make.Image(p, "DarkChest", 0f, -130f).gameObject;
			GameObject animChest = Make.Image(p, "AnimChest", 0f, -130f).gameObject;
			Button collect = Make.Button(p, "Button - Collect", "Collect", 0f, -220f);
			// The finger is a child of the collect button, offset 40 right and 40 down, and gets
			// FingerScript.
			GameObject finger = Make.Image(collect.transform, "Finger", 40f, -40f).gameObject;
			finger.AddComponent<FingerScript>();
			Make.Button(p, "Button - Exit", "X", 205f, 285f).onClick.AddPersistentListener(panel, "OnClickClosePanel");

			// Make.Set writes fields by name, so each string must match a field of
			// CountEventPanel.
			Make.Set(panel, "title", title);
			Make.Set(panel, "description", description);
			Make.Set(panel, "collectPrizeButton", collect);
			Make.Set(panel, "finger", finger);
			Make.Set(panel, "icons", icons);
			Make.Set(panel, "iconsTexts", texts);
			Make.Set(panel, "barFront", bar);
			Make.Set(panel, "darkChest", darkChest);
			Make.Set(panel, "animChest", animChest);
			Make.Set(panel, "backBig", backBig);
			Make.Set(panel, "backSmall", backSmall);

			// The icons pop in one after the other and the collect button pulses while the panel is open.
			UIAnimation anim = go.AddComponent<UIAnimation>();
			anim.ScaleObjects = new List<Transform> { icons[0].transform, icons[1].transform, icons[2].transform };
			anim.RepeatObjects = new List<Transform> { collect.transform };
		}
	}
}
