/*
 * Shows a one-time tutorial popup for a piece type the first time a piece of that type is created.
 * During setup it maps each child object to piece types by the child's name, then listens for
 * piece creation and game over. Creating an unseen, non-excluded type opens the panel with only
 * that child active, and the child's animation is queued until the panel finishes entering. A won
 * game stores the last opened type as seen in player prefs. Seen flags are cached per type, and
 * while the bot plays every type counts as seen and nothing is stored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MatchThreeTwo
{
    public class TutorialInGamePanel : MenuPanel, IManageStart
    {
        public static TutorialInGamePanel instance;
        /// <summary>
        /// Guards Startt so that setup and event subscription run once, even if both ManageStart
        /// and Start call it.
        /// </summary>
        bool started = false;
        /// <summary>
        /// Once this is set, ShowTutorial returns at once; nothing shown here clears it.
        /// </summary>
        public bool showed = false;
        private Dictionary<PlayObjectBaseLogic.PlayObjectType, GameObject> TutorialParentGameObjects = new Dictionary<PlayObjectBaseLogic.PlayObjectType, GameObject>();
        private Dictionary<PlayObjectBaseLogic.PlayObjectType, bool> cachedTutorialSeen = new Dictionary<PlayObjectBaseLogic.PlayObjectType, bool>();
        private PlayObjectBaseLogic.PlayObjectType OpenedTutorialType;
        public Image exitBtn;
        public Image PanelBack;
        public Image descriptionBack;
        private Action onFinishEnter;

        public string ToString()
        {
            return gameObject.name;
        }

        public int Priority()
        {
            return 1;
        }

        public void ManageStart()
        {
            Startt();
        }

        void Start()
        {
            Startt();
        }

        public void Startt()
        {
            if (started)
                return;
            started = true;
            SetInstance();
        }

        public void SetInstance()
        {
            instance = this;

            for (int i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);
                // A plain child name maps to the single type with exactly that name.
                string[] types = new string[] { child.name };
                // For a name containing a comma, the part before the first comma loses its last
                // character and is given the suffixes A to F. For example, "CUBEA,CUBEB" yields
                // CUBEA through CUBEF.
                if (child.name.Contains(","))
                {
                    string v1 = child.name.Split(',')[0];
                    v1 = v1.Remove(v1.Length - 1, 1);
                    types = new string[] { v1 + "A", v1 + "B", v1 + "C", v1 + "D", v1 + "E", v1 + "F" };
                }

                // Each enum value that matches a candidate is mapped to this child. Dictionary.Add
                // throws if two children claim the same type.
                foreach (PlayObjectBaseLogic.PlayObjectType item in
                    Enum.GetValues(typeof(PlayObjectBaseLogic.PlayObjectType)))
                    for (int x = 0; x < types.Length; x++)
                        if (item.ToString().Equals(types[x]))
                        {
                            TutorialParentGameObjects.Add(item, child.gameObject);
                            break;
                        }
            }

            // These subscriptions are made only once because of the started guard.
            GameHandler.instance.OnGameOver += GameOver;
            LevelObjectives.instance.OnPlayobjectCreatedEvent += OnPlayobjectCreated;
        }

        public override void Show()
        {
            showed = true;
            base.Show();
            descriptionBack.sprite = UIRefsAbstract.instance.WidePanelBack;

            exitBtn.sprite = UIRefsAbstract.instance.CloseButtonSprite;
            PanelBack.sprite = UIRefsAbstract.instance.SquarePanelBack;
        }

        public void ShowTutorial(PlayObjectBaseLogic.PlayObjectType type)
        {
            if (showed)
                return;
            // Types with no tutorial child, and types in the excluded ranges, never open the
            // panel.
            if (!TutorialParentGameObjects.ContainsKey(type) || Exclude(type))
                return;

            showed = true;
            Show();

            // Hides every tutorial child so that only the requested one is visible.
            foreach (PlayObjectBaseLogic.PlayObjectType item in TutorialParentGameObjects.Keys)
                TutorialParentGameObjects[item].SetActive(false);

            TutorialParentGameObjects[type].SetActive(true);
            OpenedTutorialType = type;

            // The animation is deferred until OnFinishEnter so that it starts after the panel's
            // entry. A child without a TutorialAnimManager runs nothing.
            onFinishEnter = () =>
            {
                var timanager = TutorialParentGameObjects[type].GetComponent<TutorialAnimManager>();
                if (timanager != null)
                    timanager.RunAnim();
            };
        }

        public override void OnFinishEnter()
        {
            base.OnFinishEnter();
            if (onFinishEnter != null)
            {
                // The action is cleared after it runs, so a later entry does not replay it.
                onFinishEnter();
                onFinishEnter = null;
            }
        }

        /// <summary>
        /// Excludes types whose integer value falls in fixed ranges. For example, 1004 is excluded
        /// and 1007 is not.
        /// </summary>
        private bool Exclude(PlayObjectBaseLogic.PlayObjectType mainType)
        {
            int mainTypeAsInt = (int)mainType;
            if (mainTypeAsInt >= 1002 && mainTypeAsInt <= 1006)
                return true;
            if (mainTypeAsInt >= 1009 && mainTypeAsInt <= 1013)
                return true;
            if (mainTypeAsInt >= 1016 && mainTypeAsInt <= 1020)
                return true;
            if (mainTypeAsInt >= 1022 && mainTypeAsInt <= 1026)
                return true;
            if (mainTypeAsInt >= 1036 && mainTypeAsInt <= 1038)
                return true;
            if (mainTypeAsInt >= 1045 && mainTypeAsInt <= 1048)
                return true;
            if (mainTypeAsInt >= 1068 && mainTypeAsInt <= 1071)
                return true;
            if (mainTypeAsInt >= 1075 && mainTypeAsInt <= 1078)
                return true;
            if (mainTypeAsInt >= 1083 && mainTypeAsInt <= 1086)
                return true;
            if (mainTypeAsInt >= 1092 && mainTypeAsInt <= 1095)
                return true;
            return false;
        }

        public void OnPlayobjectCreated(PlayObjectBaseLogic playObject)
        {
            // The seen check comes first; ShowTutorial then applies the showed and exclusion
            // filters.
            if (!TutorialSeenedForType(playObject.MainType))
                ShowTutorial(playObject.MainType);
        }

        public void GameOver(bool win, bool afterBoosts)
        {
            if (GameHandler.instance.BotActive)
                return;

            // Only a win stores the flag, keyed by "tutsen" plus the name of the last opened type.
            // After a loss, that tutorial can appear again.
            if (win)
                PlayerPrefs.SetInt("tutsen" + OpenedTutorialType.ToString(), 1);
        }

        private bool TutorialSeenedForType(PlayObjectBaseLogic.PlayObjectType type)
        {
            if (GameHandler.instance.BotActive)
                return true;

            // Player prefs are read once per type. Later writes in GameOver do not update this
            // cache.
            if (!cachedTutorialSeen.ContainsKey(type))
                cachedTutorialSeen.Add(type, PlayerPrefs.GetInt("tutsen" + type.ToString()) == 1);
            return cachedTutorialSeen[type];
        }
    }
}
