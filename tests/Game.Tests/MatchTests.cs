/*
 * Plays quick matches against the bot and checks the rules they rest on: rewards, attachments,
 * health and shields, the grids, the bot's pace and the rematch handshake. Finished saves an
 * account past the tutorial into a new data folder; most tests then start from it with ToMatch.
 * Kill ends a unit the way an enemy shell would, so a test can pick the winner, the loser or a
 * draw without aiming. Self, Bot, Panel and Account read the singletons each time they are used,
 * so they follow the units and the account of the current match. StartTests.Run continues the
 * session the last Play started.
 */
using System.Linq;
using PlayFab;
using UnityEngine;
using Xunit;

/// <summary>Job 6, a quick match against the bot, and the rules it rests on.</summary>
public class MatchTests
{
    /// <summary>A data folder whose account has saved the tutorial as Finished.</summary>
    internal static string Finished()
    {
        // The 20 s wait lets the game load before the state is forced, and the last 1 s wait gives
        // it time to save.
        string data = StartTests.NewData();
        StartTests.Play("wait 20\npress FTUEManager.ChangeFTUEState Finished\nwait 1", data);
        return data;
    }

    /// <summary>
    /// Waits 20 s to load, presses the smart button to find a match, then waits 8 s for the match
    /// to begin.
    /// </summary>
    internal const string ToMatch = "wait 20\npress TankManager.OnSmartButtonPressed\nwait 8";
    /// <summary>
    /// Read each time rather than stored, so after a new match or a rematch it returns the unit now
    /// being played.
    /// </summary>
    static ControlModule Self => Controller.Instance.ControlledUnit;
    static ControlModule Bot => AIController.Instance.ControlledUnit;
    static PostGameInfoPanel Panel => UIManager.Instance.PostGameSelfInfo;
    static PlayFabBackend.Account Account => PlayFabBackend.Accounts[0];
    /// <summary>
    /// int.Parse throws if the title data value for the key is not a whole number.
    /// </summary>
    static int Title(string key) => int.Parse(PlayFabBackend.Config.TitleData[key]);

    /// <summary>Kills the unit as the other side's shell would: the shell hits, and is gone at the end of the frame.</summary>
    internal static void Kill(ControlModule u, ControlModule by)
    {
        // The shell is set as the attacker's last projectile and placed on the victim's position
        // before the damage is dealt.
        var shell = by.ShootingMod.LastProjectile = PhotonNetwork.Instantiate("Projectile", u.transform.position, Quaternion.identity, 0).GetComponent<Projectile>();
        // 1000 damage is credited to the attacker's player index; the tests that use it treat this
        // as enough to kill a unit.
        GameManager.Instance.DealDamage(1000, u.transform.position, 0, by.PlayerIndex);
        // Destroying the shell afterwards leaves no projectile in the scene.
        PhotonNetwork.Destroy(shell.gameObject);
    }

    [Fact]
    public void QuickMatchAgainstTheBotIsWonPaidAndLeft()
    {
        // Buys the damage attachment during the countdown, then waits for the fight.
        string shown = StartTests.Play(ToMatch + "\npress EquipAttachments.DamageUpgradeChosen\nwait 10", Finished());
        Assert.Contains("MatchMakingEnemyNameText: " + AIController.Instance.CurrentBot.BotName, shown);
        // The tanks come out at FIGHT, not before
        Assert.True(shown.IndexOf("[ui] COUNTDOWN_FIGHT") < shown.IndexOf("[screen] enemy tank"));
        // 100 starting gems less the attachment's 50.
        Assert.Equal(50, Account.VirtualCurrency["TC"]);
        var tanks = TankManager.Instance;
        Assert.Equal(tanks.Tanks[0].Damage.BaseValue + tanks.DamageIncreaseAttachment, Self.Damage);

        // Shots led to the cell the bot is heading for
        var b = Bot.MovementMod;
        // The interpolated string is built again on each call, so every tap aims at the cell the
        // bot is heading for at that moment.
        Assert.True(StartTests.Until("POSTGAME_ENTER", () => Scene.Run($"tap GameManager.EnemyGround {b.ExpectedFuturePosition.x} {b.ExpectedFuturePosition.z}")));
        Assert.Contains("EnemyFloatingText.Label: -" + Self.Damage, Debug.Output.ToString());
        Assert.True(Bot.ShootingMod.ShootingCommandsSent > 0 && Bot.MovementMod.TapMovementPacketsSent > 0);
        Assert.Equal("You won!", UIManager.Instance.PostGameResultText.text);
        // A fresh account starts with no trophies, so after one win it holds exactly the title's
        // win value.
        Assert.Equal(Title("TrophiesOnWin"), Account.Statistics["Trophies"]);
        Assert.Equal(50 + GameManager.Instance.OnWonCurrencyIncrease, Account.VirtualCurrency["TC"]);

        Assert.True(StartTests.Until("[ui] MAINMENU_ENTER", () => Scene.Run("press GameManager.QuitPressed")));
        // A Unity object converts to false once it is destroyed or null, so this checks that the
        // room and the player's unit are both gone.
        Assert.False(PhotonNetwork.room != null || Self);
    }

    [Fact]
    public void AttachmentIsPlayedOnlyWhenPaidAndHandlerClassesTakeNoPress()
    {
        string data = Finished();
        // 45 gems is less than the attachment's price of 50.
        StartTests.EditAccount(data, a => a["VirtualCurrency"]["TC"] = 45);
        string shown = StartTests.Play(ToMatch + "\npress EquipAttachments.DamageUpgradeChosen\n" +
            "press PlayfabManager.Purchases.AddVirtualCurrency 4000\nwait 10", data);
        Assert.Contains("[host] EquipAttachments.DamageUpgradeButton is not interactable: nothing happens", shown);
        // A member that no button calls cannot be pressed, so the 4000 gems are never added.
        Assert.Contains("[host] PlayfabManager.Purchases.AddVirtualCurrency: no button calls", shown);
        Assert.Equal(45, Account.VirtualCurrency["TC"]);
        Assert.Equal(TankManager.Instance.Tanks[0].Damage.BaseValue, Self.Damage);

        // Store edits: 100 gems at the start, 45 left when the attachment is bought; the button works, the purchase is refused
        StartTests.EditAccount(data, a => a["VirtualCurrency"]["TC"] = 100);
        StartTests.Play("wait 20", data);
        Account.VirtualCurrency["TC"] = 45;
        // Run continues the session Play started, so the 45 set on the account is what the
        // purchase sees.
        shown = StartTests.Run("press TankManager.OnSmartButtonPressed\nwait 8\npress EquipAttachments.DamageUpgradeChosen\nwait 10");
        Assert.Contains("Insufficient funds", shown);
        Assert.Equal(StatAttachments.None, GameManager.Instance.ChosenAttachment);
        Assert.Equal(TankManager.Instance.Tanks[0].Damage.BaseValue, Self.Damage);
    }

    [Fact]
    public void DamageShieldAndTutorialCantDie()
    {
        // A new data folder is used, so the match is the tutorial's.
        StartTests.Play("wait 20");
        var health = Self.HealthMod;
        // Both hits land; the bot's 1000 damage leaves it at 1 health instead of killing it.
        Assert.True(health.TakeDamage(30) && Bot.HealthMod.TakeDamage(1000));
        Assert.Equal(health.ModifiedMaximumHealth - 30, health.CurrentHealth);
        Assert.Equal(1, Bot.HealthMod.CurrentHealth);

        health.SetShield(true);
        // The shield takes the whole hit: TakeDamage returns false and the shield is used up.
        Assert.False(health.TakeDamage(30) || health.HasShield);
        Assert.Contains("[ui] INGAME_POW_SELF_SHIELD_USED", Debug.Output.ToString());
        Assert.True(health.TakeDamage(1000));
        // In the tutorial the player's unit also stops at 1 health.
        Assert.Equal(1, health.CurrentHealth);
    }

    [Fact]
    public void GridPositionsOnBothGrounds()
    {
        // A tap at (3.1, -2.5) moves the tank to the cell at x 4, z -2.
        StartTests.Play("wait 20\npress FTUEManager.OnMessageDismissed\ntap GameManager.SelfGround 3.1 -2.5\nwait 3");
        Assert.Equal(new Vector3(4, -1, -2), Self.transform.position);
        Ground self = GameManager.Instance.SelfGround, enemy = GameManager.Instance.EnemyGround;
        // A point far outside the ground is brought to the corner cell at (-4, -10); the enemy
        // ground's cells lie at positive z.
        Assert.Equal(new Vector3(-4, 0.5f, -10), self.GetGridPos(new Vector3(-50, 0, -50)));
        Assert.Equal(new Vector3(-4, 0.5f, 10), enemy.GetGridPos(new Vector3(-3.9f, 0, 10.9f)));
        // A cell on the edge of the grid has three neighbours.
        Assert.Equal(3, enemy.GetAdjacentPos(new Vector3(4, 0, 2)).Count);
        // A dodge from the bullet's cell reaches each of the other four columns
        Vector3 cell = enemy.GridPosition[2, 0];
        // 40 dodges from the same cell must between them land in four distinct columns.
        Assert.Equal(4, Enumerable.Range(0, 40).Select(_ => enemy.DodgePos(cell, cell).x).Distinct().Count());
    }

    [Fact]
    public void TheBotMovesAtItsOwnPaceInEveryMatch()
    {
        // The bot's own timing: a move every 3 s, its first shot after a minute
        string pace = "\nset AIController.NormalBotData.MovementTime.Min 3\nset AIController.NormalBotData.MovementTime.Max 3" +
            "\nset AIController.NormalBotData.ShootingTime.Min 60\nset AIController.NormalBotData.ShootingTime.Max 60\nwait 10";
        StartTests.Play(ToMatch + pace, Finished());
        // Counts the movement packets the bot sends in 30 s; at one move every 3 s that is about
        // 10, and the range 9 to 11 allows for the edges of the window.
        int Moves() { int from = Bot.MovementMod.TapMovementPacketsSent; Scene.Wait(30); return Bot.MovementMod.TapMovementPacketsSent - from; }
        Assert.InRange(Moves(), 9, 11);
        Kill(Self, Bot);
        Assert.True(StartTests.Until("POSTGAME_ENTER"));
        // A new match in the same session; the bot must keep the pace set before the first match.
        StartTests.Run("press GameManager.QuitPressed\n" + ToMatch + "\nwait 10");
        Assert.InRange(Moves(), 9, 11);
    }

    [Fact]
    public void LossAndDrawRewardsWithTheBooster()
    {
        StartTests.Play(ToMatch + "\nwait 10", Finished());
        // Read before the loss so the expected amounts can be computed.
        int lost = GameManager.Instance.OnLostCurrencyIncrease;
        Kill(Self, Bot);
        Assert.True(StartTests.Until("[ui] RESULT_GAME_LOST"));
        // The panel shows the title's loss value, but the account began with 0 trophies and stays
        // at 0.
        Assert.Equal("-" + Title("TrophiesOnLoss"), Panel.TrophyText.text);
        Assert.Equal(0, Account.Statistics["Trophies"]);
        // 100 starting gems plus the loss reward.
        Assert.Equal(100 + lost, Account.VirtualCurrency["TC"]);

        // The booster ad is watched between the matches, so it applies to the second one.
        StartTests.Run("press GameManager.QuitPressed\npress UnityAdsHandler.ShowBuffAd\n" + ToMatch + "\nwait 10");
        Kill(Self, Bot);
        // Killing both units gives a draw.
        Kill(Bot, Self);
        Assert.True(StartTests.Until("[ui] RESULT_GAME_DRAWN"));
        int buff = Title("GemsEarnedOnBuff");
        Assert.Equal("+0", Panel.TrophyText.text);
        // A draw pays the loss amount, with the booster's gems shown in lime after it.
        Assert.Equal($"+{lost} +(<color=lime>{buff}</color>)", Panel.GemsText.text);
        // 100 at the start, the loss amount from each match, and the booster's gems once.
        Assert.Equal(100 + 2 * lost + buff, Account.VirtualCurrency["TC"]);
    }

    [Fact]
    public void RematchHandshakeWithTheBot()
    {
        // Both chances set to 100 make the bot ask for a rematch and send its message.
        StartTests.Play(ToMatch + "\nwait 10\nset AIController.SendRematchRequestChance 100\nset AIController.PostGameWellPlayedChance 100", Finished());
        var bot = Bot;
        Kill(bot, Self);
        Assert.True(StartTests.Until("[ui] REMATCH_RECIEVED"));
        Assert.Contains("OpponentInfo.MessageText: Well played!", Debug.Output.ToString());
        Scene.Run("press GameManager.RematchPressed");
        Assert.True(StartTests.Until("[ui] INGAME_ENTER"));
        // The rematch keeps the same bot unit, spawned again at full health.
        Assert.True(bot == Bot && bot.HasSpawned && bot.HealthMod.IsFullHealth());

        // With the request chance at 0 the bot no longer asks; with the accept chance at 0 it
        // declines the player's request.
        AIController.Instance.SendRematchRequestChance = 0;
        Kill(Self, bot);
        Assert.True(StartTests.Until("POSTGAME_ENTER"));
        AIController.Instance.CurrentRematchAcceptChance = 0;
        Scene.Run("press GameManager.RematchPressed");
        Assert.True(StartTests.Until("[ui] REMATCH_DECLINED"));
        // The bot has left: back to the menu after the travel time
        Scene.Wait(GameManager.Instance.OnOpponentLeftMainMenuTravelTime - 2);
        // Split keeps the text after the first decline marker, so only menus entered after the
        // decline count.
        Assert.DoesNotContain("MAINMENU_ENTER", Debug.Output.ToString().Split("REMATCH_DECLINED")[1]);
        Scene.Wait(2);
        Assert.Contains("[ui] MAINMENU_ENTER", Debug.Output.ToString().Split("REMATCH_DECLINED")[1]);
        Assert.Null(PhotonNetwork.room);
    }
}
