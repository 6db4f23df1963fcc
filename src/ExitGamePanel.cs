/*
 * Binds the panel's buttons by searching its child transforms for exact names, clearing each
 * match's click listeners and attaching one handler. ManageStart stores this object in the static
 * instance and then binds; the referance flag stops later calls from binding again.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExitGamePanel : MenuPanel, IManageStart
{
    #region Properties

    public static ExitGamePanel instance;
    /// <summary>
    /// Set on the first SetReferance call and never cleared, so binding happens once per panel
    /// object.
    /// </summary>
    private bool referance = false;

    #endregion

    #region Actions

    public void MoreGames()
    {
        AdsManager.ShowInterstetial();
    }
    public void ExitGame()
    {
        Application.Quit();
    }
    #endregion

    #region Custom_Methods

    public void ManageStart()
    {
        instance = this;
        
        SetReferance();
      
    }

    private void SetReferance()
    {
        if (referance) { return; }

        referance = true;

        // Passing true includes inactive children, so buttons under hidden parts are still bound;
        // children matching none of the four names are skipped.
        Transform[] children = GetComponentsInChildren<Transform>(true);

        foreach (Transform child in children)
        {
          
            if (child.name.Equals("Button - Exit"))
            {
                // Clearing first means only the handler added below runs, even if others were
                // assigned in the scene.
                child.GetComponent<Button>().onClick.RemoveAllListeners();
            }

            if (child.name.Equals("Button - Exit"))
            {
                child.GetComponent<Button>().onClick.AddListener(() => OnClickClosePanel());
            }

            if (child.name.Equals("Button - MoreGames"))
            {
                child.GetComponent<Button>().onClick.RemoveAllListeners();
            }

            if (child.name.Equals("Button - MoreGames"))
            {
                child.GetComponent<Button>().onClick.AddListener(() => MoreGames());
            }

            if (child.name.Equals("Button - ExitGame"))
            {
                child.GetComponent<Button>().onClick.RemoveAllListeners();
            }

            if (child.name.Equals("Button - ExitGame"))
            {
                child.GetComponent<Button>().onClick.AddListener(() => ExitGame());
            }

            if (child.name.Equals("Button - RateUs"))
            {
                child.GetComponent<Button>().onClick.RemoveAllListeners();
            }

            if (child.name.Equals("Button - RateUs"))
            {
                // RateUsPanel.instance is read when the button is clicked, not here, so it must be
                // set by then.
                child.GetComponent<Button>().onClick.AddListener(() => RateUsPanel.instance.RateUsOnClick());
            }
        }
    }

    #endregion

    #region Abstract_Methods

    public int Priority()
    {
        return 0;
    }



    #endregion
}
