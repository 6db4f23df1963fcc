/*
 * Board colours for levels made with the web level creator: the two tile colours of the board's
 * checker pattern and the border colour.
 */
using UnityEngine;

public class WebCreatorGraphicPool : MonoBehaviour
{
	public static WebCreatorGraphicPool instance;

	public Color[] TileColors;

	public Color BoarderColor;

	private void Awake()
	{
		instance = this;
	}
}
