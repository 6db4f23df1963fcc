/*
 * Forwards a purchase request, by product id with a completion callback, to
 * IAPMobile.instance.Buy.
 */
using UnityEngine;

public class IAPController : MonoBehaviour
{
    public static IAPController instance;

    void Awake()
    {
        instance = this;
    }


    public void BuyIAP(string id, System.Action action)
    {
        IAPMobile.instance.Buy(id, action);
    }
}
