/*
 * Drifts a semi-transparent UI image sideways at a random speed (0.1 to 1 units per second) and
 * random direction, and turns it back once it passes either edge of its parent's width.
 */
using UnityEngine;
using UnityEngine.UI;

public class FloatingCloud : MapObjectDataInjection {

    float parentSize;
    float selfSize;
    bool left;
    float speed;

    private void Start()
    {
        GetComponent<Image>().color = new Color(1, 1, 1, 0.6f);
        parentSize = transform.parent.GetComponent<RectTransform>().sizeDelta.x;
        selfSize = GetComponent<RectTransform>().sizeDelta.x;
        left = Random.Range(0, 2) == 1;
        speed = Random.Range(0.1f, 1f);
    }

    void Update()
    {
        float leftRight = left ? -1 : 1;
        transform.position += new Vector3(leftRight, 0, 0) * speed * Time.deltaTime;
        // The bound is half the parent width plus half the cloud width; for example, parent 800
        // and cloud 200 give 500, so the cloud turns only when its centre is 500 from the parent's
        // centre.
        if (transform.localPosition.x < -parentSize / 2f - selfSize * 0.5f)
        {
            left = false;
        }
        if (transform.localPosition.x > parentSize / 2f + selfSize * 0.5f)
        {
            left = true;
        }
    }
}
