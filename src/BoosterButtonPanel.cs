using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main menu's booster button: it opens the booster panel while no boost is running.
/// </summary>
public class BoosterButtonPanel : MonoBehaviour
{
    public Button BoosterButton;
    public BuffTimerLabel BuffTimer;

    public void ChangeBuffButtonState(bool available)
    {
        BoosterButton.interactable = available;
    }

    public void OnBoosterButtonPressed()
    {
        if (BoosterButton.interactable)
        {
            Singleton<UIManager>.Instance.OnUIEvent(UIEventName.BOOSTER_PANEL_ENTER);
        }
    }
}
