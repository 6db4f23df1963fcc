/*
 * Drags a one-tile event map (the hill event map) up and down with the mouse, as MapDrag does for
 * the level map, kept inside the map's height. IsDragging is true while a drag is under way, so
 * level buttons ignore the click that ends it.
 */
using UnityEngine;

public class ScrollOneMap : MonoBehaviour
{
	public static ScrollOneMap instance;

	public Transform MapParent;

	public RectTransform refMapRect;

	public RectTransform refCanvasRect;

	public bool IsDragging;

	Vector3 mouseDownPos;

	Vector3 lastMousePosition;

	private void Awake()
	{
		instance = this;
	}

	private void Update()
	{
		if (MenuPanel.CurrentlyIn != null)
		{
			return;
		}

		Vector3 mousePos = Input.mousePosition;
		mousePos.z = 10;
		mousePos = Camera.main.ScreenToWorldPoint(mousePos);
		mousePos.z = 0;

		if (Input.GetMouseButtonDown(0))
		{
			OnMouseDown(mousePos);
		}
		else if (Input.GetMouseButton(0))
		{
			if (lastMousePosition != mousePos)
			{
				OnMouseMoved(mousePos);
			}
		}
		else if (Input.GetMouseButtonUp(0))
		{
			OnMouseUp(mousePos);
		}
	}

	void OnMouseDown(Vector3 mousePosition)
	{
		mouseDownPos = mousePosition;
		lastMousePosition = mousePosition;
	}

	void OnMouseMoved(Vector3 mousePosition)
	{
		if (Mathf.Abs(mousePosition.y - mouseDownPos.y) < 0.1f)
		{
			lastMousePosition = mousePosition;
			return;
		}
		mouseDownPos.x = 10000;

		IsDragging = true;
		MapParent.position += Vector3.up * (mousePosition.y - lastMousePosition.y);
		float limit = (refMapRect.sizeDelta.y - refCanvasRect.sizeDelta.y) * 0.5f;
		MapParent.localPosition = new Vector3(MapParent.localPosition.x, Mathf.Clamp(MapParent.localPosition.y, -limit, limit), MapParent.localPosition.z);
		lastMousePosition = mousePosition;
	}

	void OnMouseUp(Vector3 mousePosition)
	{
		IsDragging = false;
	}
}
