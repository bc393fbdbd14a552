/*
 * Each test builds a data folder with Setup and drives the game through StartTests.Play, which
 * starts a session on a folder and optional device, and StartTests.Run, which continues it. Each
 * test then checks the printed output, the live game objects and the PlayFabBackend accounts.
 * Scripts are newline-separated press, set, tap, open and wait commands, built partly from the
 * constants below.
 */
using System.IO;
using System.Linq;
using System.Text.Json;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using Xunit;

/// <summary>Jobs 7 and 8: friends by name, presence, the post-game add; inviting and receiving invites.</summary>
public class FriendsTests
{
    /// <summary>
    /// Panel takes a child index and method, as in Panel + "[3].RemoveFriend". Play presses the
    /// smart button and waits 2 s, and Cancel backs out of matchmaking; both begin with a newline
    /// so they can be appended to a script.
    /// </summary>
    const string PushId = "9b6ae127-2143-c2aa-8111-3b0e11160010", Panel = "press CustomFriendsList.FriendsListParent.FriendPanel(Clone)",
        Play = "\npress TankManager.OnSmartButtonPressed\nwait 2", Cancel = "\npress UIManager.OnCancelPressed\npress GameManager.CancelMatchMaking\n";

    /// <summary>This device's "rex" and device-2's "buddy" past the tutorial; "faraway" (another region).</summary>
    static string Setup(bool buddyIsFriend)
    {
        string data = StartTests.NewData();
        StartTests.Play("wait 3", data, "device-2");
        StartTests.Play("wait 3", data);
        var (buddy, me) = (PlayFabBackend.Accounts[0], PlayFabBackend.Accounts[1]);
        (me.DisplayName, buddy.DisplayName) = ("rex", "buddy");
        foreach (var a in new[] { me, buddy }) a.Data["CurrentFTUEState"].Value = ((int)FTUEState.Finished).ToString();
        UserDataRecord Public(string value) => new UserDataRecord { Value = value, Permission = UserDataPermission.Public };
        // The adding test expects faraway's public PhotonRegion of 3 to be refused as another
        // region.
        PlayFabBackend.Accounts.Add(new PlayFabBackend.Account { PlayFabId = "faraway", DisplayName = "faraway", Data = { ["PhotonRegion"] = Public("3"), ["OneSignalID"] = Public(PushId) } });
        if (buddyIsFriend) me.Friends.Add(buddy.PlayFabId);
        // The accounts are saved with NextId 9 as playfab-store.json in the data folder the tests
        // then play on; IncludeFields lets public fields be written, not only properties.
        File.WriteAllText(Path.Combine(data, "playfab-store.json"), JsonSerializer.Serialize(new { NextId = 9, PlayFabBackend.Accounts }, new JsonSerializerOptions { IncludeFields = true }));
        return data;
    }

    static string Name(int panel) => CustomFriendsList.Instance.FriendsListParent.GetChild(panel).GetComponent<FriendPanel>().nameLabel.text;

    [Fact]
    public void AddingByNameRefusesAddsCountsAndRemoves()
    {
        // Each add presses CheckName before setting the next name, so each check reads the name
        // set by the step before. The first press comes before any name is set; then nobody,
        // Buddy, buddy and faraway are checked in turn.
        string add = "\npress PlayfabManager.CheckName\nwait 0.3\nset UIManager.NewFriendTextField.text ";
        string shown = StartTests.Play("wait 8\npress UIManager.OnFriendsListOpen" + add + "nobody" + add + "Buddy" + add + "buddy" + add + "faraway" + add, Setup(false));
        Assert.True(UIManager.Instance.NewFriendTextField.isFocused);
        // In order, the pattern expects: nobody not found; buddy added and shown Offline; a repeat
        // refused as already a friend; faraway refused as in another region.
        Assert.Matches("(?s)User not found\n\\[ui\\] FRIENDSLIST_NOTIF_NOFRIENDFOUND_ENTER.*nameLabel: buddy\n.*Text: Offline.*ALREADYAFRIEND_ENTER.*User not in same region\n\\[ui\\] FRIENDSLIST_NOTIF_NOFRIENDFOUND", shown);
        var me = PlayFabBackend.FindByName("rex");
        Assert.Equal(new[] { PlayFabBackend.FindByName("buddy").PlayFabId }, me.Friends);
        Assert.Equal(1, me.Achievements.Single(a => a.Enum == (int)AchievementTypes.MakeFriends).Counter);
        // The three bots online; buddy offline, at the bottom
        Assert.Equal(("buddy", "3"), (Name(3), CustomFriendsList.Instance.NumberOfFriendsLabel.text));
        StartTests.Run(Panel + "[3].RemoveFriend\nwait 0.2");
        Assert.Empty(me.Friends);
    }

    [Fact]
    public void PostGameAddsTheOpponent()
    {
        string shown = StartTests.Play("wait 8" + Play + "\nwait 13", Setup(false));
        // The taps cycle over a 5 by 5 grid of enemy cells, with x from -4 to 4 and y from 2 to 10
        // in steps of 2 (i = 7 taps 0, 4). Each tap is followed by 1 s, for at most 300 tries,
        // until the post-game screen appears.
        for (int i = 0; i < 300 && !shown.Contains("POSTGAME_ENTER"); i++)
            shown = StartTests.Run($"tap GameManager.EnemyGround {i % 5 * 2 - 4} {i / 5 % 5 * 2 + 2}\nwait 1");
        Assert.True(UIManager.Instance.PostGameFriendButton.AddButton.interactable);
        // The opponent's name is a player's (the post-game add does not check the region)
        PlayFabBackend.FindByName("faraway").DisplayName = GameManager.Instance.EnemyInfo.Name;
        StartTests.Run("press PlayfabManager.AddPostGameFriendToPlayFab\nwait 0.5");
        Assert.Equal(new[] { "faraway" }, PlayFabBackend.FindByName("rex").Friends);
        Assert.False(UIManager.Instance.PostGameFriendButton.AddButton.interactable);
    }

    [Fact]
    public void InvitingABotOrBuddyByPushAndCancelling()
    {
        // bot keeps panel 0's name from this first session, so the check can confirm that the
        // second invite, accepted at chance 100, made that bot the enemy.
        string shown = StartTests.Play("wait 8\nset AIController.AcceptMatchRequestChance 0\n" + Panel + "[0].InviteFriend" + Play, Setup(true)), bot = Name(0);
        Assert.Contains("[ui] MATCHMAKING_REFUSED", shown);
        StartTests.Run(Cancel + "set AIController.AcceptMatchRequestChance 100\n" + Panel + "[0].InviteFriend" + Play);
        Assert.Equal(bot, GameManager.Instance.EnemyInfo.Name);

        // buddy is offline: a push to the id in buddy's public data, with the room
        shown = StartTests.Play("wait 8\n" + Panel + "[3].InviteFriend" + Play + Cancel, Setup(true));
        Assert.Contains($"[\"{PushId}\"],\"data\":{{\"room\":\"{GameManager.Instance.CustomGameRoomID}\",\"friend\":\"rex\"}}", shown);
        Assert.Contains("InviteCancelled=True", shown);
        // Without an id ("" until the app has one), no push: a decline after a few seconds
        PlayFabBackend.FindByName("buddy").Data["OneSignalID"].Value = "";
        // Substring drops the first shown.Length characters, which is the output already checked,
        // so the asserts see only this invite; the 9 s wait leaves time for the decline.
        shown = StartTests.Run(Panel + "[3].InviteFriend" + Play + "\nwait 9").Substring(shown.Length);
        Assert.DoesNotContain("[push] post", shown);
        Assert.Contains("[ui] MATCHMAKING_REFUSED", shown);
    }

    [Fact]
    public void AnInviteTappedWhileMatchmakingIsDeclined()
    {
        string data = Setup(true);
        StartTests.Play("wait 8\n" + Panel + "[3].InviteFriend" + Play, data);
        string shown = StartTests.Play("wait 8" + Play + "\nopen push\nwait 1", data, "device-2");
        // Splitting on the echoed open push command keeps only what was printed after it.
        Assert.Contains("InviteDeclined=True", shown.Split("> open push")[1]);
        Assert.Empty(CustomFriendsList.Instance.InviteList);
    }

    [Fact]
    public void ReceivingInvitesFromAPushAndBots()
    {
        // rex invites buddy, who is offline: a push to buddy's device, whose next start is opened from it
        string data = Setup(true);
        StartTests.Play("wait 8\n" + Panel + "[3].InviteFriend" + Play, data);
        string room = GameManager.Instance.CustomGameRoomID;
        string shown = StartTests.Play("open push\nwait 0.03", data, "device-2");
        var invites = CustomFriendsList.Instance.InviteList;
        Assert.Empty(invites); // until chat connects
        shown = StartTests.Run("wait 8\nopen push\nopen local\nset BotManager.InviteChance 100");
        Assert.Equal(("rex", room, false), (invites[0].Name, invites[0].RoomID, invites[0].IsBotRequest));
        Assert.Contains("[host] no push notification waiting", shown);
        // A clicked local notification tags the entry
        Assert.Matches("AppEntryType = PushNotification\n(?s:.*)Clicked UT Notifications : New quest!.*\n.*AppEntryType = LocalNotif", shown);
        Assert.Equal(AppEntryType.LocalNotif, PlayfabManager.Instance.PlayerEntry);
        // Waits in 5 s steps, at most 30 times, until bots bring the list to three invites.
        for (int i = 0; i < 30 && invites.Count < 3; i++) StartTests.Run("wait 5");
        Assert.Equal("3 Pending Invites", CustomFriendsList.Instance.InvitesToasterText.text);
        // bot is read before the reject: removing invite 1 moves this third invite to index 1, so
        // the later press on panel [1] accepts it.
        string bot = invites[2].Name, invite = "press CustomFriendsList.InviteListParent.InvitePanel(Clone)[1].";
        StartTests.Run(invite + "Reject");
        Assert.Equal(2, invites.Count);
        // Accepting one declines the others (rex's by chat); the tank choice starts the match against that bot
        shown = StartTests.Run(invite + "Accept" + Play);
        Assert.Empty(invites);
        Assert.Contains("InviteDeclined=True", shown);
        Assert.Equal(bot, GameManager.Instance.EnemyInfo.Name);
    }
}
