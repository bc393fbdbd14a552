using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The upgrade screen: one bar a stat, filled by TankManager.PrepareUpgrade.
/// </summary>
public class TankUpgradePanel : MonoBehaviour
{
    public Image TankLogo;
    public TankUpgradeBar HealthBar;
    public TankUpgradeBar DamageBar;
    public TankUpgradeBar SpeedBar;
    public TankUpgradeBar AbilityPowerBar;
}
