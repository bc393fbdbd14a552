/*
 * Runs the tank and skin selection menu. Two tank indices are kept: the highlighted tank, which
 * the carousel shows, and the selected tank, which is the owned one used for play. Skins have the
 * same pair, with -1 meaning the default skin. Clicks set these indices and then call
 * UpdateTankStates, which refreshes the selection elements, moves the carousel, passes the
 * selection to GameManager and runs the skin lock and skin state updates. The skin update ends by
 * setting the smart button's state and price. Other methods fill the info, upgrade, matchmaking
 * and post-game panels from Tanks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TankManager : Singleton<TankManager>
{
	public SmartButton SmartButtonObject;
    public Image CharacterPlacard;
	public SmartButtonState CurrentSmartButtonState;
    /// <summary>
    /// Indexed by tank index. ChangeSelectedTank casts that index to TanksStyle, and the
    /// matchmaking and post-game panels cast TanksStyle back to an index, so list order must match
    /// TanksStyle values.
    /// </summary>
    public List<TankInfo> Tanks;
    public TankInfoPanel TankInfo;
    public TankSelectionPanel TankSelection;
    public TankUpgradePanel TankUpgrade;
    public MatchmakingPanel Matchmaking;
    public SkinsPanel Skins;
    /// <summary>
    /// Each Maximum/StartValue pair sets the range that PrepareTankSelectionInfoPanel maps to a 0–1
    /// bar fill; each maximum must be greater than its start value.
    /// </summary>
    public float MaximumHealth;
    public float HealthStartValue;
    public float MaximumDamage;
    public float DamageStartValue;
    public float MaximumSpeed;
    public float SpeedStartValue;
    public float MaximumAbilityPower;
    public float AbilityPowerStartValue;
    public float HealthIncreaseAttachment;
    public float DamageIncreaseAttachment;
    public float SpeedIncreaseAttachment;
    public float AbilityPowerIncreaseAttachment;
    /// <summary>
    /// PrepareUpgrade uses these: cost = min(base × multiplier^level, max cost).
    /// </summary>
    public float GemsBaseCostForUpgrade;
    public float GemsMaxCostForUpgrade;
    public float TankLevelUpgradeMultiplier;
    public int MaximumTankUpgradeLevel;
    public int MaximumStatUpgradeLevel;
	public int CurrentHighLightedTank;
    public int CurrentSelectedTank;
    /// <summary>
    /// -1 stands for the default skin; 0 and above index the highlighted tank's UnlockableSkins.
    /// </summary>
    public int CurrentHighlightedSkin = -1;
    public int CurrentSelectedSkin = -1;

    /// <summary>
    /// Cleared whenever the highlighted tank changes, so SendTankScrolledEvent reports at most once
    /// for each tank reached.
    /// </summary>
    private bool AlreadySentScrolledEvent;

    public float TutorialPlayerDamage;
    public TanksStyle TutorialPlayerTankStyle;
    public float TutorialBotHP;
    public TanksStyle TutorialBotTankStyle;

	void Awake()
    {
        // Awake reads the key that OnDestroy writes. Intialize later overwrites both indices from
        // "lastSelectedTank", which UpdateTankStates saves.
        CurrentHighLightedTank = PlayerPrefs.GetInt("CurrentSelectedTank", 0);
        CurrentSelectedTank = PlayerPrefs.GetInt("CurrentSelectedTank", 0);
    }

    void OnDestroy()
    {
        PlayerPrefs.SetInt("CurrentSelectedTank", CurrentSelectedTank);
    }

    public void Intialize()
    {
        CurrentHighLightedTank = CurrentSelectedTank = PlayerPrefs.GetInt("lastSelectedTank", 0);

        for (int i = 0; i < Tanks.Count; i++)
        {
            // Each selection element receives its own position in Tanks.
            Tanks[i].SelectionElement.SetState(i);
        }

        // Skins must be initialized before UpdateTankStates, because that call ends by updating
        // the skin UI.
        Skins.Initialize();

        UpdateTankStates();
    }

    /// <summary>
    /// Clears tank and skin ownership only; no UI is refreshed here.
    /// </summary>
    public void ResetTanks()
    {
        foreach (var tank in Tanks)
        {
            tank.IsOwned = false;

            foreach (var skin in tank.UnlockableSkins)
            {
                skin.IsOwned = false;
            }
        }
    }

    public TankInfo GetCurrentHighlightedTank()
    {
        return Tanks[CurrentHighLightedTank];
    }

    public void OnSkinClicked(SkinSelectionElement element)
    {
        CurrentHighlightedSkin = element.SkinIndex;

        // The highlighted skin always follows the click. The selected skin changes only when the
        // tank is owned and the skin is the default or is owned, so tapping a locked skin only
        // previews it.
        if (Tanks[CurrentHighLightedTank].IsOwned)
        {
            if (CurrentHighlightedSkin == -1 || Tanks[CurrentHighLightedTank].UnlockableSkins[CurrentHighlightedSkin].IsOwned)
            {
                CurrentSelectedSkin = CurrentHighlightedSkin;
            }
        }

        var data = new Dictionary<string, object>();
        data.Add(UIEvent.TankSelected.ToString(), CurrentHighLightedTank);
        data.Add(UIEvent.SkinSelected.ToString(), CurrentHighlightedSkin);
        // This entry carries the highlighted tank's IsOwned flag.
        data.Add(UIEvent.IsSelectedSkinOwned.ToString(), Tanks[CurrentHighLightedTank].IsOwned);
        PlayfabManager.Instance.RaiseAnalyticsEvent(AnalyticsEvent.UI, data);

        UpdateSkinStates();
    }

    public void UpdateSkinLockStates()
    {
        Skins.DefaultSkin.SetState(true);

        // The loop is bounded by the tank's skin count, so Skins.UnlockableSkins must have at
        // least that many slots. A skin is shown as unlocked only when both the tank and the skin
        // are owned; the default skin always is.
        for (int i = 0; i < Tanks[CurrentHighLightedTank].UnlockableSkins.Count; i++)
        {
            Skins.UnlockableSkins[i].SetState(Tanks[CurrentHighLightedTank].IsOwned && Tanks[CurrentHighLightedTank].UnlockableSkins[i].IsOwned);
        }
    }

    public void UpdateSkinStates()
    {
        Skins.DefaultSkin.SkinImage.color = Tanks[CurrentHighLightedTank].DefaultSkinColor;

        Skins.DefaultSkin.OnHighlighted(false);
        Skins.DefaultSkin.OnSelected(false);

        // Walks the UI slots: slots past the tank's skin count are hidden, and the rest are reset
        // and recolored before one slot is highlighted below.
        for (int i = 0; i < Skins.UnlockableSkins.Count; i++)
        {
            if (i < Tanks[CurrentHighLightedTank].UnlockableSkins.Count)
            {
                Skins.UnlockableSkins[i].gameObject.SetActive(true);
                Skins.UnlockableSkins[i].OnHighlighted(false);
                Skins.UnlockableSkins[i].OnSelected(false);
                Skins.UnlockableSkins[i].SkinImage.color = Tanks[CurrentHighLightedTank].UnlockableSkins[i].SkinColor;
            }
            else
            {
                Skins.UnlockableSkins[i].gameObject.SetActive(false);
            }
        }

        // Highlight current skin in the UI
        if (CurrentHighlightedSkin == -1)
        {
            Skins.DefaultSkin.OnHighlighted(true);
        }
        else
        {
            Skins.UnlockableSkins[CurrentHighlightedSkin].OnHighlighted(true);
        }

        // Show which skin is selected in the UI
        if (CurrentHighlightedSkin == -1)
        {
            Skins.DefaultSkin.OnSelected(true);
        }
        else
        {
            if (Tanks[CurrentHighLightedTank].IsOwned && Tanks[CurrentHighLightedTank].UnlockableSkins[CurrentHighlightedSkin].IsOwned)
            {
                Skins.UnlockableSkins[CurrentHighlightedSkin].OnSelected(true);
            }
        }

        // Update SmartButton based on what is owned
        if (Tanks[CurrentHighLightedTank].IsOwned)
        {
            if (CurrentHighlightedSkin == -1 || Tanks[CurrentHighLightedTank].UnlockableSkins[CurrentHighlightedSkin].IsOwned)
            {
                UpdateSmartButton(SmartButtonState.Owned);
            }
            else
            {
                UpdateSmartButton(SmartButtonState.BuySkin);
            }
        }
        else
        {
            UpdateSmartButton(SmartButtonState.BuyTank);
        }

        // The material previews the highlighted skin even when it is not owned.
        if (CurrentHighlightedSkin == -1)
        {
            Tanks[CurrentHighLightedTank].TankMaterial.mainTexture = Tanks[CurrentHighLightedTank].DefaultSkin;
        }
        else
        {
            Tanks[CurrentHighLightedTank].TankMaterial.mainTexture = Tanks[CurrentHighLightedTank].UnlockableSkins[CurrentHighlightedSkin].SkinTexture;
        }

        // GameManager gets the selected skin, not the highlighted one, so a previewed locked skin
        // is not used.
        GameManager.Instance.SelfInfo.SelectedSkin = CurrentSelectedSkin;
    }

    public void ChooseRandomTank()
    {
        // The integer Range excludes its maximum, so this picks 0 to 3. The null argument then
        // applies that index without a carousel click.
        CurrentHighLightedTank = UnityEngine.Random.Range(0, 4);
        OnTankClicked(null);
    }

    public void OnTankClicked(TankSelectionElement element)
    {
        // Any tank click drops both skin indices back to the default skin.
        CurrentHighlightedSkin = -1;
        CurrentSelectedSkin = -1;

        if (element != null)
        {
            // The loop does not break, so every tank whose element matches is applied.
            for (int i = 0; i < Tanks.Count; i++)
            {
                if (Tanks[i].SelectionElement == element)
                {
                    ChangeSelectedTank(i);
                }
            }
            
            AudioManager.Instance.PlayCharacteVO(CharacterVOType.TankHighlighted);
        }
        else
        {
            // When user taps empty space, do not go to the selected tank, just deselect and
            // keep the position where the carousel currently is.
            ChangeSelectedTank(CurrentHighLightedTank);
        }

        UpdateTankStates();
    }

    private void ChangeSelectedTank(int tankIndex)
    {
        if (CurrentHighLightedTank != tankIndex)
        {
            AlreadySentScrolledEvent = false;
        }

        CurrentHighLightedTank = tankIndex;
        UIManager.Instance.TankNameText.text = Tanks[tankIndex].TankName;

        // An unowned tank is only highlighted; the selected index, style and upgrade count keep
        // their previous values.
        if (Tanks[tankIndex].IsOwned)
        {
            CurrentSelectedTank = tankIndex;
            GameManager.Instance.SelfInfo.Style = (TanksStyle)tankIndex;
            GameManager.Instance.SelfInfo.NumberOfUpgrades = Tanks[CurrentHighLightedTank].TankUpgradeLevel;
        }
    }

    public void UpdateTankStates()
    {
        for (int i = 0; i < Tanks.Count; i++)
        {
            // Only the highlighted tank refreshes the selection info panel and raises a
            // SELECT_TANK event, and only for indices 0 to 3.
            if (i == CurrentHighLightedTank)
            {
                Tanks[i].SelectionElement.OnHighlighted(true);
                PrepareTankSelectionInfoPanel();

                if (i == 0)
                {
                    UIManager.Instance.OnUIEvent.Invoke(UIEventName.SELECT_TANK_0);
                }
                else if (i == 1)
                {
                    UIManager.Instance.OnUIEvent.Invoke(UIEventName.SELECT_TANK_1);
                }
                else if (i == 2)
                {
                    UIManager.Instance.OnUIEvent.Invoke(UIEventName.SELECT_TANK_2);
                }
                else if (i == 3)
                {
                    UIManager.Instance.OnUIEvent.Invoke(UIEventName.SELECT_TANK_3);
                }
            }
            else
            {
                Tanks[i].SelectionElement.OnHighlighted(false);
            }

            if (i == CurrentSelectedTank)
            {
                Tanks[i].SelectionElement.OnSelected(true);
            }
            else
            {
                Tanks[i].SelectionElement.OnSelected(false);
            }

            Tanks[i].SelectionElement.UpdateState();

            // These run on every loop pass, so with N tanks the carousel is told to move N times
            // to the same index.
            UIManager.Instance.currentTankIndex = CurrentHighLightedTank;
            UIManager.Instance.MoveTanks();
        }

        CharacterPlacard.sprite = Tanks[CurrentHighLightedTank].MainMenuCutoutSprite;

        // Order matters: the tank is passed on first, then both skin updates run, and finally the
        // selection is saved for Intialize.
        GameManager.Instance.SelectTank(CurrentSelectedTank);

        UpdateSkinLockStates();
        UpdateSkinStates();

        PlayerPrefs.SetInt("lastSelectedTank", CurrentSelectedTank);
    }

	public void UpdateSmartButton(SmartButtonState newState)
	{
		CurrentSmartButtonState = newState;

		switch (CurrentSmartButtonState)
		{
			case SmartButtonState.None:
				break;
			case SmartButtonState.Owned:
				SmartButtonObject.SetOwned();
				break;
			case SmartButtonState.BuyTank:
				// The price comes from the highlighted tank's CurrentDurableItemsIndex, looked up
				// in the tank or skin purchase list; the first argument is true for a tank and
				// false for a skin.
				SmartButtonObject.SetCost(true, PlayfabManager.Instance.Purchases.Tanks[Tanks[CurrentHighLightedTank].SelectionElement.CurrentDurableItemsIndex].Price);
				break;
			case SmartButtonState.BuySkin:
				SmartButtonObject.SetCost(false, PlayfabManager.Instance.Purchases.Skins[Tanks[CurrentHighLightedTank].SelectionElement.CurrentDurableItemsIndex].Price);
				break;
			default:
				break;
		}
    }

    public string GetTankName(int tankIndex)
    {
        return Tanks[tankIndex].TankName;
    }

    /// <summary>
    /// Renames only the first tank whose element matches.
    /// </summary>
    public void UpdateTankName(TankSelectionElement element, string newName)
    {
        for (int i = 0; i < Tanks.Count; i++)
        {
            if (Tanks[i].SelectionElement == element)
            {
                Tanks[i].TankName = newName;
                break;
            }
        }
    }

    public TankInfo GetTankInfo(TankSelectionElement element)
    {
        for (int i = 0; i < Tanks.Count; i++)
        {
            if (Tanks[i].SelectionElement == element)
            {
                return Tanks[i];
            }
        }

        // Returned when no tank uses the given element.
        return null;
    }

    public void PrepareUpgrade()
    {
        var upgradeLevel = Tanks[CurrentHighLightedTank].TankUpgradeLevel;
        // For example, base 100, multiplier 1.5 and level 2 give 100 × 2.25 = 225, unless the max
        // cost is lower.
        var upgradeCost = Mathf.Min(GemsBaseCostForUpgrade * Mathf.Pow(TankLevelUpgradeMultiplier, upgradeLevel), GemsMaxCostForUpgrade);
        var enoughCurrency = GameManager.Instance.SelfInfo.Currency >= upgradeCost;
        // Upgrades are offered only for an owned tank below the maximum level; whether the player
        // can afford it is passed on separately.
        var interactable = upgradeLevel < MaximumTankUpgradeLevel && Tanks[CurrentHighLightedTank].IsOwned;

        TankUpgrade.TankLogo.sprite = Tanks[CurrentHighLightedTank].TankRenderSprite;

        // All four bars get the same cost and flags; only the stat values and each stat's own
        // upgrade level differ.
        TankUpgrade.HealthBar.UpdateData(
            enoughCurrency,
            interactable,
            upgradeCost,
            Tanks[CurrentHighLightedTank].HP.Modified,
            Tanks[CurrentHighLightedTank].HP.PerUpgradeIncrease,
            HealthStartValue,
            GetCurrentUpgradeLevel(CurrentHighLightedTank, TankStatType.HitPoints));

        TankUpgrade.DamageBar.UpdateData(
            enoughCurrency,
            interactable,
            upgradeCost,
            Tanks[CurrentHighLightedTank].Damage.Modified,
            Tanks[CurrentHighLightedTank].Damage.PerUpgradeIncrease,
            DamageStartValue,
            GetCurrentUpgradeLevel(CurrentHighLightedTank, TankStatType.Damage));

        TankUpgrade.SpeedBar.UpdateData(
            enoughCurrency,
            interactable,
            upgradeCost,
            Tanks[CurrentHighLightedTank].Speed.Modified,
            Tanks[CurrentHighLightedTank].Speed.PerUpgradeIncrease,
            SpeedStartValue,
            GetCurrentUpgradeLevel(CurrentHighLightedTank, TankStatType.Speed));

        TankUpgrade.AbilityPowerBar.UpdateData(
            enoughCurrency,
            interactable,
            upgradeCost,
            Tanks[CurrentHighLightedTank].AbilityDamage.Modified,
            Tanks[CurrentHighLightedTank].AbilityDamage.PerUpgradeIncrease,
            AbilityPowerStartValue,
            GetCurrentUpgradeLevel(CurrentHighLightedTank, TankStatType.AbilityPower));
    }

    void PrepareTankSelectionInfoPanel()
    {
        // Maps each stat into 0–1 over its start-to-max range: HP 150 with start 100 and max 200
        // gives (150 − 100) / 100 = 0.5.
        TankSelection.HPBar.targetvalue = (Tanks[CurrentHighLightedTank].HP.Modified - HealthStartValue) / (MaximumHealth - HealthStartValue);
        TankSelection.DamageBar.targetvalue = (Tanks[CurrentHighLightedTank].Damage.Modified - DamageStartValue) / (MaximumDamage - DamageStartValue);
        TankSelection.SpeedBar.targetvalue = (Tanks[CurrentHighLightedTank].Speed.Modified - SpeedStartValue) / (MaximumSpeed - SpeedStartValue);
        TankSelection.AbilityDamageBar.targetvalue = (Tanks[CurrentHighLightedTank].AbilityDamage.Modified - AbilityPowerStartValue) / (MaximumAbilityPower - AbilityPowerStartValue);

        TankSelection.TankLogoImage.sprite = Tanks[CurrentHighLightedTank].TankLogoSprite;

        TankSelection.UpgradeButton.interactable = Tanks[CurrentHighLightedTank].IsOwned;
        TankSelection.TankNotOwnedText.enabled = !Tanks[CurrentHighLightedTank].IsOwned;

        // The close button appears only when the FTUE state is Finished or FirstOnlineGame.
        TankSelection.CloseButton.gameObject.SetActive(FTUEManager.Instance.CurrentFTUEState == FTUEState.Finished || FTUEManager.Instance.CurrentFTUEState == FTUEState.FirstOnlineGame);
    }

    public void PrepareSelfMatchmakingPanel()
    {
        // Uses the style stored in SelfInfo, not the highlighted index. The level shown is
        // NumberOfUpgrades + 1, so 0 upgrades reads as Level 1.
        Matchmaking.SelfInfo.CharacterImage.sprite = Tanks[(int)GameManager.Instance.SelfInfo.Style].VersusScreenSprite;
        Matchmaking.SelfInfo.TankLogoImage.sprite = Tanks[(int)GameManager.Instance.SelfInfo.Style].TankLogoSprite;
        Matchmaking.SelfInfo.TankNameText.text = Tanks[(int)GameManager.Instance.SelfInfo.Style].TankName;
        Matchmaking.SelfInfo.NameText.text = GameManager.Instance.SelfInfo.Name;
        Matchmaking.SelfInfo.LevelText.text = "<size=24>Level</size> <color=cyan>" + (GameManager.Instance.SelfInfo.NumberOfUpgrades + 1) + "</color>";
    }

    public void PrepareOpponentMatchmakingPanel()
    {
        Matchmaking.OpponentInfo.CharacterImage.sprite = Tanks[(int)GameManager.Instance.EnemyInfo.Style].VersusScreenSprite;
        Matchmaking.OpponentInfo.TankLogoImage.sprite = Tanks[(int)GameManager.Instance.EnemyInfo.Style].TankLogoSprite;
        Matchmaking.OpponentInfo.TankNameText.text = Tanks[(int)GameManager.Instance.EnemyInfo.Style].TankName;
        Matchmaking.OpponentInfo.NameText.text = GameManager.Instance.EnemyInfo.Name;
        Matchmaking.OpponentInfo.LevelText.text = "<size=24>Level</size> <color=cyan>" + (GameManager.Instance.EnemyInfo.NumberOfUpgrades + 1) + "</color>";
    }

    public void PrepareTankInfoPanel()
    {
        TankInfo.CharacterImage.sprite = Tanks[CurrentHighLightedTank].TankInfoSprite;
        TankInfo.PowerUpImage.sprite = Tanks[CurrentHighLightedTank].TankPowerUpSprite;
        TankInfo.TankLogoImage.sprite = Tanks[CurrentHighLightedTank].TankLogoSprite;

        var data = new Dictionary<string, object>();
        data.Add(UIEvent.OpenedTankInfoWindow.ToString(), true);
        PlayfabManager.Instance.RaiseAnalyticsEvent(AnalyticsEvent.UI, data);

        // None, All and unlisted values leave the previous name and description text.
        switch (Tanks[CurrentHighLightedTank].TankPowerUp)
        {
            case PowerUpType.None:
                break;
            case PowerUpType.PowerShot:
                TankInfo.PowerUpName.text = "Scatter Shot";
                TankInfo.PowerUpDescription.text = "Shoot 5 bullets in an area.";
                break;
            case PowerUpType.Shield:
                TankInfo.PowerUpName.text = "Shield";
                TankInfo.PowerUpDescription.text = "Block and reflect the next hit.";
                break;
            case PowerUpType.TripleShot:
                TankInfo.PowerUpName.text = "Triple Shot";
                TankInfo.PowerUpDescription.text = "Shoot 3 bullets continuously.";
                break;
            case PowerUpType.Laser:
                TankInfo.PowerUpName.text = "Laser";
                TankInfo.PowerUpDescription.text = "Shoot a laser beam across the map.";
                break;
            case PowerUpType.All:
                break;
            default:
                break;
        }

        TankInfo.HealthInfoText.text = "Health : " + Tanks[CurrentHighLightedTank].HP.Modified;
        TankInfo.DamageInfoText.text = "Damage : " + Tanks[CurrentHighLightedTank].Damage.Modified;
        // Speed is shown times 100: 0.05 displays as 5.
        TankInfo.SpeedInfoText.text = "Speed : " + Tanks[CurrentHighLightedTank].Speed.Modified * 100f;
        TankInfo.AbilityPowerInfoText.text = "Ability Damage : " + Tanks[CurrentHighLightedTank].AbilityDamage.Modified;
    }

    public void PreparePostGamePanel()
    {
        UIManager.Instance.PostGameSelfInfo.ChatIcon.sprite = Tanks[(int)GameManager.Instance.SelfInfo.Style].CharacterChatSprite;
        UIManager.Instance.PostGameOpponentInfo.ChatIcon.sprite = Tanks[(int)GameManager.Instance.EnemyInfo.Style].CharacterChatSprite;
    }

    public int GetCurrentUpgradeLevel(int tankIndex, TankStatType type)
    {
        switch (type)
        {
            case TankStatType.None:
                break;
            case TankStatType.HitPoints:
                return Tanks[tankIndex].HP.UpgradeInfo.UpgradeLevel;
            case TankStatType.Damage:
                return Tanks[tankIndex].Damage.UpgradeInfo.UpgradeLevel;
            case TankStatType.Speed:
                return Tanks[tankIndex].Speed.UpgradeInfo.UpgradeLevel;
            case TankStatType.AbilityPower:
                return Tanks[tankIndex].AbilityDamage.UpgradeInfo.UpgradeLevel;
            default:
                break;
        }

        // Reached for None and any unlisted stat type.
        return 0;
    }

    public void OnSmartButtonPressed()
    {
        // An owned choice starts a game; otherwise the currency check opens either the purchase
        // confirmation or the buy panel.
        if (SmartButtonObject.IsOwned)
        {
            UIManager.Instance.OnUIEvent.Invoke(UIEventName.MAINMENU_TANK_SELECT_CLOSE);
            UIManager.Instance.OnPlayButtonPressed();
            GameManager.Instance.PlayGame();

            return;
        }

        // The check is given the button state, so the same call covers buying a tank and buying a
        // skin.
        if (PlayfabManager.Instance.Purchases.CheckForRequiredCurrency(CurrentHighLightedTank, CurrentSmartButtonState))
        {
            UIManager.Instance.OnUIEvent.Invoke(UIEventName.BUYCONFIRMATIONPANEL_ENTER);
        }
        else
        {
            UIManager.Instance.OnUIEvent.Invoke(UIEventName.BUY_ENTER);
        }
    }

    public void ResetTanksAndSkins()
    {
        // Drops any preview and restores the highlighted indices to the selected ones. The name
        // text is rewritten only when the tank changes, and UpdateTankStates then refreshes the
        // whole menu.
        if (CurrentHighlightedSkin != CurrentSelectedSkin)
        {
            CurrentHighlightedSkin = CurrentSelectedSkin;
        }

        if (CurrentHighLightedTank != CurrentSelectedTank)
        {
            CurrentHighLightedTank = CurrentSelectedTank;
            UIManager.Instance.TankNameText.text = Tanks[CurrentSelectedTank].TankName;
        }

        UpdateTankStates();
    }

    public void SendTankScrolledEvent()
    {
        // The flag is cleared only by ChangeSelectedTank when the highlighted tank changes.
        if (AlreadySentScrolledEvent) return;

        var data = new Dictionary<string, object>();
        data.Add(UIEvent.TankScrolled.ToString(), CurrentHighLightedTank);
        PlayfabManager.Instance.RaiseAnalyticsEvent(AnalyticsEvent.UI, data);

        AlreadySentScrolledEvent = true;
    }
}
