/*
 * Plays a timed cheer banner. Show puts the chosen sprite on both the renderer and its mask, and
 * ShowC then runs three phases. First the shader's _fill rises to reveal the text. Next a glow
 * sweeps across the screen along with a shockwave and particles. After a pause, _fill keeps rising
 * to clear the text, and the object deactivates itself.
 */
using System.Collections;
using UnityEngine;

public class CheerText : MonoBehaviour
{
    public float glowSpeed,showSpeed,showWait;
    public int textidl;
    public Sprite[] textsSprites;
    public SpriteRenderer selfRend;
    public SpriteMask selfMask;
    public Transform glow;
    public GameObject particles;

    void OnEnable()
    {

    }

    public void Show(int textId)
    {
        selfRend.sprite = textsSprites[textId];
        selfMask.sprite = textsSprites[textId];
        selfRend.material.SetFloat("_fill", 0);
        // Activated before StartCoroutine, since a coroutine cannot start on an inactive object.
        gameObject.SetActive(true);
        StartCoroutine(ShowC());
    }


    IEnumerator ShowC()
    {
        Audio.instance.playSound("Match3_shine_raise", 0.05f);

        // Screen edges in world X for the current camera, so the glow sweep spans the full view.
        float leftX = Camera.main.ViewportToWorldPoint(new Vector2(0, 0)).x;
        float rightX = Camera.main.ViewportToWorldPoint(new Vector2(1, 0)).x;
        Vector3 pos = glow.transform.position;
        glow.transform.position = new Vector3(leftX,pos.y,pos.z);

        float startTime = Time.time;
        float normalize = 0;
        while (normalize < 1)
        {
            normalize = (Time.time - startTime) / showSpeed;
            // Maps normalize 0..1 onto _fill -0.4..1.0; halfway gives 0.3.
            selfRend.material.SetFloat("_fill", normalize * 1.4f - 0.4f);
            yield return null;
        }


        Audio.instance.playSound("Match3_shine_bing", 0.05f);
        ShockWaveCamera.instance.RunEffect(transform.position, 1);
        particles.SetActive(true);
        glow.gameObject.SetActive(true);

        startTime = Time.time;
        normalize = 0;
        while (normalize < 1)
        {

            normalize = (Time.time - startTime) / glowSpeed;
            glow.transform.position = Vector3.Lerp(new Vector3(leftX, pos.y, pos.z), new Vector3(rightX, pos.y, pos.z), normalize);

            yield return null;
        }
        
        glow.gameObject.SetActive(false);
        yield return new WaitForSeconds(showWait);


        startTime = Time.time;
        normalize = 0;
        while (normalize < 1)
        {
            normalize = (Time.time - startTime) / showSpeed;
            // Continues from 1.0 to 2.4 over another showSpeed seconds to clear the text.
            selfRend.material.SetFloat("_fill", normalize * 1.4f + 1);
            yield return null;
        }

        gameObject.SetActive(false);
        particles.SetActive(false);
    }








}
