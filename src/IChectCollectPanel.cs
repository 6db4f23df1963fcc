/*
 * Contract for a collect panel: animation hooks, close and start calls, drop placement and a
 * centre point.
 */
using UnityEngine;

public interface IChectCollectPanel {
	void PlayIdleAnim ();
	void PlayClickAnim ();
	void OnClose ();
	void BeforeStart ();
	void PlayDropAnim (Transform parent, Vector3 localPos);
	Transform GetCenterPos ();
}
