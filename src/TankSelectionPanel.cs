using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The garage's stat bars and buttons for the highlighted tank.
/// </summary>
public class TankSelectionPanel : MonoBehaviour
{
    public FillFollow HPBar;
    public FillFollow DamageBar;
    public FillFollow SpeedBar;
    public FillFollow AbilityDamageBar;
    public Image TankLogoImage;
    public Button UpgradeButton;
    public Text TankNotOwnedText;
    public Button CloseButton;
}
