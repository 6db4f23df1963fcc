/*
 * Holds scene-wide prefab, sprite and color references behind a static instance, and runs a simple
 * object pool keyed by prefab. Get hands back an inactive pooled copy of a prefab or makes a new
 * one. An object counts as taken only while its GameObject is active, so callers activate what
 * they get and deactivate it to give it back. At start it creates and plays thirty explode effects
 * and thirty bubble explodes, then deactivates them all so later requests reuse copies that have
 * already run once. It also sets the no-moves panel's ball images from Balls.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ReferanceHandler : MonoBehaviour
{
    public static ReferanceHandler instance;

    public GameObject ExplodeEffect;
    public GameObject debugSprite;

    public GameObject BallPrefab;

    public GameObject FireballTrail;
    public GameObject BombTrail;
    public GameObject BallTrail;

    public GameObject BubbleExplode;

    public GameObject BubbleExplodeTutorial;

    public GameObject BombExplode;
    public GameObject FireballExplode;

    public Sprite EditorEmpty;
    public Sprite Box, IceBlock, JellyFrame, Ice, Lock, Cloud;
    public Sprite[] MissionKey;

    public Sprite[] Balls;

    public Sprite BallBlock;
    public Sprite BallIce;
    public Sprite BallCream;
    public Sprite BallQuestion;
    public Sprite BallSpike;
    public Sprite BallFireball;
    public Sprite BallBomb;

    public GameObject ScoreText;

    public Color[] TextColor;


    public Sprite[] Star;
    public Sprite BoostA, BoostB, BoostC;
    public Sprite Coin;

    public Sprite EventLevelButtonActive;

    //new UI
    public Sprite[] BottonBarBoostSprits;
    public Sprite[] InGameBoostSprits;

    public GameObject CurveSprite;

    public GameObject CreationEffect;

    /// <summary>
    /// Every copy ever made from a prefab stays listed under that prefab; being inactive is the
    /// only thing that marks a copy as free.
    /// </summary>
    Dictionary<GameObject, List<GameObject>> Pool = new Dictionary<GameObject, List<GameObject>>();


    void Awake()
    {
        instance = this;
    }


    void Start()
    {
        List<GameObject> All = new List<GameObject>();
        // Each copy is activated before the next Get, so every pass makes a fresh instance and the
        // pool ends with thirty of each. BubbleExplode is warmed only when ExplodeEffect is set.
        if (instance.ExplodeEffect != null)
            for (int i = 0; i < 30; i++)
            {
                ExplodeEffect ee = Get(instance.ExplodeEffect).GetComponent<ExplodeEffect>();
                ee.gameObject.SetActive(true);
                ee.transform.position = transform.position;
                ee.transform.localScale = transform.lossyScale;
                ee.ShowEffect(null, true);    //warmup the explode effect prefab to make it not lag when playing it for the first time
                All.Add(ee.gameObject);

                GameObject be=Get(instance.BubbleExplode);
                be.gameObject.SetActive(true);
                All.Add(be);
            }

        // Deactivation waits until all copies exist; deactivating inside the loop would make Get
        // return the same copy every pass.
        foreach (GameObject g in All)
            g.SetActive(false);

        SetNoMoreMovesGraphic();
    }

    void SetNoMoreMovesGraphic()
    {
        // Index 4 is read below, so at least five sprites are needed; without a panel instance the
        // method simply returns.
        if (NoMovesPanel.instnace == null || Balls == null || Balls.Length<5)
            return;

        // Balls[4] goes to top, [1] to right, [2] to left and [3] to bottom; Balls[0] is not used,
        // and each child named "front" is hidden.
        NoMovesPanel.instnace.transform.Find("Balls").Find("top").GetComponent<Image>().sprite = Balls[4];
        NoMovesPanel.instnace.transform.Find("Balls").Find("top").Find("front").gameObject.SetActive(false);

        NoMovesPanel.instnace.transform.Find("Balls").Find("right").GetComponent<Image>().sprite = Balls[1];
        NoMovesPanel.instnace.transform.Find("Balls").Find("right").Find("front").gameObject.SetActive(false);

        NoMovesPanel.instnace.transform.Find("Balls").Find("left").GetComponent<Image>().sprite = Balls[2];
        NoMovesPanel.instnace.transform.Find("Balls").Find("left").Find("front").gameObject.SetActive(false);

        NoMovesPanel.instnace.transform.Find("Balls").Find("bottom").GetComponent<Image>().sprite = Balls[3];
        NoMovesPanel.instnace.transform.Find("Balls").Find("bottom").Find("front").gameObject.SetActive(false);
    }

    
    /// <summary>
    /// Relies on instance having been set in Awake, so calling it before any ReferanceHandler wakes
    /// throws.
    /// </summary>
    public static GameObject Get(GameObject prefab)
    {
        return instance.internalGet(prefab);
    }


    GameObject internalGet(GameObject prefab)
    {
        if (!Pool.ContainsKey(prefab))
        {
            Pool.Add(prefab, new List<GameObject>());
        }

        // The scan runs from the end so removing destroyed entries does not shift the indices
        // still to visit. It returns the most recently added inactive copy.
        for (int i = Pool[prefab].Count - 1; i >= 0; i--)
        {
            if (Pool[prefab][i] != null)
            {
                if (!Pool[prefab][i].activeSelf)
                {
                    return Pool[prefab][i];
                }
            }
            else
            {
                Pool[prefab].Remove(Pool[prefab][i]);
            }
        }

        // A new copy is made only when no listed copy is inactive.
        GameObject g = Instantiate(prefab);
        Pool[prefab].Add(g);
        return g;
    }
}
