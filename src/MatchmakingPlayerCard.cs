using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One player's card on the versus screen.
/// </summary>
public class MatchmakingPlayerCard : MonoBehaviour
{
    public Image CharacterImage;
    public Image TankLogoImage;
    public Text TankNameText;
    public Text NameText;
    public Text LevelText;
}
