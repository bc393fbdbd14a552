/*
 * Closing the booster panel and watching its ad both raise BOOSTER_PANEL_EXIT; the watch button
 * then also asks the ads handler to show the buff ad.
 */
using UnityEngine;

public class BoosterPanel : MonoBehaviour
{
	public BoosterPanel()
	{
	}

	public void OnClosedButtonPressed()
	{
		Singleton<UIManager>.Instance.OnUIEvent(UIEventName.BOOSTER_PANEL_EXIT);
	}

	public void OnWatchAdButtonPressed()
	{
		Singleton<UIManager>.Instance.OnUIEvent(UIEventName.BOOSTER_PANEL_EXIT);
		Singleton<UnityAdsHandler>.Instance.ShowBuffAd();
	}
}
