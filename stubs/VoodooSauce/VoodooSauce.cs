// Stand-in for the publisher's SDK (VoodooSauce: billing and ads). No store and no ad network are reached:
// every purchase ends unpaid in OnPurchaseFailure, a restore finds nothing, prices come from the
// Prices table the host fills, and ads only log that they were shown or hidden.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public interface IPurchaseDelegate
{
    void OnInitializeSuccess();
    void OnInitializeFailure(InitializationFailureReason reason);
    void OnPurchaseComplete(string productId);
    void OnPurchaseFailure(string productId, PurchaseFailureReason reason);
}

public static class VoodooSauce
{
    public static readonly Dictionary<string, string> Prices = new Dictionary<string, string>();
    public static bool CrossPromoShown { get; private set; }
    private static IPurchaseDelegate purchaseDelegate;

    public static void RegisterPurchaseDelegate(IPurchaseDelegate listener)
    {
        purchaseDelegate = listener;
        Debug.Log("[sdk] purchase delegate registered");
        listener.OnInitializeSuccess();
    }

    public static void Purchase(string productId)
    {
        Debug.Log("[sdk] purchase " + productId + ": unpaid");
        purchaseDelegate?.OnPurchaseFailure(productId, PurchaseFailureReason.PaymentDeclined);
    }

    public static void RestorePurchases() => Debug.Log("[sdk] restore purchases: nothing was bought");
    public static string GetLocalizedProductPrice(string productId) => Prices.TryGetValue(productId, out var price) ? price : null;
    public static void ShowInterstitial() => Debug.Log("[sdk] interstitial shown");

    public static void ShowCrossPromo()
    {
        CrossPromoShown = true;
        Debug.Log("[sdk] cross promo shown");
    }

    public static void HideCrossPromo()
    {
        CrossPromoShown = false;
        Debug.Log("[sdk] cross promo hidden");
    }
}
