/*
 * Opens an in-game tutorial panel the first time a bubble type without a seen mark is created, and
 * marks that type as seen when the level is won. Setup runs once, from Start or ManageStart: it
 * maps each child object to the enum types its name covers and subscribes to the game-over and
 * play-object-created events. A created object goes through the seen check and then ShowTutorial,
 * which skips unmapped or excluded types and shows only that type's child. Seen marks are kept in
 * PlayerPrefs under "tutsen" plus the type name.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
namespace BubbleShooter
{
    public class TutorialInGamePanel : MenuPanel, IManageStart
    {
        public static TutorialInGamePanel instance;

        /// <summary>
        /// Guards Startt so that mapping and event subscription run only once, even though both
        /// Start and ManageStart call it.
        /// </summary>
        private bool started = false;
        /// <summary>
        /// Once this is true, ShowTutorial does nothing; nothing here sets it back, so at most one
        /// tutorial opens through this panel.
        /// </summary>
        public bool showed;
        private BallBaseLogic.BallObjectType OpenedTutorialType;

        private Dictionary<BallBaseLogic.BallObjectType, GameObject> TutorialParentGameObjects = new Dictionary<BallBaseLogic.BallObjectType, GameObject>();
        private Dictionary<BallBaseLogic.BallObjectType, bool> cachedTutorialSeen = new Dictionary<BallBaseLogic.BallObjectType, bool>();

        public string ToString()
        {
            return gameObject.name;
        }
        public int Priority()
        {
            return 0;
        }

        public void ManageStart()
        {
            Startt();
        }

        private void Start()
        {
            Startt();
        }
        public void Startt()
        {
            if (started) return;
            started = true;
            this.SetInstance();




        }

        public void SetInstance()
        {
            instance = this;

            for (int i = 0; i < this.transform.childCount; i++)
            {
                Transform child = this.transform.GetChild(i);
                string[] names = { child.name };
                // A name with a comma stands for a family: the text before the first comma loses
                // its last letter and gets the suffixes A to F, so "FooA,FooB" covers FooA through
                // FooF.
                if (child.name.Contains(","))
                {
                    string vNamesCombined = child.name.Split(',')[0];
                    vNamesCombined = vNamesCombined.Remove(vNamesCombined.Length - 1);
                    names = new string[] { vNamesCombined + "A", vNamesCombined + "B", vNamesCombined + "C", vNamesCombined + "D", vNamesCombined + "E", vNamesCombined + "F" };
                }

                foreach (BallBaseLogic.BallObjectType mainType in Enum.GetValues(typeof(BallBaseLogic.BallObjectType)))
                {
                    for (int namesCount = 0; namesCount < names.Length; namesCount++)
                        if (mainType.ToString().Equals(names[namesCount]))
                        {
                            // Dictionary.Add throws if two children map to the same type; break
                            // stops at the first matching name for this type.
                            TutorialParentGameObjects.Add(mainType, child.gameObject);
                            break;
                        }
                }
            }

            GameHandler.instance.OnGameOver += GameOver;
            LevelObjectives.instance.OnPlayobjectCreatedEvent += OnPlayobjectCreated;
        }

        public override void Show()
        {
            showed = true;
            base.Show();
        }
        public void ShowTutorial(BallBaseLogic.BallObjectType type)
        {
            if (showed) return;
            if (!TutorialParentGameObjects.ContainsKey(type) || Exclude(type)) return;
            showed = true;
            this.Show();
            // Every child is hidden first, so only the requested type's panel shows.
            foreach (BallBaseLogic.BallObjectType types in TutorialParentGameObjects.Keys)
                TutorialParentGameObjects[types].SetActive(false);
            TutorialParentGameObjects[type].SetActive(true);

            OpenedTutorialType = type;
        }

        private bool Exclude(BallBaseLogic.BallObjectType mainType)
        {
            // Types in these ranges never get a tutorial; each check relies on a family's members
            // sitting together in enum order, between its first and last letter.
            if ((int)mainType >= (int)BallBaseLogic.BallObjectType.BubbleRotaterA && (int)mainType <= (int)BallBaseLogic.BallObjectType.BubbleRotaterE) return true;
            if ((int)mainType >= (int)BallBaseLogic.BallObjectType.ObstacleGrowingSpeederA && (int)mainType <= (int)BallBaseLogic.BallObjectType.ObstacleGrowingSpeederE) return true;
            if ((int)mainType >= (int)BallBaseLogic.BallObjectType.RainbowBallSpeedDescendA && (int)mainType <= (int)BallBaseLogic.BallObjectType.RainbowBallSpeedDescendE) return true;
            if ((int)mainType >= (int)BallBaseLogic.BallObjectType.BubbleSlowerA && (int)mainType <= (int)BallBaseLogic.BallObjectType.BubbleSlowerE) return true;
            if ((int)mainType >= (int)BallBaseLogic.BallObjectType.BubbleChestA && (int)mainType <= (int)BallBaseLogic.BallObjectType.BubbleChestC) return true;
            if ((int)mainType >= (int)BallBaseLogic.BallObjectType.RainbowColorCodeSpreaderA && (int)mainType <= (int)BallBaseLogic.BallObjectType.RainbowColorCodeSpreaderD) return true;
            if ((int)mainType >= (int)BallBaseLogic.BallObjectType.BallColorRemoverA && (int)mainType <= (int)BallBaseLogic.BallObjectType.BallColorRemoverD) return true;
            if ((int)mainType >= (int)BallBaseLogic.BallObjectType.BallColorGravityA && (int)mainType <= (int)BallBaseLogic.BallObjectType.BallColorGravityD) return true;
            if ((int)mainType >= (int)BallBaseLogic.BallObjectType.RainbowBallSpeedRotateA && (int)mainType <= (int)BallBaseLogic.BallObjectType.RainbowBallSpeedRotateD) return true;
            if ((int)mainType >= (int)BallBaseLogic.BallObjectType.RainbowBallSpeedWidenerA && (int)mainType <= (int)BallBaseLogic.BallObjectType.RainbowBallSpeedWidenerD) return true;
            return false;
        }
        public void OnPlayobjectCreated(BallBaseLogic playObject)
        {
            if (!TutorialSeenedForType(playObject.MainType))
                ShowTutorial(playObject.MainType);
        }
        public void GameOver(bool win, bool afterBoosts)
        {
            // Marks the last opened type as seen; later checks read this mark from PlayerPrefs.
            if (win)
                PlayerPrefs.SetInt("tutsen" + OpenedTutorialType.ToString(), 1);
        }

        private bool TutorialSeenedForType(BallBaseLogic.BallObjectType type)
        {
            // PlayerPrefs is read once per type and then cached; GetInt returns 0 for a missing
            // key, so a type that was never marked reads as unseen.
            if (!cachedTutorialSeen.ContainsKey(type))
                cachedTutorialSeen.Add(type, PlayerPrefs.GetInt("tutsen" + type.ToString()) == 1);
            return cachedTutorialSeen[type];
        }
    }

}
