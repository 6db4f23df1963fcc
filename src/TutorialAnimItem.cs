/*
 * Scripted step of a tutorial animation. TutorialAnimManager calls Reset on every item before each
 * replay, then Act on the items whose PhaseID matches the current phase. Inspector flags choose
 * what a step does: toggle the object, swap its sprite or text, show the X or V child marker, or
 * slide the tile and swap places with the tile it reaches. Cache records the authored state on
 * first use so Reset can restore it. Slides hold a shared counter up until they finish.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialAnimItem : MonoBehaviour
{
    public int PhaseID;
    public bool FingerMove;
    public bool FingerExit;
    public bool FingerSwipe;
    public bool MoveLeft;
    public bool MoveRight;
    public bool MoveUp;
    public bool MoveDown;
    public bool FallDown;
    public bool V;
    public bool X;
    public bool SetOn;
    public bool SetOff;
    public bool ChangeSprite;
    public bool ChangeString;
    public Sprite spr;
    public string str;

    bool activeR;
    Sprite spriteR;
    string strR;
    bool cache;
    private Transform xt;
    private Transform vt;

    private Vector3 positionStart;
    private string namee;


    /// <summary>
    /// Applies every set flag in a fixed order, so with both SetOn and SetOff the object ends
    /// inactive. fingerExit is only ever set to true here, never cleared.
    /// </summary>
    public void Act(Transform finger, BlockBlastTwo.CounterByReferance counter, ref bool fingerExit)
    {
        if (!cache)
        {
            Cache();
        }

        if (SetOn)
        {
            gameObject.SetActive(true);
        }

        if (SetOff)
        {
            gameObject.SetActive(false);
        }

        if (ChangeSprite)
        {
            GetComponent<Image>().sprite = spr;
        }

        if (ChangeString)
        {
            GetComponent<Text>().text = str;
        }

        // Reparenting the marker to this item's parent keeps it in place and visible when this
        // item later moves or is switched off. Reset moves it back under the item.
        if (X)
        {
            xt.gameObject.SetActive(true);
            xt.SetParent(transform.parent);
        }

        if (V)
        {
            vt.gameObject.SetActive(true);
            vt.SetParent(transform.parent);
        }

        if (MoveDown || MoveLeft || MoveRight || MoveUp || FallDown)
        {
            StartCoroutine(MoveObjectToTile(finger, counter));
        }

        if (FingerExit)
        {
            fingerExit = true;
        }
    }

    /// <summary>
    /// Position and name must be restored because MoveObjectToTile renames tiles by grid cell. A
    /// replay needs the original names to find the right neighbours.
    /// </summary>
    public void Reset()
    {
        if (!cache)
        {
            Cache();
        }

        if (vt != null)
        {
            vt.gameObject.SetActive(false);
            vt.SetParent(transform);
        }

        if (xt != null)
        {
            xt.gameObject.SetActive(false);
            xt.SetParent(transform);
        }

        gameObject.SetActive(activeR);

        if (ChangeSprite)
        {
            GetComponent<Image>().sprite = spriteR;
        }

        if (ChangeString)
        {
            GetComponent<Text>().text = strR;
        }

        transform.position = positionStart;
        transform.name = namee;
    }

    void Cache()
    {
        cache = true;

        activeR = gameObject.activeSelf;
        if (ChangeSprite)
        {
            spriteR = GetComponent<Image>().sprite;
        }

        if (ChangeString)
        {
            strR = GetComponent<Text>().text;
        }

        xt = transform.Find("X");
        vt = transform.Find("V");
        positionStart = transform.position;
        namee = transform.name;
    }

    /// <summary>
    /// Tile names must be 'x,y' with single-digit coordinates, read from characters 0 and 2. With
    /// MoveUp on '3,2' the target is '3,3'. The two tiles swap names and slide into each other's
    /// places at 0.2 s per OneDistance, so a two-cell gap takes 0.4 s.
    /// </summary>
    public IEnumerator MoveObjectToTile(Transform finger, BlockBlastTwo.CounterByReferance counter)
    {
        counter.counter++;
        float startTime = Time.time;
        float normalize = 0;

        int indexXS = int.Parse(gameObject.name.Substring(0, 1));
        int indexYS = int.Parse(gameObject.name.Substring(2, 1));

        int indexX = int.Parse(gameObject.name.Substring(0, 1));
        int indexY = int.Parse(gameObject.name.Substring(2, 1));
        if (MoveUp)
        {
            indexY++;
        }
        if (MoveDown)
        {
            indexY--;
        }
        if (MoveLeft)
        {
            indexX--;
        }
        if (MoveRight)
        {
            indexX++;
        }

        // Steps down from the target cell while the cell below is inactive, stopping at row 0 or
        // above the first active cell. E.g. from '2,4', with '2,3' and '2,2' inactive and '2,1'
        // active, the tile lands on '2,2'.
        if (FallDown)
        {
            while (indexY > 0)
            {
                bool found = transform.parent.Find(indexX + "," + (indexY - 1)).gameObject.activeSelf;
                if (found)
                {
                    break;
                }

                indexY--;
            }
        }

        Transform otherObj = transform.parent.Find(indexX + "," + indexY);
        otherObj.name = (indexXS) + "," + (indexYS);
        transform.name = (indexX) + "," + (indexY);
        Vector3 fromPos = transform.position;
        Vector3 toPos = otherObj.position;
        var multiply = Vector3.Distance(fromPos, toPos) / TutorialAnimManager.OneDistance;

        while (normalize < 1)
        {
            // A zero distance sets normalize to 1 at once instead of dividing by zero.
            normalize = multiply > 0 ? (Time.time - startTime) / (.2f * multiply) : 1;
            if (normalize > 1)
            {
                normalize = 1;
            }

            transform.position = Vector3.Lerp(fromPos, toPos, normalize);
            otherObj.transform.position = Vector3.Lerp(toPos, fromPos, normalize);

            if (FingerSwipe)
            {
                finger.position = transform.position;
            }

            yield return null;
        }

        counter.counter--;
    }
}
