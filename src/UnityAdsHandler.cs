/*
 * Shows Unity Ads rewarded videos and grants a reward chosen by the entry point that asked for the
 * ad. Each public Show method passes into ShowRewardedAd. ShowRewardedAd stores the reward state,
 * raises Photon's background timeout and shows the "rewardedVideo" placement with HandleShowResult
 * as its callback. The callback reads the stored state to pick the reward and the analytics key,
 * then resets the state and the timeout. SetupPostGameAdData sets the gem amount that a finished
 * post-game ad pays out.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// None is the idle value that HandleShowResult restores after every ad result.
/// </summary>
public enum AdRewardState
{
    None,
    InsufficientGems,
    BuyPanel,
    Buff,
    PostGame
}

public class UnityAdsHandler : Singleton<UnityAdsHandler>
{
    [Header("Setup")]
    public int GemsAwardedOnAds;
    /// <summary>
    /// Set by SetupPostGameAdData, then paid out and zeroed when a post-game ad finishes.
    /// </summary>
    public int GemsAwardedOnPostGame;
    public int MinimumNumberOfGemsEarnedInSession;
    public int MaximumNumberOfGemsEarnedInSession;

	[Header("State")]
	public AdRewardState CurrentRewardState;
    /// <summary>
    /// Read only as the analytics value for a finished InsufficientGems ad, and reset to None after
    /// every result.
    /// </summary>
    public InsufficientGemsType InsufficientGemsReason;

    public void ShowInsufficientGemsAd()
    {
        ShowRewardedAd(AdRewardState.InsufficientGems);
    }

    public void ShowBuyPanelAd()
    {
        ShowRewardedAd(AdRewardState.BuyPanel);
    }

    public void ShowBuffAd()
    {
        ShowRewardedAd(AdRewardState.Buff);
    }

    public void ShowPostGameAd()
    {
        ShowRewardedAd(AdRewardState.PostGame);
    }

    /// <summary>
    /// With a minimum of 10 and a maximum of 50, earning 80 offers 50 and earning 30 offers 30.
    /// Earning 5 leaves the amount unchanged and shows no panel. Returning early when no ad is
    /// ready keeps the offer panel hidden when nothing could play.
    /// </summary>
    public void SetupPostGameAdData(int amountOfCurrencyEarned)
    {
        if (!IsAdReady())
            return;
        if (amountOfCurrencyEarned >= MinimumNumberOfGemsEarnedInSession)
        {
            GemsAwardedOnPostGame = Mathf.Min(amountOfCurrencyEarned, MaximumNumberOfGemsEarnedInSession);
            Singleton<UIManager>.Instance.PostGameOfferPanel.UpdateGemsAmount(GemsAwardedOnPostGame);
            Singleton<UIManager>.Instance.OnUIEvent.Invoke(UIEventName.OFFER_PANEL_ENTER);
        }
        else
            return;
    }

    private void ShowRewardedAd(AdRewardState rewardState)
    {
        if (!IsAdReady())
        {
            Debug.Log("No ad loaded!");
            return;
        }
        // The stored state is the callback's only way to know which entry point it serves, so a
        // second request made before the callback replaces it.
        CurrentRewardState = rewardState;
		PhotonNetwork.BackgroundTimeout = 60f; //Set timeouts so the players won't be disconnected when returning from ad-watching.
        var options = new ShowOptions { resultCallback = HandleShowResult };
        Advertisement.Show("rewardedVideo", options);
    }

    public bool IsAdReady()
    {
        return Advertisement.IsReady("rewardedVideo");
    }

    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
{
                var analyticsDictionary = new Dictionary<string, object>();

                Debug.Log("The ad was successfully shown.");
                // The None and InsufficientGems branches grant nothing here and only record
                // analytics.
                switch (CurrentRewardState)
                {
                    case AdRewardState.None:
                    {
                        analyticsDictionary.Add("NoRewardState", true);
                        break;
                    }
                    case AdRewardState.InsufficientGems:
                    {
                        analyticsDictionary.Add(AdEvent.InsufficientGems.ToString(), InsufficientGemsReason.ToString());
                        break;
                    }
                    case AdRewardState.BuyPanel:
                    {
                        analyticsDictionary.Add(AdEvent.BuyPanel.ToString(), true);
                        Singleton<PlayfabManager>.Instance.Purchases.AddAdsCurrency(GemsAwardedOnAds);
                        break;
                    }
                    case AdRewardState.Buff:
					{
						analyticsDictionary.Add(AdEvent.OfferPanel.ToString(), true);
						Singleton<PlayfabManager>.Instance.PlayerData.ActivateBuff();
						break;
                    }
                    case AdRewardState.PostGame:
                    {
                        analyticsDictionary.Add(AdEvent.PostGamePanel.ToString(), true);
                        Singleton<PlayfabManager>.Instance.Purchases.AddAdsCurrency(GemsAwardedOnPostGame);
                        // Zeroing after payment means a further post-game reward needs
                        // SetupPostGameAdData to set a fresh amount.
                        GemsAwardedOnPostGame = 0;
                        break;
                    }
					default:
						break;
				}

                Singleton<PlayfabManager>.Instance.RaiseAnalyticsEvent(AnalyticsEvent.Ads, analyticsDictionary);

                var analyticsMonetizationDictionary = new Dictionary<string, object>
                {
                    {
                        MonetizationEvent.AdWatched.ToString(), true
                    }
                };

                Singleton<PlayfabManager>.Instance.RaiseAnalyticsEvent(AnalyticsEvent.Monetization, analyticsMonetizationDictionary);

                break;
            }
            // A skipped ad grants no reward and logs the same "AdFailed" key as a failed one.
            case ShowResult.Skipped:
			{
				var analyticsDictionary = new Dictionary<string, object>
				{
					{
						"AdFailed", true
					}
				};
				Singleton<PlayfabManager>.Instance.RaiseAnalyticsEvent(AnalyticsEvent.Ads, analyticsDictionary);
				break;
			}
            case ShowResult.Failed:
            {
                var analyticsDictionary = new Dictionary<string, object>
                {
                    {
                        "AdFailed", true
                    }
                };
                Singleton<PlayfabManager>.Instance.RaiseAnalyticsEvent(AnalyticsEvent.Ads, analyticsDictionary);
                break;
            }
        }
        // This reset runs for every result, whether the ad finished, was skipped or failed.
        InsufficientGemsReason = InsufficientGemsType.None;
		CurrentRewardState = AdRewardState.None;
        PhotonNetwork.BackgroundTimeout = 5f; //Reset background timeouts back to normal;
    }
}
