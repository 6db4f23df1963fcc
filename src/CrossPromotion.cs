/*
 * Keeps a list of cross-promoted packages, downloads their icons, asks a server which packages are
 * installed, and picks one package for either a promo or an install reward. Each AnalyticsHandler
 * data cycle first clears both lists through Init. When the data finishes, OnDataRecived starts
 * the icon downloads and the installed-package request. Icons are cached in CPTextures, which Init
 * never clears. The CPdata eligibility checks read that cache and the installed list through the
 * static instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using SimpleJSON;
using System;

public class CrossPromotion : MonoBehaviour {

    public static CrossPromotion instance;
    private static Action pendingAction;
    public List<CPdata> CPdatas = new List<CPdata>();
    /// <summary>
    /// The cache is keyed by package. A null value marks a failed download and counts as missing
    /// for ImageExist.
    /// </summary>
    public Dictionary<string, Texture2D> CPTextures = new Dictionary<string, Texture2D>();

    public List<string> installedPackages = new List<string>();

	void Awake () {
        // The object and its caches survive scene changes.
        GameObject.DontDestroyOnLoad(this.gameObject);
        instance = this;
        Init();
    }

    void Start()
    {
        // Data reloads wipe the package lists. Their completion triggers icon fetching and the
        // installed-package lookup.
        AnalyticsHandler.instance.OnDataStart += Init;
        AnalyticsHandler.instance.OnDataFinish += OnDataRecived;
    }

    

    void Init()
    {
        CPdatas = new List<CPdata>();
        installedPackages = new List<string>();
    }

    void OnDataRecived()
    {
        for (int i = 0; i < CPdatas.Count; i++)
        {
            // An icon is downloaded only for a package with positive cppriority, no usable cached
            // icon, and a name that differs from this app's Android package. Failed icons are
            // retried on the next cycle.
            if (CPdatas[i].cppriority>0 && !ImageExist(CPdatas[i].package) && !CPdatas[i].package.Equals(ProjectSelector.instance.PackageIdAndroid))
            {
                StartCoroutine(GetGraphic(CPdatas[i].package));
            }
        }
        // The installed list is requested only when at least one package is present.
        if (CPdatas.Count > 0)
        {
            GetInstalled();
        }
    }

    public static bool ImageExist(string package)
    {
        // Needs instance to be set. Returns false both for an absent key and for a null texture.
        return instance.CPTextures.ContainsKey(package) && instance.CPTextures[package] != null;
    }

    void GetInstalled()
    {
        string page = "get_installed.php";
        string url = "https://appdata.example/data/" + page;

        WWWForm form = new WWWForm();
        form.AddField("AID", AnalyticsHandler.instance.GetAndroidId());

        System.Action err = () =>
        {
            Debug.Log("Error: 1749");
        };

        

        System.Action<string> success = (text) =>
        {
            
            // Each array element is flattened by stripping spaces, quotes and brackets, split on
            // commas, and its third field kept. For example, ["a","b","p"] becomes a,b,p, which
            // yields "p".
            var results = JSON.Parse(text).AsArray;
            for (int i = 0; i < results.Count; i++)
            {
                string st = results[i].ToString();
                st = st.Replace(" ", string.Empty);
                st = st.Replace("\"", string.Empty);
                st = st.Replace("[", string.Empty);
                st = st.Replace("]",string.Empty);
                string[] packageLIst = st.Split(',');
                installedPackages.Add(packageLIst[2].ToString().Replace("\"", string.Empty));
            }
        };
       
        // The request runs as a coroutine on AnalyticsHandler's object.
        AnalyticsHandler.instance.StartCoroutine(AnalyticsHandler.instance.ServerCallNew(url, form, success, err));
    }

    IEnumerator GetGraphic(string package)
    {
        string url = "https://appdata.example/icon/" + package + ".png";

        var www = UnityWebRequestTexture.GetTexture(url);

        yield return www.SendWebRequest();

        // On failure an existing entry is nulled and an absent one stays absent. Either way
        // ImageExist is false, so the icon is fetched again later.
        if (www.isNetworkError || www.isHttpError)
        {
            if(CPTextures.ContainsKey(package))
            {
                 CPTextures[package] = null;
            }
            Debug.Log("Error: 1746");
        }
        else
        {
            Texture2D myTexture = ((DownloadHandlerTexture)www.downloadHandler).texture;
            ProssecImageData(myTexture, package);
        }
        www.Dispose();
    }

    void ProssecImageData(Texture2D texture, string package)
    {
        // The entry is created and reset first, so an invalid texture replaces any earlier one.
        if (!CPTextures.ContainsKey(package))
        {
            CPTextures.Add(package, null); 
        }
        CPTextures[package]= null;
        try
        {
            // A null texture or one with a height of 8 is stored as null and logged.
            if (texture == null || texture.height == 8)
            {
                CPTextures[package] = null;
                Debug.LogError("Error: 1747");
            }
            else
            {
                CPTextures[package] = texture;
            }
            
        }
        catch
        {
            CPTextures[package] = null;
        }
    }

    public string GetLinkToOpen(string package)
    {
        return "https://play.google.com/store/apps/details?id=" + package;
    }

    /// <summary>
    /// The first pass finds the highest installpriority among eligible entries. The second collects
    /// every eligible entry with that priority and returns one at random. For example, priorities
    /// 2, 5 and 5 give a random pick between the two with 5.
    /// </summary>
    public CPdata GetInstallReward()
    {
        CPdata chosen = null;
        for (int i = 0; i < CPdatas.Count; i++)
        {
            if (CPdatas[i].CanUseForRewardInstall())
            {
                chosen = (chosen == null) ? CPdatas[i] : chosen;
                chosen = (CPdatas[i].installpriority > chosen.installpriority) ? CPdatas[i] : chosen;
            }
        }
        if(chosen==null)
        {
            return null;
        }

        List<CPdata> list = new List<CPdata>();
        for (int i = 0; i < CPdatas.Count; i++)
        {
            if (chosen.installpriority == CPdatas[i].installpriority && CPdatas[i].CanUseForRewardInstall())
            {
                list.Add(CPdatas[i]);
            }
        }
        if(list.Count==0)
        {
            return null;
        }
        return list[UnityEngine.Random.Range(0, list.Count)];

    }
    /// <summary>
    /// Uses the same highest-priority, random-tie selection, but with cppriority and CanUseForCP.
    /// </summary>
    public CPdata GetCP()
    {
        CPdata chosen = null;
        for (int i = 0; i < CPdatas.Count; i++)
        {
            if (CPdatas[i].CanUseForCP())
            {
                chosen = (chosen == null) ? CPdatas[i] : chosen;
                chosen = (CPdatas[i].cppriority > chosen.cppriority) ? CPdatas[i] : chosen;
            }
        }
        if (chosen == null)
        {
            return null;
        }

        List<CPdata> list = new List<CPdata>();
        for (int i = 0; i < CPdatas.Count; i++)
        {
            if (chosen.cppriority == CPdatas[i].cppriority && CPdatas[i].CanUseForCP())
            {
                list.Add(CPdatas[i]);
            }
        }
        if(list.Count==0)
        {
            return null;
        }
        return list[UnityEngine.Random.Range(0, list.Count)];

    }
}

#region CPdata
[Serializable]
public class CPdata
{
    public string package;
    public int installpriority;
    public int cppriority;

    /// <summary>
    /// An entry is rejected if it is the running app's bundle, has no icon, is installed, has a
    /// cppriority of zero or less, or has been shown more than 5 times. A count of 5 still
    /// qualifies; 6 does not.
    /// </summary>
    public bool CanUseForCP()
    {
        if (package.Equals(ProjectSelector.BundleId()))
        {
            return false;
        }
        if (!CrossPromotion.ImageExist(package))
        {
            return false;
        }
        for (int i = 0; i < CrossPromotion.instance.installedPackages.Count; i++)
        {
            if (package.Equals(CrossPromotion.instance.installedPackages[i]))
            {
                return false;
            }
        }
        return cppriority > 0 && !(GetViewCount() > 5);
    }
    /// <summary>
    /// Unlike promos, rewards need no icon. Once clicked, a package is excluded for good through
    /// its PlayerPrefs flag.
    /// </summary>
    public bool CanUseForRewardInstall()
    {
        if (package.Equals(ProjectSelector.BundleId()))
        {
            return false;
        }
        for (int i = 0; i < CrossPromotion.instance.installedPackages.Count; i++)
        {
            if (package.Equals(CrossPromotion.instance.installedPackages[i]))
            {
                return false;
            }
        }
        return !DidClickRewardInstall() && installpriority > 0;
    }

    bool DidClickRewardInstall()
    {
        return PlayerPrefs.GetInt("rwrdinst" + package) == 1;
    }
    public void OnClickedRewardInstall()
    {
        PlayerPrefs.SetInt("rwrdinst" + package, 1);
        AnalyticsHandler.instance.ClickedCP(package);
    }

    public void OnShow()
    {
        // This is the per-package view counter that CanUseForCP caps.
        PlayerPrefs.SetInt("cpshw" + package, GetViewCount() + 1);
    }

    private int GetViewCount()
    {
        return PlayerPrefs.GetInt("cpshw" + package);
    }
}
#endregion
