/*
 * Starts store purchases and restores of the remove-ads product; on success by either path, it
 * sets the flag in GameController and saves it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// In-app purchases through the store: the remove-ads product and restoring it.
/// </summary>
public class IAPManager : Singleton<IAPManager>
{
    public const string REMOVE_ADS_PRODUCT_ID = "remove_ads";

    #region Public
    public void RestorePurchases()
    {
        Billing.Store.Restore(OnRestored);
    }

    public void BuyRemoveAds()
    {
        Billing.Store.Purchase(REMOVE_ADS_PRODUCT_ID, OnRemoveAdsPurchased);
    }
    #endregion

    #region Store callbacks
    void OnRestored(List<string> ownedProductIds)
    {
        if (ownedProductIds.Contains(REMOVE_ADS_PRODUCT_ID))
        {
            SetRemoveAdsPurchased();
        }
    }

    /// <summary>
    /// An unfinished purchase only logs, and the flag stays as it was.
    /// </summary>
    void OnRemoveAdsPurchased(bool paid)
    {
        if (paid)
        {
            SetRemoveAdsPurchased();
        }
        else
        {
            Debug.Log("Purchase of " + REMOVE_ADS_PRODUCT_ID + " not completed");
        }
    }

    private void SetRemoveAdsPurchased()
    {
        // The setter only changes memory, so SetUserData follows to write the flag to PlayerPrefs.
        Singleton<GameController>.Instance.IsRemoveAdPurchased = true;
        Singleton<GameController>.Instance.SetUserData();
    }
    #endregion
}
