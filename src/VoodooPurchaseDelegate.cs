/*
 * Passes purchase events to the game: it registers as the purchase delegate while the object
 * exists, logs initialization and purchase failures, and forwards each completed product id to
 * onPurchaseComplete.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

class VoodooPurchaseDelegate : MonoBehaviour, IPurchaseDelegate
{
    public static readonly string PRODUCT_ID_OF_NO_ADS = "removeadsandinfiniteballs";


    public Action<string> onPurchaseComplete { get; set; }

    /// <summary>
    /// Registering here and unregistering in OnDestroy means a destroyed object gets no more
    /// callbacks.
    /// </summary>
    void Awake ()
    {
        VoodooSauce.RegisterPurchaseDelegate (this);    
    }

    void OnDestroy ()
    {
        VoodooSauce.UnregisterPurchaseDelegate (this);
    }

    public void OnInitializeSuccess ()
    {

    }

    public void OnInitializeFailure (InitializationFailureReason reason)
    {
        Debug.Log("OnInitializeFailure" + reason);
    }

    public void OnPurchaseComplete(string productId)
    {
        onPurchaseComplete.Invoke(productId);
    }

    public void OnPurchaseFailure (string productId, PurchaseFailureReason reason)
    {
        Debug.Log("OnPurchaseFailure" + reason);
    }
}
