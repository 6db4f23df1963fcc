/*
 * Turns back on any listed component that has been disabled, checking once at start and then every
 * frame, and skips null entries.
 */
using UnityEngine;

public class KeepEnabled : MonoBehaviour {
    // The array of objects to keep alive. Ensure all objects are enabled / active.
    public MonoBehaviour[] keepAlive;

	void Start () {
        // Applies the check once before the first frame.
        Update();
    }
	
	void Update () {
        for(int i = 0; i < keepAlive.Length; i++) {
            if(keepAlive[i] != null && !keepAlive[i].enabled) {
                keepAlive[i].enabled = true;
            }
        }
	}
}
