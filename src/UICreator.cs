/*
 * Instantiates the CanvasUI prefab from Resources on Awake, and lazily loads the bottom and top
 * bar prefabs into static fields that all instances share.
 */
using UnityEngine;

public class UICreator : MonoBehaviour
{

	private void Awake()
	{
		CreateUI();
	}

	static private GameObject bottomBar;
	static private GameObject topBar;
	static public GameObject GetBottomBar()
	{
		if (bottomBar == null)
		{
			bottomBar = Resources.Load("Bars/Bottom/bottomBar") as GameObject;
		}
		return bottomBar;
	}
	static public GameObject GetTopBar()
	{
		if (topBar == null)
		{
			topBar = Resources.Load("Bars/Top/topBar") as GameObject;
		}
		return topBar;
	}
	static public void CreateUI()
	{
		Instantiate(Resources.Load("UI/CanvasUI"));
	}
}
