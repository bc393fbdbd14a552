using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One stat on the upgrade screen: its value, level and cost, and the button that buys a level.
/// </summary>
public class TankUpgradeBar : MonoBehaviour
{
    public TankStatType StatType;
    public Text ValueText;
    public Text LevelText;
    public Text CostText;
    public Button UpgradeButton;
    bool enoughCurrency;

    public void UpdateData(bool enoughCurrency, bool interactable, float upgradeCost, float currentValue, float perUpgradeIncrease, float startValue, int currentUpgradeLevel)
    {
        this.enoughCurrency = enoughCurrency;
        UpgradeButton.interactable = interactable && currentUpgradeLevel < Singleton<TankManager>.Instance.MaximumStatUpgradeLevel;
        ValueText.text = currentValue + " (+" + perUpgradeIncrease + ")";
        LevelText.text = "Level " + (currentUpgradeLevel + 1);
        CostText.text = Mathf.CeilToInt(upgradeCost).ToString();
    }

    /// <summary>
    /// Buys a level of this stat for the highlighted tank, or offers gems when they are short.
    /// </summary>
    public void OnUpgradePressed()
    {
        if (!UpgradeButton.interactable) return;
        if (!enoughCurrency)
        {
            Singleton<UnityAdsHandler>.Instance.InsufficientGemsReason = InsufficientGemsType.Upgrade;
            Singleton<UIManager>.Instance.OnInsufficientCoinsEnter();
            return;
        }
        Singleton<PlayfabManager>.Instance.PurchaseUpgrade(Singleton<TankManager>.Instance.CurrentHighLightedTank, StatType);
    }
}
