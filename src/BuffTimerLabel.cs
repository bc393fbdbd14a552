using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The booster button's time left ("mm:ss") or "Available".
/// </summary>
public class BuffTimerLabel : MonoBehaviour
{
    public Text Label;

    public void SetMessage(string message)
    {
        Label.text = message;
    }
}
