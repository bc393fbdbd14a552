using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The post-game offer: watch an ad for the gems of the session.
/// </summary>
public class OfferPanel : MonoBehaviour
{
    public Text GemsAmountText;

    public void UpdateGemsAmount(int gems)
    {
        GemsAmountText.text = "+" + gems;
    }

    public void OnWatchAdButtonPressed()
    {
        Singleton<UIManager>.Instance.OnUIEvent(UIEventName.OFFER_PANEL_EXIT);
        Singleton<UnityAdsHandler>.Instance.ShowPostGameAd();
    }

    public void OnClosedButtonPressed()
    {
        Singleton<UIManager>.Instance.OnUIEvent(UIEventName.OFFER_PANEL_EXIT);
    }
}
