/*
 * Pulses a ball sprite's scale from its original size up to 1.5 times and back once per second.
 * Each index runs its cycle 0.1 second ahead of the one before.
 */
using UnityEngine;
public class BallPathScript : MonoBehaviour {

    public SpriteRenderer sprite;
    Vector3 scaleSource;
    float IndexPath;

    public Sprite[] balls;

    public void Awake()
    {
        sprite = GetComponent<SpriteRenderer>();
        scaleSource = transform.localScale;
    }

    public void SetIndex(int index)
    {
        IndexPath = index;
        // Sprites repeat cyclically: with three sprites, index 4 gets balls[1]. Awake must already
        // have set sprite.
        sprite.sprite = balls[index % (balls.Length)];
    }

    void Update()
    {
        float TimeStart = 0f - 0.1f * IndexPath;
        float SinTime = (Time.time - TimeStart) % 1f;
        float Normalize = SinTime / 1f;
        // The first half of the cycle grows and the second shrinks. For example, index 2 at time
        // 0.3 gives (0.3+0.2)%1 = 0.5, which is the full 1.5 size.
        if (Normalize < 0.5f)
        {
            transform.localScale = Vector3.Lerp(scaleSource, scaleSource * 1.5f, Normalize * 2f);
        }
        else
        {
            transform.localScale = Vector3.Lerp(scaleSource * 1.5f, scaleSource, (Normalize - 0.5f) * 2f);
        }
    }
}
