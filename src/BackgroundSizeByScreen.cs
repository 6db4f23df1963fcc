/*
 * Scales this RectTransform uniformly until it covers its parent in both width and height, then
 * raises it by half the extra height.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackgroundSizeByScreen : MonoBehaviour
{

	void Start ()
	{
		RectTransform myRect = GetComponent<RectTransform>();
		RectTransform parentRect = transform.parent.GetComponent<RectTransform>();

		if (myRect.sizeDelta.x < parentRect.sizeDelta.x)
		{
			float fix = parentRect.sizeDelta.x / myRect.sizeDelta.x;
			myRect.sizeDelta *= fix;
		}
		if (myRect.sizeDelta.y < parentRect.sizeDelta.y)
		{
			float fix = parentRect.sizeDelta.y / myRect.sizeDelta.y;
			myRect.sizeDelta *= fix;
		}

		// Example: 800x600 inside 1000x700 scales by 1.25 to 1000x750, so y becomes 25.
		float dif = myRect.sizeDelta.y - parentRect.sizeDelta.y;
		transform.localPosition = new Vector3(0,dif*0.5f,0);

	}
}
