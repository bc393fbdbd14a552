using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The highlighted tank's details, filled by TankManager.PrepareTankInfoPanel.
/// </summary>
public class TankInfoPanel : MonoBehaviour
{
    public Image CharacterImage;
    public Image PowerUpImage;
    public Image TankLogoImage;
    public Text PowerUpName;
    public Text PowerUpDescription;
    public Text HealthInfoText;
    public Text DamageInfoText;
    public Text SpeedInfoText;
    public Text AbilityPowerInfoText;
}
