/*
 * Thin wrapper over the purchase SDK's static API: restore, purchase and price lookups are
 * forwarded unchanged. Awake registers this object as the SDK's purchase delegate, so its
 * initialization and purchase callbacks reach the four handlers below, which only write to the
 * log.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class GamePurchase : Singleton<GamePurchase>, IPurchaseDelegate
{
    public void RestorePurchases()
    {
        VoodooSauce.RestorePurchases();
    }

    private void Awake()
    {
        VoodooSauce.RegisterPurchaseDelegate(this);
    }

    public void Purchase(string productId)
    {
        VoodooSauce.Purchase(productId);
    }

    public string GetLocalizedProductPrice(string productId)
    {
        return VoodooSauce.GetLocalizedProductPrice(productId);
    }


    public void OnInitializeSuccess()
    {
        Debug.Log("OnInitializeSuccess: ");
    }

    public void OnInitializeFailure(InitializationFailureReason reason)
    {
        Debug.Log("OnInitializeFailure: " + reason);
    }

    public void OnPurchaseComplete(string productId)
    {
        Debug.Log("OnPurchaseComplete: " + productId);
    }

    public void OnPurchaseFailure(string productId, PurchaseFailureReason reason)
    {
        Debug.Log("OnPurchaseFailure: Id: " + productId + "  FailureReason: " + reason);
    }
}
