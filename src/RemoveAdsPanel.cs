using UnityEngine;

/// <summary>
/// Offers the remove-ads purchase.
/// </summary>
public class RemoveAdsPanel : BasePopup<RemoveAdsPanel>
{
    public static void Open(OnPopupClose close)
    {
        if (_popup != null)
        {
            _popup.OpenPopup(close, null);
        }
    }

    public void OnBuyPressed()
    {
        SoundManager.PlayButtonPressed(0);

        Singleton<IAPManager>.Instance.BuyRemoveAds();

        // Once bought there is nothing left to offer; closing runs the callback.
        if (Singleton<GameController>.Instance.IsRemoveAdPurchased)
        {
            ClosePopup();
        }
    }
}
