/*
 * Lays the level map out from the map data (Resources "MapAssets/json"). The map is a column of
 * segments, each one map tile high, segment s at y = s * mapSize.y in MapParent's space; segment s
 * shows data segment s wrapped over the data's segments, and its "Pos" list places its level
 * buttons, numbered on from the segments below it. A few tile objects (MapTiles) are recycled as
 * the map moves: each one takes a segment near the screen, gets that segment's graphic and objects
 * through LevelsMapData.OnMapTileChange and its level buttons through LevelButton.SetLevel.
 * MaxLevel is the last level won ("mlc"); MaxLevelAvialable counts the shipped level files. On
 * arrival from a won level the avatar flies on to the next level, then the queued popups run.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class MapPositioner : MonoBehaviour
{
	public static MapPositioner instance;

	public static bool ArrivedFromLevelWon;

	public static Color CurrentPathColor = Color.white;

	public int MaxLevel;

	/// <summary>
	/// Size of one map tile, in MapParent's units.
	/// </summary>
	public Vector2 mapSize;

	/// <summary>
	/// Tiles under MapDrag's MapParent, each with a "Canvas/map_graphic" Image child.
	/// </summary>
	public Transform[] MapTiles;

	public LevelButton LevelButtonPrefab;

	public PiggyBankLevelButton PiggyBankButton;

	private int[] tileSegments;
	private List<LevelButton>[] tileButtons;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		MaxLevel = PlayerPrefs.GetInt(Keys.MaxLevelCompleded + Common.GetCurrentGameModePrefix());
		mapSize = MapDrag.instance.refMapTileRect.sizeDelta;

		tileSegments = new int[MapTiles.Length];
		tileButtons = new List<LevelButton>[MapTiles.Length];
		for (int i = 0; i < MapTiles.Length; i++)
		{
			tileSegments[i] = -1;
			tileButtons[i] = new List<LevelButton>();
		}

		int level = Mathf.Min(MaxLevel + 1, MaxLevelAvialable());
		float top = (mapSize.y - MapDrag.instance.refCanvasRect.sizeDelta.y) * 0.5f;
		MapDrag.instance.MapParent.localPosition = new Vector3(0, Mathf.Min(GetLevelPosition(level), top), 0);
		bool changed;
		OnMapMoved(out changed);

		MapDrag.instance.PositionComingSoon();

		bool levelWon = ArrivedFromLevelWon && MaxLevel < MaxLevelAvialable();
		ArrivedFromLevelWon = false;
		PiggyBankButton.SetPositionOnStart(levelWon);
		PiggyBankMapButton.instance.gameObject.SetActive(PiggyBankMapButton.CanShowInMap(levelWon));

		if (levelWon)
		{
			GetLevelButton(MaxLevel + 1).SetDisableEnableButton(false);
			LevelAvatar.instance.SetPosition(MaxLevel);
			GameActionManager.Add(PiggyBankButton.Claim);
			MapDrag.instance.CanDrag = false;
			LevelAvatar.instance.isAnimating = true;
			LevelAvatar.instance.Move(() =>
			{
				LevelAvatar.instance.isAnimating = false;
				GameActionManager.Next();
			});
		}
		else
		{
			LevelAvatar.instance.SetPosition(level);
			GameActionManager.Next();
		}
	}

	/// <summary>
	/// The number of shipped levels: files 1.txt, 2.txt, ... in Resources/Json with no gap.
	/// </summary>
	public static int MaxLevelAvialable()
	{
		string dir = Application.dataPath + "/Resources/Json/";
		int count = 0;
		while (File.Exists(dir + (count + 1) + ".txt"))
		{
			count++;
		}
		return count;
	}

	/// <summary>
	/// Puts the tiles on the segments around the screen's centre. changed tells whether a tile
	/// took a new segment.
	/// </summary>
	public void OnMapMoved(out bool changed)
	{
		changed = false;
		int segment = Mathf.FloorToInt(-MapDrag.instance.MapParent.localPosition.y / mapSize.y + 0.5f);
		int first = Mathf.Max(0, segment - 1);
		for (int s = first; s < first + MapTiles.Length; s++)
		{
			int tile = s % MapTiles.Length;
			if (tileSegments[tile] != s)
			{
				SetTile(tile, s);
				changed = true;
			}
		}
	}

	private void SetTile(int tile, int segment)
	{
		Transform tileTransform = MapTiles[tile];
		tileSegments[tile] = segment;
		tileTransform.localPosition = new Vector3(0, mapSize.y * segment, 0);
		LevelsMapData.GetData().OnMapTileChange(tileTransform, segment);

		List<Vector3> positions = LevelsMapData.GetData().GetButtonsPositionBySegmant(segment);
		List<LevelButton> buttons = tileButtons[tile];
		while (buttons.Count < positions.Count)
		{
			LevelButton button = Instantiate(LevelButtonPrefab);
			button.transform.SetParent(tileTransform, false);
			buttons.Add(button);
		}

		int level = GetFirstLevelOfSegment(segment);
		for (int i = 0; i < buttons.Count; i++)
		{
			if (i < positions.Count)
			{
				buttons[i].transform.localPosition = positions[i];
				buttons[i].name = "Level " + (level + i);
				buttons[i].SetLevel(level + i);
			}
			else
			{
				buttons[i].SetLevel(0);
			}
		}
	}

	private int GetFirstLevelOfSegment(int segment)
	{
		int level = 1;
		for (int s = 0; s < segment; s++)
		{
			level += LevelsMapData.GetData().GetButtonsPositionBySegmant(s).Count;
		}
		return level;
	}

	/// <summary>
	/// Position in MapParent's space of the button at index (level number - 1).
	/// </summary>
	public Vector3 GetLevelButtonPosition(int index)
	{
		int segment = 0;
		List<Vector3> positions = LevelsMapData.GetData().GetButtonsPositionBySegmant(segment);
		while (index >= positions.Count)
		{
			index -= positions.Count;
			segment++;
			positions = LevelsMapData.GetData().GetButtonsPositionBySegmant(segment);
		}
		return new Vector3(0, mapSize.y * segment, 0) + positions[index];
	}

	/// <summary>
	/// The button now showing the level, or null when no tile holds it.
	/// </summary>
	public LevelButton GetLevelButton(int level)
	{
		for (int t = 0; t < tileButtons.Length; t++)
		{
			for (int i = 0; i < tileButtons[t].Count; i++)
			{
				if (tileButtons[t][i].LevelId == level)
				{
					return tileButtons[t][i];
				}
			}
		}
		return null;
	}

	/// <summary>
	/// The MapParent y that brings the level's button to the screen's centre.
	/// </summary>
	public float GetLevelPosition(int level)
	{
		return -GetLevelButtonPosition(level - 1).y;
	}
}
