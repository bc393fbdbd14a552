using System.Linq;
using PlayFab;
using UnityEngine;
using Xunit;

/// <summary>Job 15: the connection, an old version, the links, the settings, the debug keys and quitting.</summary>
public class SettingsTests
{
    [Fact]
    public void OldVersionLinksThenNoInternetRetrySettingsDebugKeysAndQuit()
    {
        string data = StartTests.NewData();
        string shown;
        try { shown = StartTests.Play("set Application.version 0.9\nwait 3\npress UIManager.OnOldVersionUpdate\npress PlayfabManager.OpenForumsPage", data); }
        finally { Application.version = "1.0"; }
        Assert.Contains("[ui] OLD_VERSION_ENTER", shown);
        Assert.Contains("[url] " + PlayFabBackend.Config.TitleData["MarketLink"], shown);
        Assert.Contains("[url] " + PlayFabBackend.Config.TitleData["ForumLink"], shown);

        // Set-up: the account is past its tutorial, so the next start opens the main menu
        StartTests.EditAccount(data, a => a["Data"]["CurrentFTUEState"]["Value"] = ((int)FTUEState.Finished).ToString());

        // The connection drops in the menu; a retry while still offline fails, the next one connects
        shown = StartTests.Play("wait 3\nset PhotonNetwork.NetworkAvailable false\nwait 0.5\npress UIManager.OnNoInternetQuit\n"
            + "set PhotonNetwork.NetworkAvailable true\npress UIManager.OnNoInternetQuit\nwait 1\n"
            + "press UIManager.OnSettingsOpened\nkey S\nwait 0.1\nset UIManager.IsDebug true\nkey S\nwait 0.1\nquit", data);
        Assert.Contains("[ui] MAINMENU_ENTER", shown);
        Assert.DoesNotContain("OLD_VERSION_ENTER", shown);
        Assert.Equal(new[] { "FORCED_EXIT", "ENTER", "RETRY", "FORCED_EXIT", "ENTER", "RETRY", "EXIT" },
            shown.Split("NetworkAvailable false")[1].Split('\n').Where(l => l.StartsWith("[ui] NO_INTERNET_")).Select(l => l.Substring(17).Trim()));
        Assert.True(GameManager.Instance.IsPhotonConnected);
        Assert.Equal(ConnectionState.Connected, PhotonNetwork.connectionState);
        // The settings button, then the S key: ignored until IsDebug is set
        Assert.Equal(2, shown.Split('\n').Count(l => l.Trim() == "[ui] SETTINGS_ENTER"));
        Assert.Contains("TotalGameTime", shown.Split("> quit")[1]);
    }

    [Fact]
    public void LosingPhotonAtLoginOrInAMatchShowsTheDisconnectNotice()
    {
        string shown = StartTests.Play("set PhotonNetwork.NetworkAvailable false\nwait 3");
        Assert.Contains("[ui] NOTIFICATION_GAME_DISCONNECTED_ENTER", shown);
        Assert.DoesNotContain("SPLASH_EXIT", shown);

        // In the tutorial match: the notice, whose button quits
        shown = StartTests.Play("wait 20\nset PhotonNetwork.NetworkAvailable false\nwait 0.5\npress UIManager.OnIngameInternetDCCancelPressed");
        string after = shown.Split("NetworkAvailable false")[1];
        Assert.Contains("[ui] NOTIFICATION_GAME_DISCONNECTED_ENTER", after);
        Assert.DoesNotContain("[ui] NO_INTERNET_ENTER", after);
        Assert.True(Application.QuitRequested);
        Assert.Contains("[analytics] GamePerformance", after);
    }
}
