/*
 * Replays scripted garage sessions and checks the text output, the game's singletons and the
 * backend account together. Each script is a newline-separated list of steps that wait, press, set
 * or tap a named member. StartTests.Play runs a script and returns what it printed. Tests that
 * need a second start pass the same NewData folder, so the later Play begins from what the earlier
 * one saved. The Named prefix runs the tutorial's name step first, which leaves 1100 gems, so
 * prices can be checked against that total.
 */
using System.Linq;
using PlayFab;
using UnityEngine;
using Xunit;

/// <summary>Jobs 3, 4, 5 and 12: the garage, buying tanks and skins, upgrades, gem packs.</summary>
public class GarageTests
{
    /// <summary>The tutorial's name step: 1000 gems (1100 in all), then the garage opens.</summary>
    const string Named = "wait 2\npress FTUEManager.ChangeFTUEState EnterName\nset UIManager.NameTextField.text Rex\n" +
        "press PlayfabManager.SendTextNameToPlayfab\nwait 1\n";

    /// <summary>
    /// Read at each use, so it reflects the backend's state after the latest script; these tests
    /// read the first account in the list.
    /// </summary>
    static PlayFabBackend.Account Account => PlayFabBackend.Accounts[0];
    /// <summary>
    /// Builds one whole step ending in a newline, so steps can be joined with +; for example
    /// Tank(2) presses the selection element of the tank at index 2.
    /// </summary>
    static string Tank(int i) => $"press TankManager.Tanks[{i}].SelectionElement.OnClicked\n";
    const string Smart = "press TankManager.OnSmartButtonPressed\n";
    /// <summary>
    /// Splits the output on '\n' and counts lines equal to the text after trimming, so a line that
    /// only contains it inside longer text is not counted.
    /// </summary>
    static int Count(string shown, string line) => shown.Split('\n').Count(l => l.Trim() == line);

    [Fact]
    public void GarageShowsPricesAndInfoAndPreviewsNeverSelect()
    {
        // Previews tank 2 and its info panel, then goes back to tank 0 and previews that tank's
        // skin 1, which is the last step of the script.
        string shown = StartTests.Play(Named + Tank(2) + "press UIManager.ShowTankInfoPanel\n" +
            "press TankManager.PrepareTankInfoPanel\n" + Tank(0) + "press TankManager.Skins.UnlockableSkins[1].OnClicked");
        Assert.Contains("SmartButtonObject.Label: Buy tank: 1000", shown);
        Assert.Contains("TankInfo.HealthInfoText: Health : 90", shown);
        // The script ends on the skin preview, so after trimming, its label is the last thing
        // printed.
        Assert.EndsWith("Label: Buy skin: 250", shown.Trim());
        // Unowned previews are not chosen
        Assert.Equal(TanksStyle.Uno, GameManager.Instance.SelfInfo.Style);
        // A selected skin of -1 and a saved tank index of 0 show that the previews changed
        // neither.
        Assert.Equal(-1, GameManager.Instance.SelfInfo.SelectedSkin);
        Assert.Equal(0, PlayerPrefs.GetInt("lastSelectedTank"));
    }

    [Fact]
    public void BoughtTankIsOwnedChosenAndPlayedOnTheNextStart()
    {
        // The second Play reuses this folder, so the purchase must have been saved by the first
        // run.
        string data = StartTests.NewData();
        string shown = StartTests.Play(Named + Tank(1) + Smart + "press PlayfabManager.PurchaseItem\nwait 1", data);
        Assert.Contains("[ui] BUYCONFIRMATIONPANEL_ENTER", shown);
        Assert.Contains("[ui] TANK_UNLOCK_ENTER", shown);
        // 1100 gems after the name step, less the tank's price, leaves 350, so tank 1 costs 750.
        Assert.Equal(350, Account.VirtualCurrency["TC"]);
        Assert.Contains(Account.Inventory, i => i.ItemId == "Tank_1");

        // This start skips the name step; the smart button now plays the tank bought in the first
        // run.
        shown = StartTests.Play("wait 2\n" + Smart, data);
        Assert.Equal(TanksStyle.Dos, GameManager.Instance.SelfInfo.Style);
        Assert.Contains("Matchmaking.SelfInfo.TankNameText: Dos", shown);
    }

    [Fact]
    public void BuyingWithoutEnoughGemsChangesNothing()
    {
        // Without the name step the account keeps its starting gems, so both the tank 1 purchase
        // and tank 0's skin 0 fall short.
        string shown = StartTests.Play("wait 2\n" + Tank(1) + Smart +
            "press PlayfabManager.PurchaseItem\nwait 0.5\n" + Tank(0) +
            "press TankManager.Skins.UnlockableSkins[0].OnClicked\n" + Smart);
        // One buy panel for each of the two attempts.
        Assert.Equal(2, Count(shown, "[ui] BUY_ENTER"));
        Assert.Equal(InsufficientGemsType.Skin, UnityAdsHandler.Instance.InsufficientGemsReason);
        Assert.Contains("[ui] PROCESSING_FAILED", shown);
        // The inventory still holds only the single item it started with.
        Assert.Single(Account.Inventory);
    }

    [Fact]
    public void UpgradeRaisesTheStatLevelAndCost()
    {
        string shown = StartTests.Play(Named + "press UIManager.OnTankUpgradeOpenPressed\n" +
            "press TankManager.TankUpgrade.HealthBar.OnUpgradePressed\nwait 1");
        Assert.Contains("[ui] TANK_UPGRADE_SUCCESS", shown);
        Assert.Contains("HealthBar.LevelText: Level 2", shown);
        Assert.Contains("HealthBar.CostText: 150", shown);
        Assert.Equal(110, TankManager.Instance.Tanks[0].HP.Modified);
        // 1100 less the upgrade's cost of 100 leaves 1000, and the next level's price becomes 150.
        Assert.Equal(1000, Account.VirtualCurrency["TC"]);
        // The backend stores level 1 while the panel shows Level 2.
        Assert.Equal(1, Account.Tanks[0].Stats["hp"].Level);
        Assert.Equal(1, Account.Achievements[1].Counter);
    }

    [Fact]
    public void RefusedUpgradesFailAndChangeNothing()
    {
        string data = StartTests.NewData();
        // Runs straight after loading, with no name step, so the damage upgrade is refused.
        Assert.Contains("[ui] PROCESSING_FAILED", StartTests.Play("press PlayfabManager.PurchaseUpgrade 0 Damage\nwait 2", data));
        // Store edit: health at its maximum level, 50 gems
        StartTests.EditAccount(data, account =>
        {
            account["Tanks"][0]["Stats"]["hp"]["Level"] = 5;
            account["VirtualCurrency"]["TC"] = 50;
        });

        // Presses the health bar at its maximum level and the damage bar with 50 gems, then calls
        // three purchases directly: tank 0's health and damage, and tank 1's speed.
        string shown = StartTests.Play("wait 2\npress TankManager.PrepareUpgrade\npress TankManager.TankUpgrade.HealthBar.OnUpgradePressed\n" +
            "press TankManager.TankUpgrade.DamageBar.OnUpgradePressed\npress PlayfabManager.PurchaseUpgrade 0 HitPoints\nwait 0.5\n" +
            "press PlayfabManager.PurchaseUpgrade 0 Damage\nwait 0.5\npress PlayfabManager.PurchaseUpgrade 1 Speed\nwait 0.5", data);
        // Only the damage bar press opens the panel for too few coins; the three direct purchases
        // fail without it.
        Assert.Equal(1, Count(shown, "[ui] INSUFFICIENT_COINS_ENTER"));
        Assert.Equal(3, Count(shown, "[ui] PROCESSING_FAILED"));
        Assert.Equal(50, Account.VirtualCurrency["TC"]);
        // Neither the gems nor the upgrade achievement's counter move after the refusals.
        Assert.Equal(0, Account.Achievements[1].Counter);
    }

    [Fact]
    public void GemPackIsCreditedOnlyWhenPaid()
    {
        // The small pack fails with a billing error; then the user is made to cancel the large
        // pack.
        string shown = StartTests.Play("wait 2\npress UIManager.OnBuyCoinsButtonPressed\npress UIManager.GemsPanel.SmallGems.OnBuyPressed\nwait 0.5\n" +
            "set Billing.UserCancels true\npress UIManager.GemsPanel.LargeGems.OnBuyPressed\nwait 0.5");
        Assert.Contains("SmallGems.Payout: 500", shown);
        Assert.Contains("small_google: not paid\nPlay Phone Billing Error", shown);
        Assert.Contains("large_google: not paid\nPlay Phone Billing Cancelled", shown);
        // After both failures no purchase type is left pending.
        Assert.Equal(IAPType.None, PlayfabManager.Instance.InAppPurchases.CurrentIAPType);
        Assert.Equal(100, Account.VirtualCurrency["TC"]);
        // The test's own paid purchase
        PlayfabManager.Instance.InAppPurchases.CurrentIAPType = IAPType.MediumCurrency;
        PlayPhone.Billing.RaiseSuccessForTest("gems_medium");
        Scene.Run("wait 1");
        Assert.Contains("[ui] GEMS_UNLOCK_ENTER", Debug.Output.ToString());
        // 100 starting gems plus the medium pack's 1200 gives 1300.
        Assert.Equal(1300, Account.VirtualCurrency["TC"]);
    }
}
