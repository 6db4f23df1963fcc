/*
 * Restyles cube graphics, relying on cubes and fronts being parallel lists where the front for
 * cubes[i] is fronts[i]. IconSet handles direct child Images whose sprite is a cube. It sets each
 * existing front image to the matching front sprite, or adds a "map_graphic" child image when the
 * cube has none. It then reorders those children by height. EffectsSet does the same for
 * SpriteRenderers, first turning colors[i] sprites into cubes[i].
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CubeIconSet : MonoBehaviour {

	public List<Sprite> colors = new List<Sprite>();
	public List<Sprite> cubes = new List<Sprite>();
	public List<Sprite> fronts = new List<Sprite>();

	void Start () {

		IconSet();
	}

	private void IconSet() {

		List<Transform> trs = new List<Transform>();

		int count = transform.childCount;

		for (int i = 0; i < count; i++) {

			var image = transform.GetChild(i).GetComponent<Image>();
			if (image == null || !cubes.Contains(image.sprite))
				continue;

			trs.Add(image.transform);

			// This search includes the cube's own Image, and every image found with any front
			// sprite is switched to the front matching this cube.
			var imgs = image.transform.GetComponentsInChildren<Image>();
			var newCube = true;

			for (int g = 0; g < imgs.Length; g++) {

				if (fronts.Contains(imgs[g].sprite)) {
					imgs[g].sprite = fronts[cubes.IndexOf(image.sprite)];
					newCube = false;
				}
			}

			if (newCube) {

				var mapGraphic = new GameObject("map_graphic", typeof(RectTransform), typeof(CanvasRenderer), typeof(Image)).GetComponent<RectTransform>();
				mapGraphic.SetParent(image.transform);
				mapGraphic.sizeDelta = image.GetComponent<RectTransform>().sizeDelta;
				mapGraphic.localScale = Vector3.one;
				mapGraphic.localPosition = Vector3.zero;
				mapGraphic.GetComponent<Image>().sprite = fronts[cubes.IndexOf(image.sprite)];
			}
		}

		bool sorted = true;

		// This is a bubble sort that repeats passes until no swap happens, ordering by y from
		// highest to lowest, e.g. ys 1, 3, 2 become 3, 2, 1.
		while (sorted) {

			sorted = false;

			for (int j = trs.Count - 1; j >= 1; j--) {
				if (trs[j].position.y > trs[j - 1].position.y) {
					var temp = trs[j];
					trs[j] = trs[j - 1];
					trs[j - 1] = temp;
					sorted = true;
				}
			}
		}

		// Each move to first sibling pushes the earlier ones back, so the final order runs from
		// lowest to highest y. Higher cubes therefore draw later and appear on top, e.g. ys 3, 2,
		// 1 end as siblings 1, 2, 3.
		for (int i = 0; i < trs.Count; i++)
			trs[i].SetAsFirstSibling();
	}

	private void EffectsSet() {

		List<Transform> trs = new List<Transform>();
		var renderers = new List<SpriteRenderer>(transform.GetComponentsInChildren<SpriteRenderer>(true));

		for (int i = 0; i < renderers.Count; i++) {

			var renderer = renderers[i];

			if (renderer == null || !colors.Contains(renderer.sprite)) {
				continue;
			}
			// The index into colors is used on cubes, so cubes needs at least as many entries as
			// colors.
			renderer.sprite = cubes[colors.IndexOf(renderer.sprite)];
		}

		for (int i = 0; i < renderers.Count; i++) {

			var renderer = renderers[i];

			if (renderer == null || !cubes.Contains(renderer.sprite)) {
				continue;
			}

			trs.Add(renderer.transform);

			var renderer2 = renderer.transform.GetComponentsInChildren<SpriteRenderer>(true);
			var newCube = true;

			for (int g = 0; g < renderer2.Length; g++) {

				if (fronts.Contains(renderer2[g].sprite)) {
					renderer2[g].sprite = fronts[cubes.IndexOf(renderer.sprite)];
					newCube = false;
				}
			}

			if (newCube) {

				var front = new GameObject("front_sign", typeof(Transform), typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
				front.transform.SetParent(renderer.transform);
				front.transform.localScale = Vector3.one;
				front.transform.localPosition = Vector3.zero;
				front.sprite = fronts[cubes.IndexOf(renderer.sprite)];
				// The sign is placed one sorting order above its cube so that it renders over it.
				front.sortingOrder = renderer.sortingOrder + 1;
			}
		}
	}
}
