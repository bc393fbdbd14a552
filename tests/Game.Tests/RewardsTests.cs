/*
 * Checks leaderboards, quests and achievements against backend accounts that several devices
 * create in one shared data folder. Load waits for start-up, and Named is a format string whose
 * {0} is the display name to submit. The device passed to Play picks which account a run uses, and
 * StartTests.Run continues the session of the last Play. Accounts and trophy counts are edited
 * straight in the backend, so the boards and rewards can be checked against known numbers.
 */
using System.Linq;
using PlayFab;
using UnityEngine;
using Xunit;

/// <summary>Jobs 9 and 10: leaderboards; quests, achievements and the local notifications.</summary>
public class RewardsTests
{
    /// <summary>
    /// Named takes the name through string.Format; it is not a full script by itself.
    /// </summary>
    const string Load = "wait 8\n", Named = "set UIManager.NameTextField.text {0}\npress PlayfabManager.SendTextNameToPlayfab\nwait 0.5\n";

    [Fact]
    public void LeaderboardsRankThePlayersByTrophiesWithSelfAndFriendsMarked()
    {
        string data = StartTests.NewData();
        // Three devices start in order: c stays unnamed, b is named bob, and a is named alice and
        // adds bob as a friend.
        StartTests.Play(Load, data, "device-c");
        StartTests.Play(Load + string.Format(Named, "bob"), data, "device-b");
        StartTests.Play(Load + string.Format(Named, "alice") + "set UIManager.NewFriendTextField.text bob\npress PlayfabManager.CheckName\nwait 1", data, "device-a");
        // Store edit: the trophies their matches left
        foreach (var (a, trophies) in PlayFabBackend.Accounts.Zip(new[] { 30, 60, 20 })) a.Statistics["Trophies"] = trophies;
        // Continues alice's session, which was the last Play.
        string shown = StartTests.Run("press UIManager.OnLeaderboardEnter\npress UIManager.LeaderboardViewObject.OnTop100Pressed\nwait 0.2\n"
            + "press UIManager.LeaderboardViewObject.OnAroundMePressed\nwait 0.2\npress UIManager.LeaderboardViewObject.OnFriendsPressed\nwait 0.2");
        // The unnamed account is listed under its PlayFab id.
        string unnamed = PlayFabBackend.Accounts[0].PlayFabId;
        Assert.Contains("[ui] LEADERBOARD_ENTER", shown);
        // Rows run from most trophies to fewest: 60, 30, 20.
        Assert.Contains("Rows[0]: 1. bob  60 (friend)\n[text] UIManager.LeaderboardViewObject.Rows[1]: 2. " + unnamed + "  30\n"
            + "[text] UIManager.LeaderboardViewObject.Rows[2]: 3. alice  20 (you)", shown);
        var board = PlayfabManager.Instance.Leaderboard;
        Assert.Equal(new[] { "bob", unnamed, "alice" }, board.TopLeaderboard.Select(e => e.PlayerName));
        Assert.Equal(new[] { "bob", unnamed, "alice" }, board.AroundPlayerLeaderboard.Select(e => e.PlayerName));
        // The friends board holds only alice and her friend bob.
        Assert.Equal(new[] { "bob", "alice" }, board.FriendsLeaderboard.Select(e => e.PlayerName));
        Assert.True(board.FriendsLeaderboard[1].IsSelf && board.FriendsLeaderboard[0].IsFriend);
        // The title follows the last tab pressed.
        Assert.Equal("Friends", UIManager.Instance.LeaderboardViewObject.TitleText.text);
    }

    [Fact]
    public void QuestsAdvanceFinishAreClaimedOnceAndNewOnesComeWhenTheTimerRunsOut()
    {
        string data = MatchTests.Finished();
        // Store edit: two games of the first quest played
        StartTests.EditAccount(data, a => a["Quests"][0]["Counter"] = 2);

        StartTests.Play(MatchTests.ToMatch + "\nwait 10", data);
        MatchTests.Kill(AIController.Instance.ControlledUnit, Controller.Instance.ControlledUnit);
        Assert.True(StartTests.Until("[ui] RESULT_GAME_WON"));
        Assert.True(StartTests.Until("[ui] MAINMENU_ENTER", () => Scene.Run("press GameManager.QuitPressed")));
        // Opens the quest panel, presses claim on the unfinished quest and then on the finished
        // one, then moves the next quest time into the past so a new quest arrives.
        string shown = StartTests.Run("press UIManager.OnQuestPanelOpen false\n"
            // The unfinished friend quest refuses the claim
            + "press RewardsManager.QuestList[1].ClaimButtonPressed\npress RewardsManager.QuestList[0].ClaimButtonPressed\nwait 0.5\n"
            + "set PlayfabManager.CloudScript.NextQuestTriggerTime 2000-01-01\nwait 0.5");
        var quests = PlayfabManager.Instance.CloudScript.Quests;
        var account = PlayFabBackend.Accounts[0];
        Assert.Contains("QuestNotifElement.ProgressText: 3/3\n[ui] NOTIFICATION_QUEST_ENTER", shown);
        Assert.Contains("QuestListParent.QuestPanel(Clone).ProgressText: 1/2", shown);
        Assert.Contains("QuestPanel(Clone).ClaimButton is not interactable", shown);
        // 100 starting gems, the win reward, and 50 for the claimed quest.
        int gems = 100 + GameManager.Instance.OnWonCurrencyIncrease + 50;
        Assert.Equal(gems, account.VirtualCurrency["TC"]);
        Assert.Equal(gems, GameManager.Instance.SelfInfo.Currency);
        // (?s) lets .* cross line ends, so the pattern checks the order: a timer near 4 h, then
        // zero, the quest sound, and the new quest's title.
        Assert.Matches("(?s)NextQuestTimer.Label: 03:59:5\\d\n.*Label: 00:00:00\n.*\\[audio\\] quest-received\n.*TitleText: Win 1 game without a scratch", shown);
        Assert.Equal(new[] { QuestTypes.WinPerfectGames, QuestTypes.PlayGamesWithFriends, QuestTypes.WinGames }, quests.Select(q => q.Type));
        Assert.Equal(new[] { 0, 0, 1 }, quests.Select(q => q.Counter));
        Assert.Equal(3, RewardsManager.Instance.QuestList.Count);

        // The notifications: the quest one at the trigger time, then the repeatable ones 12 h and 48 h apart
        var scheduled = UTNotifications.Manager.Instance.Scheduled;
        var time = PlayfabManager.Instance.CloudScript.NextQuestTriggerTime.ToLocalTime();
        Assert.Equal(10, scheduled.Count);
        Assert.Equal((time, "New quest!", "A new quest is waiting for you."), (scheduled[1].time, scheduled[1].notification.title, scheduled[1].notification.text));
        // The tenth notification falls 24 + 7 × 48 = 360 hours after the quest trigger time.
        Assert.Equal(time.AddHours(24 + 7 * 48), scheduled[10].time);
        // Skip(1) leaves out the first key, the quest notification; each of the rest has the
        // repeatable title.
        Assert.All(scheduled.Keys.Skip(1), id => Assert.Equal("Tanks miss you", scheduled[id].notification.title));
    }

    [Fact]
    public void AchievementsCountUpFinishAndAreClaimedOnce()
    {
        string data = StartTests.NewData();
        StartTests.Play(Load + string.Format(Named, "bob"), data, "device-b");
        // The claim is pressed twice to show that the second press pays nothing.
        string claim = "press RewardsManager.AchievementList[2].ClaimButtonPressed\nwait 0.5\n";
        string shown = StartTests.Play(Load + string.Format(Named, "alice") + "set UIManager.NewFriendTextField.text bob\npress PlayfabManager.CheckName\nwait 1\n"
            + "press PlayfabManager.PurchaseUpgrade 0 HitPoints\nwait 1\npress PlayfabManager.Sharing.OpenShareIntent\nwait 0.5\n" + claim + claim, data, "device-a");
        var achievements = PlayfabManager.Instance.CloudScript.Achievements;
        // The friend, upgrade and share achievements each count one.
        Assert.Equal(new[] { 1, 1, 1 }, achievements.Select(a => a.Counter));
        // Only the third, the share achievement, is both completed and claimed.
        Assert.Equal(new[] { false, false, true }, achievements.Select(a => a.Completed && a.Claimed));
        Assert.Contains("QuestNotifElement.TitleText: Share the game 1 time\n[text] UIManager.QuestNotifElement.ProgressText: 1/1", shown);
        // 100 at the start, 100 for the upgrade, 100 for the share once
        Assert.Equal(100, PlayFabBackend.FindByName("alice").VirtualCurrency["TC"]);
        Assert.False(RewardsManager.Instance.AchievementList[2].ClaimButton.interactable);
    }
}
