/*
 * Manages three board boosts (wand, hammer, brush) whose owned counts are stored in PlayerPrefs
 * under the enum names. A bottom-panel button click either toggles the boost's selection, when at
 * least one is owned, or opens the buy panel. UseBoost then applies the selected boost to a tile.
 * It plays an animation there, builds an OnBoostFinish closure that changes the board, and after
 * 0.8 seconds AnimFinish runs that closure, which decrements the stored count and clears the
 * selection. While a boost runs, boostRunnig blocks both new clicks and a second UseBoost.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MatchThreeTwo
{
    public class BoostsHandler : MonoBehaviour
    {
        public static BoostsHandler instance;

        /// <summary>
        /// Non means nothing is selected. Enum values 1 to 3 map to array and button slots 0 to 2.
        /// </summary>
        public BoostsTypes BoostActive = BoostsTypes.Non;

        public Animator BoostAnimator;

        /// <summary>
        /// Built by UseBoost and run at most once by AnimFinish.
        /// </summary>
        private System.Action OnBoostFinish;

        /// <summary>
        /// Set from UseBoost until AnimFinish.
        /// </summary>
        private bool boostRunnig;
        public Sprite[] BoostsSprites;
        /// <summary>
        /// In-memory copy of the PlayerPrefs counts, refreshed by SetBoostsCount. Slot = enum value
        /// - 1.
        /// </summary>
        public int[] BoostsCount = new int[3];


        private int boostPrice = 12;

        void Awake()
        {
            instance = this;
        }
        void OnEnable()
        {
            // Purchases made elsewhere refresh the counts and labels. OnDisable removes the same
            // handlers.
            IAPMobile.instance.OnPurchaseInvoked += InitBoostsUI;
            NoMovesPanel.instnace.OnBoostBought += InitBoostsUI;
        }
        void OnDisable()
        {
            IAPMobile.instance.OnPurchaseInvoked -= InitBoostsUI;
            NoMovesPanel.instnace.OnBoostBought -= InitBoostsUI;
        }

        public void ManagedStart()
        {
            if (PlayerPrefs.GetInt("blockblastboost") != 1)
            {
                PlayerPrefs.SetInt("blockblastboost", 1);
            }
            // Graphics are set first, then counts and labels, then click handlers.
            BottomPanel.instance.SetBoostGraphic(BoostsSprites[0], BoostsSprites[1], BoostsSprites[2]);
            InitBoostsUI();
            SetBoostsOnClick();
        }

        public void OnBoostClicked(BoostsTypes type)
        {
            // Clicks are ignored while the buy panel is shown or animating, or while a boost is
            // running.
            if (BuyBoostPanel.instance.IsIn || BuyBoostPanel.instance.IsMoving || boostRunnig)
            {
                return;
            }

            Audio.instance.playSound("Click", .05f);

            // A missing key reads as 0, so the very first click only shows the instructions and is
            // consumed.
            var tut = PlayerPrefs.GetInt("blockblastboostTUT");
            if (tut == 0)
            {
                PlayerPrefs.SetInt("blockblastboostTUT", 1);
                ShowBoostsInstructions();
                return;
            }

            // For example, Hammer (2) maps to slot 1.
            var index = (int)type - 1;
            if (BoostsCount[index] > 0)
            {
                ActivateBoost(type);
            }
            else
            {
                OpenBuyBoost(type);
            }
        }

        /// <summary>
        /// Toggles the selection. Picking the selected type again clears it, and picking another
        /// type switches to it.
        /// </summary>
        void ActivateBoost(BoostsTypes type)
        {
            if (BoostActive != type)
            {
                BoostActive = type;
            }
            else
            {
                BoostActive = BoostsTypes.Non;
            }
            OnBoostSelectedChange();
        }

        void OnBoostSelectedChange()
        {
            for (int i = 0; i < BottomPanel.instance.BoostsV.Length; i++)
            {
                // The tick mark shows only on the selected boost. The count label hides for the
                // selected boost and for zero counts.
                BottomPanel.instance.BoostsV[i].gameObject.SetActive(i + 1 == (int)BoostActive);
                BottomPanel.instance.BoostsTexts[i].gameObject.SetActive(i + 1 != (int)BoostActive && BoostsCount[i] > 0);
            }
        }
        /// <summary>
        /// Prices depend on whether AnalyticsHandler reports IAP as active. Any other type,
        /// including Non, falls back to 150.
        /// </summary>
        int GetBoostPrice(BoostsTypes type)
        {
            if (type == BoostsTypes.Brush)
            {
                return AnalyticsHandler.instance.IsIAPActive() ? 150 : 18;
            }
            if (type == BoostsTypes.Wand)
            {
                return AnalyticsHandler.instance.IsIAPActive() ? 75 : 12;
            }
            if (type == BoostsTypes.Hammer)
            {
                return AnalyticsHandler.instance.IsIAPActive() ? 100 : 12;
            }
            return 150;
        }
        void OpenBuyBoost(BoostsTypes type)
        {
            var index = (int)type - 1;
            // Handed to BuyBoostPanel. It adds three to the stored count, refreshes the UI and
            // ends with no boost selected, since ActivateBoost(Non) always results in Non.
            System.Action BuyBoostAction = () =>
            {
                GameHandler.instance.gameOverData.boughtBoost = true;

                var count = PlayerPrefs.GetInt(type.ToString());
                count += 3;
                PlayerPrefs.SetInt(type.ToString(), count);
                InitBoostsUI();
                ActivateBoost(BoostsTypes.Non);
            };

            var boostPrice = GetBoostPrice(type);
            BuyBoostPanel.instance.SetUp(BottomPanel.instance.BoostsButtons[index].image.sprite, type.ToString(), boostPrice, BuyBoostAction);
        }

        public void SetBoostsOnClick()
        {
            // Handlers in order: wand, hammer, brush, menu, instructions. The boost handlers only
            // ever pass Wand, Hammer or Brush.
            BottomPanel.instance.SetOnClicks(() => { OnBoostClicked(BoostsTypes.Wand); },
            () => { OnBoostClicked(BoostsTypes.Hammer); },
            () => { OnBoostClicked(BoostsTypes.Brush); },
            PauseGamePanel.instance.OnClickMenu,
            ShowBoostsInstructions);
        }

        public void InitBoostsUI()
        {
            SetBoostsCount();
            SetBoostsText();
        }

        /// <summary>
        /// PlayerPrefs.GetInt returns 0 for keys never written.
        /// </summary>
        public void SetBoostsCount()
        {
            BoostsCount[0] = PlayerPrefs.GetInt(BoostsTypes.Wand.ToString());
            BoostsCount[1] = PlayerPrefs.GetInt(BoostsTypes.Hammer.ToString());
            BoostsCount[2] = PlayerPrefs.GetInt(BoostsTypes.Brush.ToString());
        }

        public void SetBoostsText()
        {
            for (int i = 0; i < BoostsCount.Length; i++)
            {
                BottomPanel.instance.BoostsTexts[i].text = BoostsCount[i].ToString();
                // Each slot shows either the count, when positive, or the plus icon, never both.
                BottomPanel.instance.BoostsTexts[i].gameObject.SetActive(BoostsCount[i] > 0);
                BottomPanel.instance.BoostsPlus[i].gameObject.SetActive(BoostsCount[i] <= 0);
                BottomPanel.instance.BoostsV[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Writes the decremented count back to PlayerPrefs, refreshes the labels and flags booster
        /// use in the game-over data.
        /// </summary>
        private void OnBoostUsed(BoostsTypes type)
        {
            var count = PlayerPrefs.GetInt(type.ToString());
            count--;
            PlayerPrefs.SetInt(type.ToString(), count);
            InitBoostsUI();
            GameHandler.instance.gameOverData.useBooster = true;
        }

        public void UseBoost(Tile tile)
        {
            if (boostRunnig)
            {
                return;
            }

            boostRunnig = true;

            BoostAnimator.transform.position = tile.transform.position;

            var animName = "brushAnim";
            // Captured because the closure runs 0.8 seconds later, after which BoostActive is
            // reset.
            var current = BoostActive;
            if (BoostActive == BoostsTypes.Brush)
            {
                animName = "brushAnim";
                // The surrounding tiles are collected now, and the closure repaints whatever
                // objects sit on them when it runs.
                var tiles = Board.instance.GetAroundTiles(tile, 1);
                OnBoostFinish = () =>
                {
                    // All repainted cubes share one color drawn from the colors already on the
                    // board.
                    var finalColor = GameHandler.instance.GetRandomColorExsiting();
                    for (int i = 0; i < tiles.Count; i++)
                    {
                        var obj = tiles[i].GetMainObject();
                        if (obj == null)
                        {
                            continue;
                        }

                        // Only NORMAL_CUBE objects are replaced. Other objects in the area are
                        // left as they are.
                        if (obj.MainType == PlayObjectBaseLogic.PlayObjectType.NORMAL_CUBE)
                        {
                            obj.DestroySelfDisableEffect(true, true);
                            obj = Board.instance.CommonCreateNewPlayObject(tiles[i], PlayObjectBaseLogic.PlayObjectType.NORMAL_CUBE, finalColor, false, true, 0, false);
                            obj.OnShowCreationEffect(new CounterByReferance());
                        }
                    }
                    GameHandler.instance.StartLogic(null, true);
                    OnBoostUsed(current);
                    BoostActive = BoostsTypes.Non;
                };
            }
            if (BoostActive == BoostsTypes.Hammer)
            {
                animName = "hammerAnim";
                var tiles = Board.instance.GetAroundTiles(tile, 1);

                if (tiles.Count > 4)
                {
                    var firstTile = tiles[4];
                    var lastTile = tiles[0];
                    tiles[4] = lastTile;
                    tiles[0] = firstTile;
                }

                // Every object in the area is flagged so the following match pass hits it.
                for (int i = 0; i < tiles.Count; i++)
                {
                    var obj = tiles[i].GetMainObject();
                    if (obj != null)
                    {
                        obj.forceHitOnFinishMatch = true;
                    }
                }
                OnBoostFinish = () =>
                {
                    var explode = ReferanceHandler.Get(ReferanceHandler.instance.BombExplodeParticle);
                    explode.transform.position = tile.transform.position;
                    explode.SetActive(true);
                    Audio.instance.playSound("BlockBlast-Bomb", .05f);
                    // Restricts the logic pass to the tapped tile before starting it.
                    GameHandler.instance.ChangedTiles.Clear();
                    GameHandler.instance.ChangedTiles.Add(tile);
                    GameHandler.instance.StartLogic(null, true);
                    OnBoostUsed(current);
                    BoostActive = BoostsTypes.Non;
                };
            }
            if (BoostActive == BoostsTypes.Wand)
            {
                animName = "wandAnim";
                var tiles = new List<Tile>() { tile };
                for (int i = 0; i < tiles.Count; i++)
                {
                    var obj = tiles[i].GetMainObject();
                    if (obj != null)
                    {
                        obj.forceHitOnFinishMatch = true;
                    }
                }

                OnBoostFinish = () =>
                {
                    GameHandler.instance.ChangedTiles.Clear();
                    GameHandler.instance.ChangedTiles.Add(tile);
                    GameHandler.instance.StartLogic(null, true);
                    OnBoostUsed(current);
                    BoostActive = BoostsTypes.Non;
                };
            }

            BoostAnimator.Play(animName);
            // The animation and the 0.8-second timer run side by side. The timer, not the
            // animation, ends the boost.
            StartCoroutine(Invokee());
        }
        IEnumerator Invokee()
        {
            yield return new WaitForSeconds(0.8f);
            AnimFinish();
        }

        /// <summary>
        /// Runs the stored closure, then clears it so it cannot run twice, and releases the running
        /// lock.
        /// </summary>
        public void AnimFinish()
        {
            if (OnBoostFinish != null)
            {
                OnBoostFinish();
            }
            OnBoostFinish = null;
            boostRunnig = false;
        }

        public void ShowBoostsInstructions()
        {
            // Does nothing while any menu panel is open.
            if (MenuPanel.CurrentlyIn != null)
            {
                return;
            }
            Audio.instance.playSound("Click", .05f);
            InstructionsPanel.instance.Show();
        }

        public enum BoostsTypes
        {
            Non,
            Wand,
            Hammer,
            Brush,

        }
    }
}
