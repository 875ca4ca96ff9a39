/*
 * Fulfills in-app purchases. The full version id sets a persisted flag, sends analytics only for a
 * new purchase and reports true to the callback. Any other id logs an error and reports false. The
 * static accessors read and set the same flag. GetFormattedName builds a display name for the full
 * version and returns an empty string for anything else.
 */
using System;
using UnityEngine;

public class Products : IVirtualProducts
{
    public const string fullVersion = "ee_full_version";

    private const bool fullVersionOfTheGame = false;
    
    public void Fulfill(PurchaseResult purchase, bool newPurchase, Action<bool> result)
    {
        Debug.Log("FULFILLING ACTIVE PRODUCT: " + purchase.productId + "; newPurchase: " + newPurchase);
        switch (purchase.productId)
        {
            case fullVersion:
                SetFullVersionAvailable();
                // Restored purchases skip analytics. The event records whether the IAP warning
                // setting was on.
                if (newPurchase)
                    GaWrapper.FullVersionPurchased(Saves.ShowIapWarning.Value.ToBool());
                
                result(true);
                break;
            default:
                Debug.LogError("unknown iap product: " + purchase.productId + "; newPurchase: " + newPurchase);
                result(false);
                break;
        }
    }

    public static readonly Ref<bool> FullVersionAvailable = PlayerPrefsSecured.SaveableBool("FullVersionAvailable", fullVersionOfTheGame, true); 
	
    public static void SetFullVersionAvailable()
    {
		FullVersionAvailable.Value = true;
    }

    public static bool GetFullVersionAvailable()
    {
        return FullVersionAvailable.Value;
    }

    public static string GetFormattedName(string product)
    {
        switch (product)
        {
            case fullVersion:
                return "Full Version of " + ScriptableObjectSingleton<ProjectSettings>.Instance.GameName;
            default:
                // Unknown product ids get an empty name, not null.
                return string.Empty;
        }
    }
}
