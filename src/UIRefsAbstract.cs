/*
 * The panel graphics that shared UI takes from the product: close button, square and wide panel
 * backs, score back. A product's subclass publishes itself as instance.
 */
using UnityEngine;

public class UIRefsAbstract : MonoBehaviour
{
	public static UIRefsAbstract instance;

	public Sprite CloseButtonSprite;
	public Sprite SquarePanelBack;
	public Sprite WidePanelBack;
	public Sprite ScoreBack;
}
