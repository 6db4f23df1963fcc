/*
 * Runs the map marker: it bobs up and down, plays a particle burst near the bottom of each bob,
 * and can fly from the last completed level's button to the next one. SetPosition places it on a
 * level button with no animation. Move runs the flight, enlarges the target button, starts its
 * star animation and enables it, then allows map dragging and calls the callback. isMoving
 * suppresses the bob burst during the flight.
 */
using System.Collections;
using UnityEngine;

public class LevelAvatar : MonoBehaviour
{
    public static LevelAvatar instance;

    public bool isAnimating;

    ParticleSystem nova;

    /// <summary>
    /// distance is the bob height in local units; upDownSpeed is the sine's rate in radians per
    /// second, so 0.03 gives one bob about every 209 seconds.
    /// </summary>
    public float distance = 0.03f;
    public float upDownSpeed = 0.03f;
    bool tickNova = true;

    public Transform UpDownParent;

    bool isMoving;
    int LastlevelNumber;
    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        nova = GetComponentInChildren<ParticleSystem>();
        // Calling LateUpdate here sets the bob position before the first frame, and stopping the
        // particle afterwards drops any burst that call may have started.
        LateUpdate();

        nova.Stop(true);
        nova.Clear();
    }
    void LateUpdate()
    {
        float value = Mathf.Sin(Time.time * upDownSpeed);
        // tickNova re-arms only after the sine turns positive, so a burst fires at most once per
        // cycle, when the value first drops below -0.7.
        if (value > 0)
            tickNova = true;
        if (value < -0.7f && tickNova)
        {
            tickNova = false;
            if (!isMoving)
                ShowParticle(1.3f);
        }

        UpDownParent.transform.localPosition = new Vector3(0, distance * value, 0);
    }
    void ShowParticle(float size)
    {
        nova.Play(true);

        nova.transform.localScale = new Vector3(size, 0.8f * size, 0);
    }

    public void SetPosition(int levelNumber)
    {
        // levelNumber starts at 1, and the position lookup gets it minus one, so level 1 reads
        // index 0.
        levelNumber -= 1;
        transform.localPosition = MapPositioner.instance.GetLevelButtonPosition(levelNumber);
        LastlevelNumber = levelNumber;
    }

    public void Move(System.Action action)
    {
        StartCoroutine(MoveC(action));
    }


    IEnumerator MoveC(System.Action action)
    {
        isMoving = true;

        yield return new WaitForSeconds(0.1f);

        nova.Stop(true);
        nova.Clear();

        int maxLevel = PlayerPrefs.GetInt(Keys.MaxLevelCompleded);


        LevelButton maxLevelBtn = MapPositioner.instance.GetLevelButton(maxLevel + 1);

        Vector3 startPos = MapPositioner.instance.GetLevelButton(maxLevel).transform.position;
        Vector3 endPos = maxLevelBtn.transform.position;

        float distance = Vector3.Distance(endPos, startPos);
        Vector3 delta = (endPos - startPos).normalized;
        Vector2 midDirectionMultiply = new Vector2(-1, 1);
        Vector3 mid = startPos + delta * distance * 0.5f;

        Vector3 deltaFlip = (Vector2)(new Vector2(delta.y * midDirectionMultiply.x, delta.x * midDirectionMultiply.y));
        // deltaFlip is perpendicular to the path, flipped when the start lies right of x 0, and
        // scaled to a quarter of the distance. For example, start (0,0) and end (0,4) give (-1,0),
        // so the midpoint lands at (-1,2).
        deltaFlip *= (startPos.x > 0 ? -1 : 1);
        deltaFlip *= distance * 0.25f;

        float startTime = Time.time;
        float normalize = 0;
        while (normalize < 1)
        {
            // The flight lasts one second; Min keeps the last step at exactly 1, so sin(π) adds
            // nothing and the avatar ends on endPos.
            normalize = Mathf.Min(1, (Time.time - startTime) / 1f);
            Vector3 pos = Vector3.Lerp(startPos, endPos, normalize);
            pos.x += deltaFlip.x * Mathf.Sin(Mathf.Clamp01(normalize) * Mathf.PI);
            pos.y += deltaFlip.y * Mathf.Sin(Mathf.Clamp01(normalize) * Mathf.PI);
            transform.position = pos;
            yield return null;
        }

        ShowParticle(2.5f);
        startTime = Time.time;
        normalize = 0;

        Audio.instance.playSound("BlockBlast2-EndGameProjectile", 0.05f);

        // The button grows from 1 to 1.4 over 0.2 s, then eases to 1.2 and 1.3 over 0.1 s each,
        // ending at 1.3.
        while (normalize < 1)
        {
            normalize = Mathf.Min(1, (Time.time - startTime) / 0.2f);
            maxLevelBtn.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * 1.4f, normalize);

            yield return null;
        }

        // The star animation runs on the button's own coroutine, so it goes on apart from this
        // one.
        maxLevelBtn.StartCoroutine(maxLevelBtn.AnimateStarsCountC());
        maxLevelBtn.SetDisableEnableButton(true);
        startTime = Time.time;
        normalize = 0;
        while (normalize < 1)
        {
            normalize = Mathf.Min(1, (Time.time - startTime) / 0.1f);
            maxLevelBtn.transform.localScale = Vector3.Lerp(Vector3.one * 1.4f, Vector3.one * 1.2f, normalize);

            yield return null;
        }

        startTime = Time.time;
        normalize = 0;
        while (normalize < 1)
        {
            normalize = Mathf.Min(1, (Time.time - startTime) / 0.1f);
            maxLevelBtn.transform.localScale = Vector3.Lerp(Vector3.one * 1.2f, Vector3.one * 1.3f, normalize);

            yield return null;
        }

        yield return new WaitForSeconds(0.3f);





        isMoving = false;
        // Dragging is turned back on before the callback runs; a null callback is skipped.
        MapDrag.instance.CanDrag = true;

        if (action != null)
            action();

    }

}
