/*
 * Checks rewarded ads and the booster, sharing, social account linking and analytics, mostly from
 * a menu reached with Menu. Menu makes an account on a first start, then edits it in the store so
 * the next start opens past the tutorial as "rex". Gems reads the backend account of the current
 * caller, and Shown reads all debug output so far, so checks made after StartTests.Run still see
 * earlier lines. Booster is the script that presses the ad button and waits for the ad to end.
 */
using System;
using System.Diagnostics;
using System.Linq;
using PlayFab;
using UnityEngine;
using Xunit;
using Debug = UnityEngine.Debug;

/// <summary>Jobs 11, 13, 14 and 16: rewarded ads and the booster, sharing, account linking, analytics.</summary>
public class ServicesTests
{
    static BoosterButtonPanel Button => UIManager.Instance.BoosterButton;
    /// <summary>
    /// Reads the account of whoever made the latest backend call, not a fixed list position.
    /// </summary>
    static int Gems => PlayFabBackend.Caller.VirtualCurrency["TC"];
    static string Shown => Debug.Output.ToString();
    const string Booster = "press UIManager.BoosterPanel.OnWatchAdButtonPressed\nwait 3.5\n";

    /// <summary>Set-up: a first start, then (store edit) the account "rex" past its tutorial, 100 gems.</summary>
    static string Menu()
    {
        string data = StartTests.NewData();
        StartTests.Play("wait 3", data);
        StartTests.EditAccount(data, a =>
        {
            a["DisplayName"] = "rex";
            // The state is stored as the enum's integer written as a string.
            a["Data"]["CurrentFTUEState"]["Value"] = ((int)FTUEState.Finished).ToString();
        });
        return data;
    }

    [Fact]
    public void BoosterAdAddsItsGemsToAWinAndThePostGameOfferPays()
    {
        string shown = StartTests.Play("wait 3\npress UIManager.BoosterButton.OnBoosterButtonPressed\n" + Booster + "press TankManager.OnSmartButtonPressed", Menu());
        // The stored value is read as Unix milliseconds and must lie 29 to 30 minutes ahead of
        // now.
        var end = DateTimeOffset.FromUnixTimeMilliseconds(long.Parse(PlayFabBackend.Caller.Data["LastBuffActivation"].Value));
        Assert.InRange((end - DateTimeOffset.UtcNow).TotalMinutes, 29, 30);
        Assert.False(Button.BoosterButton.interactable);
        Assert.Matches(@"BuffTimer\.Label: 29:5\d", shown);
        Assert.True(StartTests.Until("INGAME_ENTER"));
        var bot = AIController.Instance.ControlledUnit.MovementMod;
        Assert.True(StartTests.Until("RESULT_GAME_WON", () => Scene.Run($"tap GameManager.EnemyGround {bot.ExpectedFuturePosition.x} {bot.ExpectedFuturePosition.z}")));
        // The win's 20 gems plus the booster's 10.
        Assert.Contains("GemsText: +20 +(<color=lime>10</color>)", Shown);
        // 100 starting gems plus the 30 earned in the match.
        Assert.Equal(130, Gems);

        // Back in the menu the session's 30 gems (the minimum) are offered for an ad
        StartTests.Run("press GameManager.QuitPressed\nwait 1\npress UIManager.PostGameOfferPanel.OnWatchAdButtonPressed\nwait 3.5");
        // The session earned 30, which is the offer's minimum, and the ad adds those 30 again: 130
        // + 30 = 160.
        Assert.Contains("GemsAmountText: +30", Shown);
        Assert.Equal(160, Gems);
    }

    [Fact]
    public void OnlyAFinishedAdPaysByItsPlaceAndTheBoostEnds()
    {
        // Two ads finish, then a buy panel ad is skipped and the booster ad fails.
        StartTests.Play("wait 3\npress UnityAdsHandler.ShowBuyPanelAd\nwait 3.5\npress UnityAdsHandler.ShowInsufficientGemsAd\nwait 3.5\n" +
            "set Advertisement.Result Skipped\npress UnityAdsHandler.ShowBuyPanelAd\nwait 3.5\nset Advertisement.Result Failed\n" + Booster, Menu());
        // Together the two finished ads add 10 to the starting 100.
        Assert.Equal(110, Gems);
        // One failure line each for the skipped and the failed ad.
        Assert.Equal(2, Shown.Split('\n').Count(l => l.StartsWith("[analytics] Ads {AdFailed=True")));
        Assert.False(PlayfabManager.Instance.PlayerData.IsBuffActive);

        // A boost of 0.01 minutes counts down on the clock, then the button is available again
        StartTests.Run("set Advertisement.Result Finished\nset PlayfabManager.PlayerData.NumberOfMinutesOfBuff 0.01\n" + Booster);
        Assert.Equal("00:00", Button.BuffTimer.Label.text);
        // Steps the scene one second at a time until the button is interactable, giving up after
        // 10 s of real time.
        for (var clock = Stopwatch.StartNew(); !Button.BoosterButton.interactable && clock.ElapsedMilliseconds < 10000;) Scene.Wait(1);
        Assert.Equal("Available", Button.BuffTimer.Label.text);

        // The offer needs the minimum of gems and pays at most the maximum
        UnityAdsHandler.Instance.SetupPostGameAdData(29);
        Assert.DoesNotContain("OFFER_PANEL_ENTER", Shown);
        UnityAdsHandler.Instance.SetupPostGameAdData(500);
        Assert.Equal("+200", UIManager.Instance.PostGameOfferPanel.GemsAmountText.text);
    }

    [Fact]
    public void ShareWaitsForTheNameThenSendsTheTitleMessage()
    {
        // The first share runs before start-up has finished and is refused; the second runs after
        // a 3 s wait.
        string shown = StartTests.Play("press PlayfabManager.Sharing.OpenShareIntent\nwait 3\npress PlayfabManager.Sharing.OpenShareIntent", Menu());
        Assert.Contains("Sharing init not finished", shown);
        // The expected text is the title message with its name placeholder replaced by the name
        // and a line end.
        string text = PlayFabBackend.Config.TitleData["ShareMessage"].Replace("<PlayerName>", "rex" + Environment.NewLine);
        Assert.Contains("putExtra(android.content.Intent.EXTRA_TEXT, " + text + ")", shown);
        var share = PlayFabBackend.Caller.Achievements.Single(a => a.Enum == (int)AchievementTypes.ShareGame);
        Assert.True(share.Completed && share.Counter == 1);
    }

    [Fact]
    public void SocialStartThenAnotherAccountFindsItsIdAndTakesItOnlyByForce()
    {
        string data = StartTests.NewData();
        // Signed in at the first start, the new account takes the social id as its Android device
        // id.
        StartTests.Play("set Social.SignedInUser g-alice\nwait 3", data);
        Assert.Equal("g-alice", PlayFabBackend.Accounts.Single().AndroidDeviceId);
        Assert.Equal("Logged in as g-alice", UIManager.Instance.SocialLoginButtonObject.GameCenterButtonText.text);

        // Not signed in: a device account, whose link fails until the player signs in, then finds alice's
        const string Link = "press UIManager.SocialLoginButtonObject.OnPressed\nwait 1\n";
        // The second start is not signed in, so a device account is made; its first link fails,
        // and after signing in the link finds alice's account.
        string shown = StartTests.Play("wait 3\n" + Link + "set Social.SignedInUser g-alice\n" + Link, data);
        Assert.Contains("Social Authentication failed", shown);
        Assert.Contains("[ui] GAME_CENTER_FOUND_ACCOUNT_ENTER", shown);
        var device = PlayFabBackend.Accounts.Single(a => a.CustomId == "device-1");
        Assert.Null(device.AndroidDeviceId);

        StartTests.Run("press UIManager.SocialFoundAccountPanel.OnKeepThisAccountPressed\npress UIManager.SocialOverWriteAccountPanel.OnOverwritePressed\nwait 1");
        // After the overwrite the social id has moved from alice's account to the device account.
        Assert.Equal(new[] { null, "g-alice" }, PlayFabBackend.Accounts.Select(a => a.AndroidDeviceId));
        // The player stays on the device account.
        Assert.Equal(device.PlayFabId, GameManager.Instance.SelfInfo.PlayFabID);
    }

    [Fact]
    public void AnalyticsGoToBothWithPlatformButGameplayInChunksToUnityOnly()
    {
        string shown = StartTests.Play("wait 3");
        Assert.Contains("[facebook] event UI {LoadSuccessful: ", shown);
        Assert.Matches(@"\[analytics\] UI \{LoadSuccessful=[\d.]+, platform=GooglePlay, gameVersion=1\.0\}", shown);

        // Sends 19 keys, k0 to k18, in one gameplay event.
        PlayfabManager.Instance.RaiseAnalyticsEvent(AnalyticsEvent.Gameplay, Enumerable.Range(0, 19).ToDictionary(i => "k" + i, i => (object)i));
        var chunks = Shown.Split('\n').Where(l => l.StartsWith("[analytics] GameplayEvent")).ToList();
        Assert.Equal(3, chunks.Count);
        // 19 keys plus platform and version make 21 entries sent in chunks of 10: k0–k9, then
        // k10–k18 with platform, then the version alone.
        Assert.Matches(@"^\[analytics\] GameplayEvent2 \{k10=10, (k\d+=\d+, ){8}platform=GooglePlay\}", chunks[1]);
        Assert.Equal("[analytics] GameplayEvent3 {gameVersion=1.0}", chunks[2].Trim());
        // Gameplay events are not sent to Facebook.
        Assert.DoesNotContain("[facebook] event Gameplay", Shown);
    }
}
