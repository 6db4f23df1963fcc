namespace BlockBlastTwo
{
    /// <summary>
    /// The level's in-game tutorial panel. MangeStartChildren starts it with the level's panels;
    /// GameHandler.Start shows the objectives panel only while this one has not shown.
    /// </summary>
    public class TutorialInGamePanel : MenuPanel, IManageStart
    {
        public static TutorialInGamePanel instance;
        public bool showed = false;

        public void ManageStart()
        {
            instance = this;
        }

        public int Priority()
        {
            return 1;
        }
    }
}
