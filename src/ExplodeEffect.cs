/*
 * Shatters a sprite across the child SpriteRenderers. ShowEffect points each child's material at
 * the sprite's texture and its rect in that texture, then starts one EffectC coroutine per child.
 * Each shard flies outward from the picture's centre, falls faster and faster, and shrinks near
 * the end. It is then put back where it started, and the last coroutine to finish hides the
 * object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ExplodeEffect : MonoBehaviour
{
    SpriteRenderer[] parts;
    
    /// <summary>
    /// Filled once, on the first ShowEffect call that is not a cache run; EffectC looks up every
    /// part in it.
    /// </summary>
    Dictionary<SpriteRenderer, BreakShapeMonoData> BreakShapeMonoDataDic;

    public Sprite debugSprite;
	public float lightDuration;
	public float duration;
	public float uvforceScale;
	public Vector2 vforce;
	public float gravity;
	public float startGravity;

	public bool test;

    void Update()
    {
		if (test)
		{
			test = false;
		}
    }

	/// <summary>
	/// Count of EffectC coroutines still running; reaching zero hides the object.
	/// </summary>
	int partsCounter = 0;
	public void ShowEffect(Sprite spr, bool cacheRun=false)
	{
		gameObject.SetActive(true);

		if (parts == null)
		{
			parts = GetComponentsInChildren<SpriteRenderer>(true);
		}

		// A cache run only collects the parts, leaving the object active with nothing animating.
		if (cacheRun)
		{
			return;
		}

		// Rect in texture units: x 256 and width 128 in a 1024-wide texture give (0.25, 0.125).
		Vector4 V4x = new Vector4(spr.rect.x / spr.texture.width, spr.rect.width / spr.texture.width);
		Vector4 V4y = new Vector4(spr.rect.y / spr.texture.height, spr.rect.height / spr.texture.height);

		bool _BreakShapeMonoDataDicisnull = BreakShapeMonoDataDic == null;
		if (_BreakShapeMonoDataDicisnull)
		{
			BreakShapeMonoDataDic = new Dictionary<SpriteRenderer, BreakShapeMonoData>();
		}
		for (int j = 0; j < parts.Length; j++)
		{
			parts[j].sprite = spr;
			parts[j].material.SetTexture("_MaskableTex", spr.texture);
			parts[j].material.SetVector("_xd", V4x);
			parts[j].material.SetVector("_yd", V4y);
			if (_BreakShapeMonoDataDicisnull)
			{
				BreakShapeMonoDataDic.Add(parts[j], parts[j].GetComponent<BreakShapeMonoData>());
			}
		}

		for (int i=0;i<parts.Length;i++)
		{
			StartCoroutine(EffectC(parts[i]));
		}
	}

	IEnumerator EffectC(SpriteRenderer spriteRenderer)
	{
		partsCounter += 1;
		var tran = spriteRenderer.transform;
		var startTime = Time.time;
		float normalize = 0;

		var startPosition = tran.localPosition;
		var startScale = tran.localScale;
		var startRot = tran.localEulerAngles;
		var startColor = spriteRenderer.color;

		// An averageUV of (0.8, 0.5) gives (0.3, 0), normalized to (1, 0), then scaled by
		// uvforceScale and each vforce axis; a shard at the exact centre gets zero and only falls.
		var avrageUV = BreakShapeMonoDataDic[spriteRenderer].averageUV - new Vector2(0.5f,0.5f);
		avrageUV = avrageUV.normalized * uvforceScale;
		avrageUV.y *= vforce.y;
		avrageUV.x *= vforce.x;
		var selfGravity = startGravity;

		float endp = 0.6f;
		while (normalize < 1)
		{
			normalize = Mathf.Min(1, (Time.time - startTime) / duration);
			
			var pos = tran.localPosition;
			pos += (Vector3)(avrageUV);
			// The drop grows each frame: startGravity 0.1 and gravity 0.05 drop 0.1, 0.15 and 0.2,
			// 0.45 in all; steps are per frame, not scaled by Time.deltaTime.
			pos.y -= selfGravity;
			tran.localPosition = pos;
			selfGravity += gravity;

			// Shrinks over the last 40% of duration: normalize 0.8 gives n 0.5, half scale.
			if (normalize> endp)
			{
				var n = (normalize - endp) / (1 - endp);
				tran.localScale = Vector3.Lerp(startScale, Vector3.zero,n);
			}

			yield return null;
		}
		// Restoring the start state lets the next ShowEffect begin from the original layout.
		tran.localPosition = startPosition;
		tran.localScale = startScale;
		tran.localEulerAngles = startRot;
		spriteRenderer.color = startColor;
		partsCounter -= 1;
		if (partsCounter==0)
		{
			gameObject.SetActive(false);
		}
	}
}
