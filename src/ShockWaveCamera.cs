/*
 * Full-screen ripple: OnRenderImage blits every frame through mat, whose _Force is zero at rest.
 * RunEffect turns a world point into viewport coordinates and sizes the ring from size. It then
 * starts a coroutine that widens _Range from min to max while _Force fades to zero.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class ShockWaveCamera : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last instance to wake is the one held here.
    /// </summary>
    public static ShockWaveCamera instance;

    void Awake()
    {
        instance = this;
        mat.SetFloat("_Force", 0);
    }

    public Material mat;

    [ContextMenu("Run")]
    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        Graphics.Blit(source, destination, mat);
    }



    public bool test;
    public Vector2 center;
    public float max_range;
    public float min_range;
    public float max_force;
    public float duration;

    public void RunEffect(Vector3 worldPos,float size = 1f)
    {
        center = Camera.main.WorldToViewportPoint(worldPos);
        center.y *= 1.6f;

        max_range = 0.5f * size;
        min_range = 0.08f * size;
        max_force = -0.9f;
        duration = 0.4f;

        StartCoroutine(RunEffectC());
    }

    void Update()
    {
        if (test)
        {
            test = false;

            StartCoroutine(RunEffectC());
        }
    }

    int runc = 0;
    System.Collections.IEnumerator RunEffectC()
    {
        mat.SetFloat("_Range", min_range);
        mat.SetFloat("_MinRange", min_range);
        mat.SetFloat("_X", center.x);
        mat.SetFloat("_Y", center.y);

        var statTime = Time.time;
        float normalize = 0;
        // A newer run bumps runc, which ends older loops so they stop writing to the material.
        var c = ++runc;
        while (normalize < 1 && c == runc)
        {
            normalize = Mathf.Min(1, (Time.time - statTime) / duration);
            // A size of 2 gives ranges 0.16 to 1.0; halfway through, range is 0.58 and force is
            // -0.45.
            mat.SetFloat("_Range", min_range + (max_range- min_range)* normalize);
            mat.SetFloat("_Force", max_force * (1- normalize));
            yield return null;
        }
    }
}
