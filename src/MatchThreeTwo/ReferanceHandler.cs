/*
 * Holds shared sprites, colours and effect prefabs for the board, and keeps a pool of their
 * instances keyed by prefab. Awake publishes the instance and derives the tile and border colours
 * from one pixel of a reference sprite. Start dresses the no-moves panel and then prewarms the
 * pool. Get hands out an inactive pooled copy or makes a new one, so an object counts as free
 * exactly while it is inactive: callers activate what they take, and effects return themselves by
 * deactivating.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MatchThreeTwo
{

    public class ReferanceHandler : MonoBehaviour
    {
        public static ReferanceHandler instance;

        public GameObject ItemExplodeEffect;


        public Sprite[] Items;
        public Sprite[] JarColors;

        public Sprite[] CubeBombColors;
        public Sprite[] CubeMissleColors;
        public Color[] CubeMissleFillColors;

        public Sprite[] ToasterToast;

        public Sprite HatCarrot;

        public Sprite[] ItemsFront;
        public Sprite VeticalItemSymble;
        public Sprite HorizontalItemSymble;

        public Sprite[] ColorBomb;

        public Sprite[] Lego;
        public Sprite Box;
        public Sprite Bubble;
        public Sprite[] Ballons;

        public Color[] TileColors;
        public Color BoarderColor;

        public GameObject ItemCreationEffect;
        public GameObject ItemExplodePartical;
        public GameObject BombExplodeParticle;
        public GameObject Lightning;
        public GameObject LightningItemHitParticle;
        public GameObject LightningHitIdleParticle;
        public GameObject LightningItemHitIdleParticle;
        public GameObject LightningArmStarsParticles;

        public GameObject TwoColorDestroyEffect;
        public GameObject TwoBombsEffect;

        public GameObject BoostsNearEffect;
        public GameObject EndGameBoostTrailEffect;
        public GameObject EndGameBoostCreationEffect;
        public GameObject BossProjectileTrail;
        public GameObject ColorSwitchProjectile;
        public GameObject RocketEffect;
        public GameObject CubeVerticalRocketEffect;
        public GameObject CubeHorizontalRocketEffect;
        public GameObject SmallSparklesEffect;

        public GameObject CurveSprite;

        public GameObject ScoreText;
        public Color[] TextColor;
        public Sprite ColorReferance;

        /// <summary>
        /// Instances per prefab. Entries may be destroyed objects, which internalGet drops when it
        /// meets them.
        /// </summary>
        Dictionary<GameObject, List<GameObject>> Pool = new Dictionary<GameObject, List<GameObject>>();

        // Use this for initialization
        void Start()
        {
            SetNoMoreMovesGraphic();
            StartCoroutine(Cache());
        }

        /// <summary>
        /// Prewarms the pool by taking many copies of each effect. Each copy is activated before
        /// the next Get, so Get cannot hand out the same object twice and has to create new
        /// instances. At the end all of them are deactivated and become free. The counts are 60
        /// explosions plus 60 particles, 30 rockets, 60 bomb particles, 10 creation effects and 60
        /// score texts.
        /// </summary>
        IEnumerator Cache()
        {


            ItemExplodeEffect.SetActive(true);
            ItemExplodeEffect.SetActive(false);


            List<GameObject> objlist = new List<GameObject>();


            for (int i = 0; i < 60; i++)
            {
                ExplodeEffect ex = Get(instance.ItemExplodeEffect).GetComponent<ExplodeEffect>();
                ex.gameObject.SetActive(true);
                ex.transform.position = transform.position;
                ex.transform.localScale = transform.lossyScale;
                ex.ShowEffect(null, true);
                objlist.Add(ex.gameObject);

                GameObject anim = Get(instance.ItemExplodePartical);
                anim.gameObject.SetActive(true);
                objlist.Add(anim);
            }

            for (int i = 0; i < 30; i++)
            {
                GameObject go = Get(instance.RocketEffect);
                go.SetActive(true);
                go.GetComponent<StripesEffect>().Reset();
                objlist.Add(go);
            }
            for (int i = 0; i < 60; i++)
            {
                GameObject go = Get(instance.BombExplodeParticle);
                go.transform.position = transform.position;
                go.SetActive(true);
                objlist.Add(go);
            }
            for (int i = 0; i < 10; i++)
            {
                GameObject go = Get(instance.ItemCreationEffect);
                go.transform.position = transform.position;
                go.SetActive(true);
                objlist.Add(go);
            }

            for (int i = 0; i < 60; i++)
            {
                GameObject go = Get(instance.ScoreText);
                go.transform.position = transform.position;
                go.SetActive(true);
                objlist.Add(go);
                // The font precache routine runs on this handler, not on the text, so it keeps
                // going after the text is deactivated below.
                StartCoroutine(FontUtils.GetPreCacheRoutine(go.GetComponent<TextMesh>()));
            }

            foreach (var item in objlist)
            {
                item.SetActive(false);
            }

            yield return null;
        }



        /// <summary>
        /// Needs at least four entries in both Items and ItemsFront, and children Balls/top, right,
        /// left and bottom, each with a front child. Returns early when there is no panel.
        /// </summary>
        void SetNoMoreMovesGraphic()
        {
            if (NoMovesPanel.instnace == null)
                return;
            NoMovesPanel.instnace.transform.Find("Balls").Find("top").GetComponent<Image>().sprite = Items[0];
            NoMovesPanel.instnace.transform.Find("Balls").Find("top").Find("front").GetComponent<Image>().sprite = ItemsFront[0];

            NoMovesPanel.instnace.transform.Find("Balls").Find("right").GetComponent<Image>().sprite = Items[1];
            NoMovesPanel.instnace.transform.Find("Balls").Find("right").Find("front").GetComponent<Image>().sprite = ItemsFront[1];

            NoMovesPanel.instnace.transform.Find("Balls").Find("left").GetComponent<Image>().sprite = Items[2];
            NoMovesPanel.instnace.transform.Find("Balls").Find("left").Find("front").GetComponent<Image>().sprite = ItemsFront[2];

            NoMovesPanel.instnace.transform.Find("Balls").Find("bottom").GetComponent<Image>().sprite = Items[3];
            NoMovesPanel.instnace.transform.Find("Balls").Find("bottom").Find("front").GetComponent<Image>().sprite = ItemsFront[3];
        }



        void Awake()
        {
            instance = this;

            // Reads the texture pixel at the centre of the sprite's rect, which needs a readable
            // texture. Without ColorReferance, the existing CurrentPathColor is used.
            if (ColorReferance != null)
            {
                int x = (int)ColorReferance.rect.center.x;
                int y = (int)ColorReferance.rect.center.y;
                var color = ColorReferance.texture.GetPixel(x, y);
                MapPositioner.CurrentPathColor = color;
            }




            // Multiplying a Color also scales its alpha. For example, a path colour of (1, 0.5,
            // 0.25, 1) gives a first tile colour of (0.8, 0.4, 0.2, 0.8), and the second tile
            // colour is the same with alpha 0.45. The border becomes (0.32, 0.16, 0.08) with alpha
            // forced to 1. TileColors needs at least two entries.
            TileColors[0] = MapPositioner.CurrentPathColor * .8f;
            TileColors[1].a = .8f;

            TileColors[1] = TileColors[0];
            TileColors[1].a = .45f;

            BoarderColor = TileColors[0] * .4f;
            BoarderColor.a = 1;
        }

        public static GameObject Get(GameObject prefab)
        {
            return instance.internalGet(prefab);
        }
        /// <summary>
        /// Scans from the end so that removing a destroyed entry does not shift entries not yet
        /// checked. Returns the newest inactive copy, or else instantiates and registers a new one.
        /// A reused object comes back inactive, so the caller must activate it before the next Get,
        /// or it may be handed out again.
        /// </summary>
        private GameObject internalGet(GameObject prefab)
        {
            if (!Pool.ContainsKey(prefab))
            {
                Pool.Add(prefab, new List<GameObject>());
            }

            for (int i = Pool[prefab].Count - 1; i >= 0; i--)
            {
                if (Pool[prefab][i] != null)
                {
                    if (Pool[prefab][i].activeSelf == false)
                    {
                        return Pool[prefab][i];
                    }
                }
                else
                {
                    Pool[prefab].Remove(Pool[prefab][i]);
                }


            }

            var go = Instantiate<GameObject>(prefab);
            Pool[prefab].Add(go);

            return go;

        }

    }

}
