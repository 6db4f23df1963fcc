/*
 * Central store of sprites, colors and effect prefabs, reached through a static instance, plus a
 * small object pool keyed by prefab. Awake stores the path color on MapPositioner and derives the
 * tile and border colors from it. Start puts the first four item sprites on the no-moves panel.
 * Get hands out reusable instances, and GetObjectiveSprite maps a play-object type and color to
 * its objective icon.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BlockBlastTwo
{
    public class ReferanceHandler : MonoBehaviour
    {

        #region Variables

        public static ReferanceHandler instance;

        public Sprite[] Items;
        public Sprite[] ItemsReplaceable;
        public Sprite[] JarColors;
        public Sprite[] CubeBombColors;
        public Sprite[] CubeMissleColors;
        public Color[] CubeMissleFillColors;
        public Sprite[] ToasterToast;
        public Sprite HatCarrot;

        public Sprite[] ItemsFront;

        public Sprite RocketVertFull;
        public Sprite RocketHorzFull;


        public Sprite[] ColorBomb;

        public Sprite[] Lego;
        public Sprite Box;
        public Sprite Bubble;
        public Sprite[] Ballons;
        public Sprite Spreading;
        public Sprite Toy;
        public Sprite Wand;
        public Sprite ColorBrush;
        public Sprite Hammer;
        public Sprite WhiteSquare;


        public Color[] TileColors;
        public Color BoarderColor;

        public GameObject ItemCreationEffect;

        public GameObject expSmall;
        public GameObject expBig;
        public GameObject expNova;

        public GameObject StarsTrailPartical;
        public GameObject BoostCombinTrailPartical;
        public GameObject ItemExplodePartical;
        public GameObject Lightning;
        public GameObject LightningItemHitParticle;
        public GameObject LightningHitIdleParticle;
        public GameObject LightningItemHitIdleParticle;
        public GameObject LightningArmStarsParticles;
        public GameObject BoostsNearEffect;
        public GameObject EndGameBoostTrailEffect;
        public GameObject EndGameBoostCreationEffect;
        public GameObject BossProjectileTrail;
        public GameObject VerticalRocketEffect;
        public GameObject HorizontalRocketEffect;
        public GameObject SmallSparklesEffect;

        public GameObject CurveSprite;

        public GameObject ScoreText;
        public Color[] TextColor;

        public Sprite EditorEmpty;

        //this will be the main color for all the game path tile base color
        public Color ColorReferance;

        public Sprite ColorLegoObjective;
        public Sprite ChangeColorCubeObjective;
        public Sprite JarObjective;
        public Sprite WitchObjective;
        public Sprite BottleObjective;

        /// <summary>
        /// Maps each prefab to every instance Get has created from it. An instance counts as free
        /// while it is inactive, so calling SetActive(false) on it returns it to the pool.
        /// </summary>
        Dictionary<GameObject, List<GameObject>> Pool = new Dictionary<GameObject, List<GameObject>>();


        #endregion

        #region Default Code

        void Awake()
        {
            instance = this;

            // The path color is stored first, and every tile color below is derived from that
            // stored value.
            MapPositioner.CurrentPathColor = ColorReferance;

            // Color times float scales alpha too. For example, ColorReferance (1, 0.5, 0, 1) gives
            // TileColors[0] = (0.8, 0.4, 0, 0.8), TileColors[1] = (0.8, 0.4, 0, 0.45) and
            // BoarderColor = (0.32, 0.16, 0, 1). TileColors needs at least two entries.
            TileColors[0] = MapPositioner.CurrentPathColor * 0.8f;

            TileColors[1].a = 0.8f;
            TileColors[1] = TileColors[0];
            TileColors[1].a = 0.45f;
            BoarderColor = TileColors[0] * 0.4f;
            BoarderColor.a = 1f;

            
        }


        void Start()
        {
            SetNoMoreMovesGraphic();
        }

        /// <summary>
        /// Looks up the children Balls/top, right, left and bottom, each with a front child. A
        /// missing child makes Find return null, and the following call then throws. Items and
        /// ItemsFront need at least four entries, used in the order top, right, left, bottom. Does
        /// nothing when the panel's static instance is null.
        /// </summary>
        void SetNoMoreMovesGraphic()
        {
            if (NoMovesPanel.instnace == null) return;
            NoMovesPanel.instnace.transform.Find("Balls").Find("top").GetComponent<UnityEngine.UI.Image>().sprite = Items[0];
            NoMovesPanel.instnace.transform.Find("Balls").Find("top").Find("front").GetComponent<UnityEngine.UI.Image>().sprite = ItemsFront[0];

            NoMovesPanel.instnace.transform.Find("Balls").Find("right").GetComponent<UnityEngine.UI.Image>().sprite = Items[1];
            NoMovesPanel.instnace.transform.Find("Balls").Find("right").Find("front").GetComponent<UnityEngine.UI.Image>().sprite = ItemsFront[1];

            NoMovesPanel.instnace.transform.Find("Balls").Find("left").GetComponent<UnityEngine.UI.Image>().sprite = Items[2];
            NoMovesPanel.instnace.transform.Find("Balls").Find("left").Find("front").GetComponent<UnityEngine.UI.Image>().sprite = ItemsFront[2];

            NoMovesPanel.instnace.transform.Find("Balls").Find("bottom").GetComponent<UnityEngine.UI.Image>().sprite = Items[3];
            NoMovesPanel.instnace.transform.Find("Balls").Find("bottom").Find("front").GetComponent<UnityEngine.UI.Image>().sprite = ItemsFront[3];
        }

        /// <summary>
        /// Throws when no ReferanceHandler has run Awake, since instance is then null.
        /// </summary>
        public static GameObject Get(GameObject prefab)
        {
            return instance.internalGet(prefab);
        }
        /// <summary>
        /// Searches this prefab's list from the end for an inactive instance and returns it still
        /// inactive, so the caller must activate it. Otherwise the next call returns the same
        /// object. Destroyed entries compare equal to null and are dropped on the way; walking
        /// backward keeps the remaining indices valid after each removal. With no free instance, a
        /// new one is instantiated, recorded and returned.
        /// </summary>
        GameObject internalGet(GameObject prefab)
        {
            if (!Pool.ContainsKey(prefab))
            {
                Pool.Add(prefab, new List<GameObject>());
            }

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

            GameObject temp = GameObject.Instantiate(prefab);
            Pool[prefab].Add(temp);

            return temp;
        }


        /// <summary>
        /// Only NORMAL_CUBE uses the color: it indexes Items by the color value minus one, so color
        /// value 1 picks Items[0] and the value must be at least 1. Every LEGO_COLOR type shares
        /// one sprite, every JAR type shares another, and any type not listed returns null.
        /// </summary>
        public Sprite GetObjectiveSprite(PlayObjectBaseLogic.PlayObjectType mainType, PlayObjectBaseLogic.PlayObjectColor subType)
        {
            if (mainType == PlayObjectBaseLogic.PlayObjectType.NORMAL_CUBE)
            {
                return Items[(int)subType - 1];
            }
            else if (
               mainType == PlayObjectBaseLogic.PlayObjectType.LEGO_COLOR_A ||
               mainType == PlayObjectBaseLogic.PlayObjectType.LEGO_COLOR_B ||
               mainType == PlayObjectBaseLogic.PlayObjectType.LEGO_COLOR_C ||
               mainType == PlayObjectBaseLogic.PlayObjectType.LEGO_COLOR_D ||
               mainType == PlayObjectBaseLogic.PlayObjectType.LEGO_COLOR_E ||
               mainType == PlayObjectBaseLogic.PlayObjectType.LEGO_COLOR_F

               )
            {
                return ColorLegoObjective;
            }
            else if (mainType == PlayObjectBaseLogic.PlayObjectType.LEGO_WHITE)
            {
                return Lego[0];

            }
            else if (mainType == PlayObjectBaseLogic.PlayObjectType.BOX)
            {
                return Box;
            }
            else if (mainType == PlayObjectBaseLogic.PlayObjectType.BUBBLE)
            {
                return Bubble;
            }
            else if (mainType == PlayObjectBaseLogic.PlayObjectType.SPREADING)
            {
                return Spreading;
            }
            else if (mainType == PlayObjectBaseLogic.PlayObjectType.TOY)
            {
                return Toy;
            }
            else if (mainType == PlayObjectBaseLogic.PlayObjectType.CUBE_CHANGE_COLOR)
            {
                return ChangeColorCubeObjective;
            }
            else if (
                mainType == PlayObjectBaseLogic.PlayObjectType.JAR_ALL_COLOR ||
                 mainType == PlayObjectBaseLogic.PlayObjectType.JAR_COLOR_A ||
                 mainType == PlayObjectBaseLogic.PlayObjectType.JAR_COLOR_B ||
                 mainType == PlayObjectBaseLogic.PlayObjectType.JAR_COLOR_C ||
                 mainType == PlayObjectBaseLogic.PlayObjectType.JAR_COLOR_D ||
                 mainType == PlayObjectBaseLogic.PlayObjectType.JAR_COLOR_E ||
                 mainType == PlayObjectBaseLogic.PlayObjectType.JAR_COLOR_F)
            {
                return JarObjective;
            }
            else if (mainType == PlayObjectBaseLogic.PlayObjectType.BOSS_CHARACTAER_A)
            {
                return WitchObjective;
            }
            else if (mainType == PlayObjectBaseLogic.PlayObjectType.BOSS_BOTTLE_COLOR)
            {
                return BottleObjective;
            }

            return null;
        }
        #endregion
    }
}
