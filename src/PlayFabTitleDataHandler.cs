using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The stores a build can target.
/// </summary>
public enum StoreType
{
    GooglePlay,
    AppStore
}

/// <summary>
/// The title's settings from PlayFab title data, and the store this build targets.
/// </summary>
[Serializable]
public class PlayFabTitleDataHandler
{
    public StoreType StoreToTarget;

    public string ForumLink;
    public string MarketLink;
    /// <summary>
    /// Gems added to each match reward while the booster is active.
    /// </summary>
    public int GemsEarnedOnBuff;
    public TrophyGainInfo TrophyGainInformation = new TrophyGainInfo();

    public void InitBuildTarget()
    {
#if UNITY_IOS
        StoreToTarget = StoreType.AppStore;
#else
        StoreToTarget = StoreType.GooglePlay;
#endif
    }

    public void ProcessTitleData(Dictionary<string, string> titleData)
    {
        ForumLink = titleData["ForumLink"];
        MarketLink = titleData["MarketLink"];
        GemsEarnedOnBuff = int.Parse(titleData["GemsEarnedOnBuff"]);
        TrophyGainInformation.TrophiesOnWin = int.Parse(titleData["TrophiesOnWin"]);
        TrophyGainInformation.TrophiesOnLoss = int.Parse(titleData["TrophiesOnLoss"]);
        Singleton<PlayfabManager>.Instance.Sharing.InitShareMessage(titleData["ShareMessage"]);

        // The title names the newest version; an older build is asked to update
        if (new Version(titleData["CurrentVersion"]) > new Version(Application.version))
        {
            Singleton<UIManager>.Instance.OnOldVersionDetected();
        }
    }
}
