// Stands in for the ads SDK's listener that keeps a "watch video" button in step with whether a
// rewarded video is loaded. Here a video is always ready, so there is nothing to change.
using UnityEngine;

public class VideoReadyListener : MonoBehaviour
{
}
