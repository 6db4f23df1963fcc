/*
 * Popup that shows a cross-promoted app's icon. Startt runs once, whether reached from ManageStart
 * or Start, then hides the popup. Show builds a sprite from the cached texture, opens the popup
 * and counts the view. OnClick reports the click and opens the store link.
 */
using UnityEngine;
using UnityEngine.UI;

public class CrossPromotionAd : MonoBehaviour, IManageStart 
    {

    public static CrossPromotionAd instance;
    public Image img;

    public string currentPackage;

    bool started;
    public Image back;
    public Image exitButton;

    public override string ToString()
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

    public void Start()
    {
        Startt();
    }
    public void Startt()
    {
        // Both ManageStart and Start call this, and the flag makes only the first call take
        // effect.
        if(started) {
            return;
        }
        started = true;
        instance = this;
        gameObject.SetActive(false);

        
        back.sprite = UIRefsAbstract.instance.SquarePanelBack;
        exitButton.sprite = UIRefsAbstract.instance.CloseButtonSprite;



    }

    public void Show(CPdata data)
    {
        currentPackage = data.package;

        // The package must have a non-null cached texture, which GetCP ensures through
        // CanUseForCP.
        Texture2D texture2D = CrossPromotion.instance.CPTextures[data.package];
        Rect rec = new Rect(0, 0, texture2D.width, texture2D.height);
        Vector2 pivot = new Vector2(0,0);

        Sprite sp = Sprite.Create(texture2D, rec, pivot);

        img.sprite = sp;
        gameObject.SetActive(true);
        gameObject.SetActive(true);
        // Counting after display stops the package being offered once it has been shown 6 times.
        data.OnShow();
    }

    public void OnClick()
    {
        AnalyticsHandler.instance.ClickedCP(currentPackage);
        Application.OpenURL(CrossPromotion.instance.GetLinkToOpen(currentPackage));
    }
    public void OnClickExit()
    {
        gameObject.SetActive(false);
    }


}
