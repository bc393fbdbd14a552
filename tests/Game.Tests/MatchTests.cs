using System;
using System.IO;
using PlayFab;
using UnityEngine;
using Xunit;

/// <summary>Job 6, a quick match against the bot; then the rules of damage, shields, the grid, rewards and the rematch.</summary>
public class MatchTests
{
    /// <summary>A data folder whose account has played the first start and saved the tutorial as Finished.</summary>
    static string Finished()
    {
        string data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid());
        StartTests.Play("wait 20\npress FTUEManager.ChangeFTUEState Finished\nwait 1", data);
        return data;
    }

    /// <summary>Runs the game until the text shows after the output's current end (then half a second more); `each` every half second.</summary>
    static bool Until(string text, Action each = null)
    {
        int from = Debug.Output.ToString().Length;
        for (int i = 0; i < 240; i++, Scene.Wait(0.5f))
        {
            if (Debug.Output.ToString().IndexOf(text, from) >= 0) return Scene.Wait(0.5f);
            each?.Invoke();
        }
        return false;
    }

    const string ToMatch = "wait 20\npress TankManager.OnSmartButtonPressed\nwait 8";
    static ControlModule Self => Controller.Instance.ControlledUnit;
    static ControlModule Bot => AIController.Instance.ControlledUnit;
    static PlayFabBackend.Account Account => PlayFabBackend.Accounts[0];

    [Fact]
    public void QuickMatchFindsTheBotIsFoughtWonPaidAndLeft()
    {
        string shown = StartTests.Play(ToMatch + "\npress EquipAttachments.DamageUpgradeChosen\nwait 10", Finished());
        Assert.Contains("UIManager.MatchMakingEnemyNameText: " + AIController.Instance.CurrentBot.BotName, shown);
        Assert.Equal(50, Account.VirtualCurrency["TC"]);
        var tanks = TankManager.Instance;
        Assert.Equal(tanks.Tanks[0].Damage.BaseValue + tanks.DamageIncreaseAttachment, Self.Damage);

        Assert.True(Until("POSTGAME_ENTER", () => Scene.Run($"tap GameManager.EnemyGround {Bot.transform.position.x} {Bot.transform.position.z}")));
        shown = Debug.Output.ToString();
        Assert.Contains("UIManager.EnemyFloatingText.Label: -" + Self.Damage, shown);
        Assert.True(Bot.ShootingMod.ShootingCommandsSent > 0 && Bot.MovementMod.TapMovementPacketsSent > 0);
        Assert.Contains("UIManager.PostGameResultText: You won!", shown);
        Assert.Equal(int.Parse(PlayFabBackend.Config.TitleData["TrophiesOnWin"]), Account.Statistics["Trophies"]);
        Assert.Equal(50 + GameManager.Instance.OnWonCurrencyIncrease, Account.VirtualCurrency["TC"]);

        Scene.Run("press GameManager.QuitPressed");
        Scene.Wait(0.5f);
        Assert.Contains("[ui] MAINMENU_ENTER", Debug.Output.ToString());
        Assert.Null(PhotonNetwork.room);
        Assert.False(Self);
    }

    [Fact]
    public void DamageLowersHealthShieldsBlockOneShotTutorialTanksCantDie()
    {
        StartTests.Play("wait 20");
        Assert.True(Self.HealthMod.TakeDamage(30));
        Assert.Equal(Self.HealthMod.ModifiedMaximumHealth - 30, Self.HealthMod.CurrentHealth);
        Assert.True(Bot.HealthMod.TakeDamage(1000));
        Assert.Equal(1, Bot.HealthMod.CurrentHealth);

        Self.HealthMod.SetShield(true);
        Assert.False(Self.HealthMod.TakeDamage(30));
        Assert.False(Self.HealthMod.HasShield);
        Assert.True(Self.HealthMod.TakeDamage(1000));
        Assert.Equal(1, Self.HealthMod.CurrentHealth);
        Assert.Contains("[ui] INGAME_POW_SELF_SHIELD_USED", Debug.Output.ToString());
        Assert.False(GameManager.Instance.SelfLost || GameManager.Instance.EnemyLost);
    }

    [Fact]
    public void GroundPositionsSnapToCellsOnBothGrounds()
    {
        StartTests.Play("wait 20\npress FTUEManager.OnMessageDismissed\ntap GameManager.SelfGround 3.1 -2.5\nwait 3");
        Assert.Equal(new Vector3(4, -1, -2), Self.transform.position);
        Ground self = GameManager.Instance.SelfGround, enemy = GameManager.Instance.EnemyGround;
        Assert.Equal(new Vector3(-4, 0.5f, -10), self.GetGridPos(new Vector3(-50, 0, -50)));
        Assert.Equal(new Vector3(-4, 0.5f, 10), enemy.GetGridPos(new Vector3(-3.9f, 0, 10.9f)));
        Assert.Equal(new Vector3(0, 0.5f, 6), enemy.CenterPos());
        Assert.Equal(5, enemy.GetAdjacentPos(new Vector3(0, 0, 6)).Count);
        Assert.Equal(3, enemy.GetAdjacentPos(new Vector3(4, 0, 2)).Count);
    }

    [Fact]
    public void LossAndDrawPayTrophiesAndGemsTheBoosterMore()
    {
        string data = Finished();
        var gm = GameManager.Instance;
        string shown = StartTests.Play(ToMatch + "\nwait 10", data);
        gm.DealDamage(1000, Self.transform.position, PowerUpType.None, Bot.PlayerIndex);
        Assert.True(Until("[ui] RESULT_GAME_LOST"));
        Assert.Contains("PostGameSelfInfo.TrophyText: -" + PlayFabBackend.Config.TitleData["TrophiesOnLoss"], Debug.Output.ToString());
        Assert.Equal(0, Account.Statistics["Trophies"]);
        Assert.Equal(100 + gm.OnLostCurrencyIncrease, Account.VirtualCurrency["TC"]);

        foreach (var line in ("press GameManager.QuitPressed\npress UnityAdsHandler.ShowBuffAd\n" + ToMatch + "\nwait 10").Split('\n')) Scene.Run(line);
        Assert.True(PlayfabManager.Instance.PlayerData.IsBuffActive);
        gm.DealDamage(1000, Self.transform.position, PowerUpType.None, Bot.PlayerIndex);
        gm.DealDamage(1000, Bot.transform.position, PowerUpType.None, Self.PlayerIndex);
        Assert.True(Until("[ui] RESULT_GAME_DRAWN"));
        shown = Debug.Output.ToString();
        Assert.Contains("PostGameSelfInfo.TrophyText: +0", shown.Substring(shown.LastIndexOf("RESULT_GAME_DRAWN")));
        Assert.Contains("PostGameSelfInfo.GemsText: +5 +(<color=lime>10</color>)", shown);
        Assert.Equal(100 + 2 * gm.OnLostCurrencyIncrease + PlayfabManager.Instance.TitleData.GemsEarnedOnBuff, Account.VirtualCurrency["TC"]);
        Assert.Equal(0, Account.Statistics["Trophies"]);
    }

    [Fact]
    public void BotAsksForARematchAndAnswersOurs()
    {
        StartTests.Play(ToMatch + "\nwait 10\nset AIController.SendRematchRequestChance 100\nset AIController.PostGameWellPlayedChance 100", Finished());
        var bot = Bot;
        GameManager.Instance.DealDamage(1000, bot.transform.position, PowerUpType.None, Self.PlayerIndex);
        Assert.True(Until("[ui] REMATCH_RECIEVED"));
        string shown = Debug.Output.ToString();
        Assert.Contains("PostGameOpponentInfo.MessageText: Well played!", shown);
        Assert.Contains("PostGameOpponentInfo.MessageText: Rematch?", shown);
        Scene.Run("press GameManager.RematchPressed");
        Assert.True(Until("[ui] INGAME_ENTER"));
        Assert.Same(bot, Bot);
        Assert.True(bot.HasSpawned && bot.HealthMod.IsFullHealth());

        Scene.Run("set AIController.SendRematchRequestChance 0");
        GameManager.Instance.DealDamage(1000, Self.transform.position, PowerUpType.None, bot.PlayerIndex);
        Assert.True(Until("POSTGAME_ENTER"));
        Scene.Run("set AIController.CurrentRematchAcceptChance 0");
        Scene.Run("press GameManager.RematchPressed");
        Assert.True(Until("[ui] REMATCH_DECLINED"));
    }
}
