using System.Linq;
using PlayFab;
using UnityEngine;
using Xunit;

/// <summary>Jobs 9 and 10: leaderboards; quests, achievements and the local notifications.</summary>
public class RewardsTests
{
    const string Load = "wait 8\n", Named = "set UIManager.NameTextField.text {0}\npress PlayfabManager.SendTextNameToPlayfab\nwait 0.5\n";
    // What a match's end calls: a quest counter, the new trophy count
    const string Match = "press PlayfabManager.CloudScript.TriggerQuestCounter {0}\nwait 0.3\n", Trophies = "press PlayfabManager.PlayerStats.UpdateSpecificUserStat Trophies {0}\nwait 0.3\n";

    [Fact]
    public void LeaderboardsRankThePlayersByTrophiesWithSelfAndFriendsMarked()
    {
        string data = StartTests.NewData();
        StartTests.Play(Load + string.Format(Match, "PlayGames") + string.Format(Trophies, 30), data, "device-c");
        StartTests.Play(Load + string.Format(Named, "bob") + string.Format(Trophies, 60), data, "device-b");
        string shown = StartTests.Play(Load + string.Format(Named, "alice") + string.Format(Trophies, 20)
            + "set UIManager.NewFriendTextField.text bob\npress PlayfabManager.CheckName\nwait 1\npress UIManager.OnLeaderboardEnter\n"
            + "press PlayfabManager.Leaderboard.GetTopLeaderboard\nwait 0.2\npress PlayfabManager.Leaderboard.GetSelfLeaderboard\nwait 0.2\n"
            + "press PlayfabManager.Leaderboard.GetFriendsLeaderboard\nwait 0.2", data, "device-a");
        string unnamed = PlayFabBackend.Accounts[0].PlayFabId;
        Assert.Contains("[ui] LEADERBOARD_ENTER", shown);
        Assert.Contains("Rows[0]: 1. bob  60 (friend)\n[text] UIManager.LeaderboardViewObject.Rows[1]: 2. " + unnamed + "  30\n"
            + "[text] UIManager.LeaderboardViewObject.Rows[2]: 3. alice  20 (you)", shown);
        var board = PlayfabManager.Instance.Leaderboard;
        Assert.Equal(new[] { "bob", unnamed, "alice" }, board.AroundPlayerLeaderboard.Select(e => e.PlayerName));
        Assert.Equal(new[] { "bob", "alice" }, board.FriendsLeaderboard.Select(e => e.PlayerName));
        Assert.True(board.FriendsLeaderboard[1].IsSelf && board.FriendsLeaderboard[0].IsFriend);
        Assert.Equal("Friends", UIManager.Instance.LeaderboardViewObject.TitleText.text);
    }

    [Fact]
    public void QuestsAdvanceFinishAreClaimedOnceAndNewOnesComeWhenTheTimerRunsOut()
    {
        string shown = StartTests.Play(Load + "press UIManager.OnQuestPanelOpen false\n" + string.Format(Match, "PlayGames") + string.Format(Match, "WinGames")
            + string.Format(Match, "PlayGames") + string.Format(Match, "PlayGames")
            // The unfinished friend quest refuses the claim
            + "press RewardsManager.QuestList[1].ClaimButtonPressed\npress RewardsManager.QuestList[0].ClaimButtonPressed\nwait 0.5\n"
            + "set PlayfabManager.CloudScript.NextQuestTriggerTime 2000-01-01\nwait 0.5");
        var quests = PlayfabManager.Instance.CloudScript.Quests;
        var account = PlayFabBackend.Accounts[0];
        Assert.Contains("QuestNotifElement.ProgressText: 2/3\n", shown);
        Assert.Contains("QuestNotifElement.ProgressText: 3/3\n[ui] NOTIFICATION_QUEST_ENTER", shown);
        Assert.Contains("QuestListParent.QuestPanel(Clone).ProgressText: 1/2", shown);
        Assert.Equal(150, account.VirtualCurrency["TC"]);
        Assert.Equal(150, GameManager.Instance.SelfInfo.Currency);
        Assert.Matches("(?s)NextQuestTimer.Label: 03:59:5\\d\n.*Label: 00:00:00\n.*\\[audio\\] quest-received\n.*TitleText: Win 1 game without a scratch", shown);
        Assert.Equal(new[] { QuestTypes.WinPerfectGames, QuestTypes.PlayGamesWithFriends, QuestTypes.WinGames }, quests.Select(q => q.Type));
        Assert.Equal(new[] { 0, 0, 1 }, quests.Select(q => q.Counter));
        Assert.Equal(3, RewardsManager.Instance.QuestList.Count);

        // The notifications: the quest one at the trigger time, then the repeatable ones 12 h and 48 h apart
        var scheduled = UTNotifications.Manager.Instance.Scheduled;
        var time = PlayfabManager.Instance.CloudScript.NextQuestTriggerTime.ToLocalTime();
        Assert.Equal(10, scheduled.Count);
        Assert.Equal((time, "New quest!", "A new quest is waiting for you."), (scheduled[1].time, scheduled[1].notification.title, scheduled[1].notification.text));
        Assert.Equal(time.AddHours(24 + 7 * 48), scheduled[10].time);
        Assert.All(scheduled.Keys.Skip(1), id => Assert.Equal("Tanks miss you", scheduled[id].notification.title));
    }

    [Fact]
    public void AchievementsCountUpFinishAndAreClaimedOnce()
    {
        string data = StartTests.NewData();
        StartTests.Play(Load + string.Format(Named, "bob"), data, "device-b");
        string claim = "press RewardsManager.AchievementList[2].ClaimButtonPressed\nwait 0.5\n";
        string shown = StartTests.Play(Load + string.Format(Named, "alice") + "set UIManager.NewFriendTextField.text bob\npress PlayfabManager.CheckName\nwait 1\n"
            + "press PlayfabManager.PurchaseUpgrade 0 HitPoints\nwait 1\npress PlayfabManager.Sharing.OpenShareIntent\nwait 0.5\n" + claim + claim, data, "device-a");
        var achievements = PlayfabManager.Instance.CloudScript.Achievements;
        Assert.Equal(new[] { 1, 1, 1 }, achievements.Select(a => a.Counter));
        Assert.Equal(new[] { false, false, true }, achievements.Select(a => a.Completed && a.Claimed));
        Assert.Contains("QuestNotifElement.TitleText: Share the game 1 time\n[text] UIManager.QuestNotifElement.ProgressText: 1/1", shown);
        // 100 at the start, 100 for the upgrade, 100 for the share once
        Assert.Equal(100, PlayFabBackend.FindByName("alice").VirtualCurrency["TC"]);
        Assert.False(RewardsManager.Instance.AchievementList[2].ClaimButton.interactable);
    }
}
