/*
 * A singleton map button that opens the piggy-bank panel only when no game actions are queued,
 * plus a check of whether it may appear on the map.
 */
using UnityEngine;

public class PiggyBankMapButton : MonoBehaviour
{
    public static PiggyBankMapButton instance;

    private void Awake()
    {
        instance = this;
    }

    public void OnClick()
    {
        if (GameActionManager.actions.Count > 0)
        {
            return;
        }
        PiggyBankPanel.instance.Show();
    }

    public static bool CanShowInMap(bool afterLevelWin)
    {
        int currentLevel = PiggyBankPanel.PiggyBankLevel;
        int nextLevel = PlayerPrefs.GetInt("mlc");
        // In range while level 45 is at most "mlc" plus one, or at most "mlc" itself after a win.
        bool isInLevel = currentLevel <= nextLevel + (afterLevelWin ? 0 : 1);
        return !PiggyBankPanel.instance.GetIsClaimed() && isInLevel;
    }
}
