/*
 * Queues purchase requests and runs each one's reward once the store confirms that product. Buy
 * wraps the caller's reward in a closure, stores it with the product id, and asks UnityIapImp to
 * start the purchase. OnItemPurchased later finds a pending entry with the confirmed id, tags the
 * player as a buyer, then runs and removes it.
 */
using UnityEngine.Events;
using System.Collections.Generic;
using UnityEngine;
using System;

public class IAPMobile : MonoBehaviour
{
    public static IAPMobile instance;
    public event Action<string> IAP_BOUGHT_ID_EVENT;
    /// <summary>
    /// Pending requests in the order Buy was called; an entry stays until a confirmation for its id
    /// arrives.
    /// </summary>
    List<IAPConvert> IAPConvertList = new List<IAPConvert>();
    public event Action OnPurchaseInvoked;

    class IAPConvert
    {
        public string Id;
        public Action MyAction;
        public IAPConvert(string id, Action action)
        {
            Id = id;
            MyAction = action;
        }
    }


    private void Awake()
    {

        instance = this;

        // The "strted" flag reads 0 only before it is first set, so "cur" is seeded with 20 once
        // and never reset by later launches.
        if (PlayerPrefs.GetInt("strted") == 0)
        {

            PlayerPrefs.SetInt("strted", 1);
            PlayerPrefs.SetInt("cur", 20);

        }
    }

    public void OnRestoreTransactionsFinished(bool success)
    {
        Debug.Log("success " + success);

    }



    public void Buy(string id, Action action)
    {

        // On confirmation this fires IAP_BOUGHT_ID_EVENT, then the caller's reward, then
        // OnPurchaseInvoked, in that order.
        Action mmInvoked = () =>
        {
            if (this.IAP_BOUGHT_ID_EVENT != null)
            {
                this.IAP_BOUGHT_ID_EVENT(id);
            }
            action();

            if (OnPurchaseInvoked != null)
            {
                OnPurchaseInvoked();
            }

        };

        IAPConvertList.Add(new IAPConvert(id, mmInvoked));

        UnityIapImp.instance.BuyProductID(id);


    }

    public void restore()
    {


    }

    public void OnItemPurchased(string id)
    {
        bool found = false;

        // Scanning from the end serves the most recently queued request for the id first, and
        // found keeps older matches from being rewarded by the same confirmation.
        for (int i = IAPConvertList.Count - 1; i >= 0; i--)
        {

            if (IAPConvertList[i].Id.Equals(id) && !found)
            {
                FirebaseImp.instance.SetUserProperty("buyer", "1");
                IAPConvertList[i].MyAction();
                IAPConvertList.Remove(IAPConvertList[i]);
                found = true;
            }


        }
    }
}
