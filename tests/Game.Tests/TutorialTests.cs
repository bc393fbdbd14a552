using System;
using System.Linq;
using PlayFab;
using UnityEngine;
using Xunit;

/// <summary>Job 2, the tutorial: the match against the tutorial bot, the display name, the first online game.</summary>
public class TutorialTests
{
    [Fact]
    public void TutorialMatchNameAndFirstOnlineGameThenTheNextStartOpensTheMenu()
    {
        string data = StartTests.NewData();
        StartTests.Play("wait 22\npress FTUEManager.OnMessageDismissed\ntap GameManager.SelfGround\nwait 3", data);
        var ftue = FTUEManager.Instance;
        var gm = GameManager.Instance;
        Assert.Equal(TutorialFightState.PowerUp, ftue.CurrentFightState);
        int river = gm.PowerUpSpawnPositions.FindIndex(t => t.position == gm.PowerUpObject.position);
        StartTests.Run($"tap GameManager.PowerUpSpawnPositions[{river}]\nwait 2");
        Assert.Equal(TutorialFightState.Finished, ftue.CurrentFightState);

        // The fight: shots at the bot until it is destroyed (the player's tank cannot die here)
        var bot = AIController.Instance.ControlledUnit;
        for (int i = 0; i < 100 && gm.HasGameStarted; i++)
            StartTests.Run(FormattableString.Invariant($"tap GameManager.EnemyGround {bot.transform.position.x} {bot.transform.position.z}\nwait 0.5"));
        string shown = StartTests.Run("wait 1\npress UIManager.OnFTUEShopButtonPressed");
        Assert.Contains("[ui] FTUE_POSTGAME_ENTER", shown);
        Assert.Contains("PostGameResultText: You won!", shown);
        Assert.Contains("[ui] ENTERNAMEPANEL_ENTER", shown);

        // Another account holds "rex"; an empty name, a bad word and "Rex" are refused, "Ace" is taken
        PlayFabBackend.Accounts.Add(new PlayFabBackend.Account { PlayFabId = "OTHER", DisplayName = "rex" });
        shown = StartTests.Run("set UIManager.NameTextField.text\npress PlayfabManager.SendTextNameToPlayfab\nwait 0.2\n"
            + "set UIManager.NameTextField.text you stupid\npress PlayfabManager.SendTextNameToPlayfab\n"
            + "set UIManager.NameTextField.text Rex\npress PlayfabManager.SendTextNameToPlayfab\nwait 0.2\n"
            + "set UIManager.NameTextField.text Ace\npress PlayfabManager.SendTextNameToPlayfab\nwait 1");
        Assert.Equal(new[] { "INVALIDNAME", "INVALIDNAME", "NAMEUNAVAILABLE" },
            shown.Split('\n').Where(l => l.StartsWith("[ui] ENTERNAMEPANEL_ERROR_")).Select(l => l.Substring(26).Trim()));
        Assert.Equal("ace", PlayFabBackend.Caller.DisplayName);
        Assert.Equal(1100, PlayFabBackend.Caller.VirtualCurrency["TC"]);
        Assert.Equal(FTUEState.TankPurchase, ftue.CurrentFTUEState);
        Assert.Contains("[ui] MAINMENU_TANK_SELECT_OPEN", shown);

        // The first tank bought, then the first online game ends the tutorial
        StartTests.Run("press TankManager.Tanks[1].SelectionElement.OnClicked\npress TankManager.OnSmartButtonPressed\n"
            + "press UIManager.OnBuyConfirmationYes\npress PlayfabManager.PurchaseItem\nwait 1");
        Assert.Equal(FTUEState.FirstOnlineGame, ftue.CurrentFTUEState);
        shown = StartTests.Run("press TankManager.OnSmartButtonPressed\nwait 1");
        Assert.Contains("[ui] MATCHMAKING_ENTER", shown.Split("OnSmartButtonPressed").Last());
        Assert.Equal(((int)FTUEState.Finished).ToString(), PlayFabBackend.Caller.Data["CurrentFTUEState"].Value);

        // Job 1's next start: the same account, its name and chosen tank, straight to the main menu
        shown = StartTests.Play("wait 3", data);
        Assert.Contains("[ui] MAINMENU_ENTER", shown);
        Assert.Equal("ace", GameManager.Instance.SelfInfo.Name);
        Assert.Equal((TanksStyle)1, GameManager.Instance.SelfInfo.Style);
    }
}
