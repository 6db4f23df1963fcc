/*
 * Wires the map menu's buttons once, at managed start-up, to leaderboard, achievements, sharing,
 * closing and the mute toggles. Each button is found by its exact child name. Its runtime
 * listeners are cleared and then one handler is added. The mute buttons also get a RegisterToMute
 * component, which the click handler looks up when it fires. Share is static, so it can be called
 * without an instance, and it hides the ad banner before opening the system share sheet.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapMenuPanel : MenuPanel, IManageStart
{

    public static MapMenuPanel instance;

    bool referance;

    public void ManageStart()
    {
        instance = this;
        
        SetReferance();
    }

    void SetReferance()
    {
        // The flag stops a second call from adding another RegisterToMute and another listener to
        // each button.
        if (referance)
            return;

        referance = true;

        Transform[] o = GetComponentsInChildren<Transform>(true);
        for (int i = 0; i < o.Length; i++)
        {
            // t is declared inside the loop body, so each mute delegate captures its own button
            // and finds that button's component when clicked.
            Transform t = o[i];
            if (t.name.Equals("Button - Exit"))
            {
                t.GetComponent<Button>().onClick.RemoveAllListeners();
            }
            if (t.name.Equals("Button - Exit"))
            {
                t.GetComponent<Button>().onClick.AddListener(delegate { OnClickClosePanel(); });
            }
            if (t.name.Equals("Button - Share"))
            {
                t.GetComponent<Button>().onClick.RemoveAllListeners();
            }
            if (t.name.Equals("Button - Share"))
            {
                t.GetComponent<Button>().onClick.AddListener(delegate { OnClickShare(); });
            }
            
            if (t.name.Equals("Button - leaderboard"))
            {
                t.GetComponent<Button>().onClick.RemoveAllListeners();
            }
            if (t.name.Equals("Button - leaderboard"))
            {
                t.GetComponent<Button>().onClick.AddListener(delegate { OnClickLeaderBoard(); });
            }

            if (t.name.Equals("Button - achievements"))
            {
                t.GetComponent<Button>().onClick.RemoveAllListeners();
            }
            if (t.name.Equals("Button - achievements"))
            {
                t.GetComponent<Button>().onClick.AddListener(delegate { OnClickAchivments(); });
            }
            if (t.name.Equals("Button - MuteMusic"))
            {
                t.GetComponent<Button>().onClick.RemoveAllListeners();
            }
            if (t.name.Equals("Button - MuteMusic"))
            {
                // isMusic marks this one as the music toggle; the sound toggle below keeps the
                // component's default.
                t.gameObject.AddComponent<RegisterToMute>().isMusic = true;
            }
            if (t.name.Equals("Button - MuteMusic"))
            {
                t.GetComponent<Button>().onClick.AddListener(delegate { t.GetComponent<RegisterToMute>().MuteOnClick(); });
            }


            if (t.name.Equals("Button - MuteSound"))
            {
                t.GetComponent<Button>().onClick.RemoveAllListeners();
            }
            if (t.name.Equals("Button - MuteSound"))
            {
                t.gameObject.AddComponent<RegisterToMute>();
            }
            if (t.name.Equals("Button - MuteSound"))
            {
                t.GetComponent<Button>().onClick.AddListener(delegate { t.GetComponent<RegisterToMute>().MuteOnClick(); });
            }
           

        }
    }



    public int Priority()
    {
        return 0;
    }
    
    public void OnClickLeaderBoard()
    {
        GooglePlayGameServicesImp.instance.ShowLeaderboard();
    }
    public void OnClickAchivments()
    {
        GooglePlayGameServicesImp.instance.ShowAchivmentsUI();
    }
    public void OnClickShare()
    {
        Share();
    }

    public static void Share()
    {
        
        // The banner is hidden before the share sheet opens; nothing in this method shows it
        // again.
        AdmobAdsImp.instance.HideBanner();

        // The share text ends with a Play Store link built from ProjectSelector's Android package
        // id.
        new NativeShare()
            .SetSubject("New Amazing Game!")
            .SetText("New Game Download Now! https://play.google.com/store/apps/details?id=" + ProjectSelector.instance.PackageIdAndroid)
            .Share();


    }
}
