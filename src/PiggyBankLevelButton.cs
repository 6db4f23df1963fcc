/*
 * A button placed at the piggy-bank level's map position. When claimed, it flies in an arc to the
 * piggy-bank map button and then opens the piggy-bank panel. SetPositionOnStart places it and
 * decides visibility from the stored "mlc" value and the IAP check. Claim starts the flight only
 * when the piggy-bank level is exactly one above "mlc".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PiggyBankLevelButton : MonoBehaviour
{
    private List<ShadeSparkle> sparkles = new List<ShadeSparkle>();

    private void Awake()
    {
        // Includes inactive children, so sparkles that start switched off are still collected and
        // can be toggled later.
        sparkles = new List<ShadeSparkle>(GetComponentsInChildren<ShadeSparkle>(true));
    }

    private void SetShadeSparkles(bool active)
    {
        for (int i = 0; i < sparkles.Count; i++)
        {
            sparkles[i].gameObject.SetActive(active);
        }
    }

    public void SetPositionOnStart(bool levelWon)
    {
        bool isIAPActive = true;
        int currentLevel = PiggyBankPanel.PiggyBankLevel;
        // Passes PiggyBankLevel minus one, which is 44 for the constant 45.
        Vector3 bvec = MapPositioner.instance.GetLevelButtonPosition(currentLevel - 1);
        transform.localPosition = bvec;
        SetShadeSparkles(true);
        int nextLevel = PlayerPrefs.GetInt("mlc");
        // Visible only while the IAP check returns true and level 45 exceeds "mlc", plus one
        // unless levelWon. For example, with "mlc" at 44 it shows after a win (45 > 44) but not
        // otherwise (45 > 45 is false).
        gameObject.SetActive(currentLevel > nextLevel + (levelWon ? 0 : 1) && AnalyticsHandler.instance.IsIAPActive() == isIAPActive);
    }

    public bool Claim()
    {
        int currentLevel = PiggyBankPanel.PiggyBankLevel;
        int nextLevel = PlayerPrefs.GetInt("mlc");
        if (currentLevel == nextLevel + 1)
        {
            StartCoroutine(GoToButtonC());
            return true;
        }
        return false;
    }

    private IEnumerator GoToButtonC()
    {
        PiggyBankMapButton.instance.gameObject.SetActive(true);
        // The map button is active only around the positioner's Start call and is hidden again
        // before its position is read as the flight target.
        MapUIPositioner.instance.Start();
        PiggyBankMapButton.instance.gameObject.SetActive(false);
        Vector3 buttonPosition = PiggyBankMapButton.instance.transform.position;
        Vector3 startPos = transform.position;
        Vector3 endPos = buttonPosition;
        float distance = Vector3.Distance(endPos, startPos);
        Vector3 delta = (endPos - startPos).normalized;
        Vector2 midDirectionMultiply = new Vector2(-1, 1);
        // Rotates the travel direction by 90 degrees, so (x, y) becomes (-y, x). The sign flips
        // when starting right of x = 0, and the length becomes 15% of the distance, which sets the
        // arc's peak offset.
        Vector3 deltaFlip = new Vector2(delta.y * midDirectionMultiply.x, delta.x * midDirectionMultiply.y);
        deltaFlip *= startPos.x > 0f ? -1 : 1;
        deltaFlip *= distance * 0.15f;
        float startTime = Time.time;
        float normalize = 0f;
        while (normalize < 1f)
        {
            normalize = Mathf.Min(1f, (Time.time - startTime) / 0.3f);
            // Squaring eases the 0.3 s flight in. Because sin(t·π) is zero at t = 0 and t = 1, the
            // path starts and ends exactly on the straight line.
            normalize *= normalize;
            Vector3 pos = Vector3.Lerp(startPos, endPos, normalize);
            pos.x += deltaFlip.x * Mathf.Sin(Mathf.Clamp01(normalize) * Mathf.PI);
            pos.y += deltaFlip.y * Mathf.Sin(Mathf.Clamp01(normalize) * Mathf.PI);
            transform.position = pos;
            yield return null;
        }
        // The button is made transparent but stays active for 0.2 s while the map button
        // reappears, then the panel opens.
        GetComponent<UnityEngine.UI.Image>().color = new Color(0, 0, 0, 0);
        PiggyBankMapButton.instance.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.2f);
        gameObject.SetActive(false);
        PiggyBankPanel.instance.Show();
    }
}
