using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The garage's play-or-buy button: "Play" for an owned tank and skin, the price otherwise.
/// TankManager.OnSmartButtonPressed handles the press.
/// </summary>
public class SmartButton : MonoBehaviour
{
    public Text Label;
    public bool IsOwned;

    public void SetOwned()
    {
        IsOwned = true;
        Label.text = "Play";
    }

    public void SetCost(bool isTank, uint price)
    {
        IsOwned = false;
        Label.text = (isTank ? "Buy tank: " : "Buy skin: ") + price;
    }
}
