using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One player's side of the post-game screen, filled by GameManager and TankManager.
/// </summary>
public class PostGameInfoPanel : MonoBehaviour
{
    public Text Name;
    public Text TankLevelText;
    public Text GemsText;
    public Text TrophyText;
    public Text ScoreText;
    public Text MessageText;
    public Text AttachmentDescriptionText;
    public Image AttachmentImage;
    public Image ChatIcon;
}
