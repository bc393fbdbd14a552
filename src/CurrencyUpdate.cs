using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The gem count shown in the menus.
/// </summary>
public class CurrencyUpdate : MonoBehaviour
{
    public Text CountText;

    public void UpdateCurrency(int amount)
    {
        CountText.text = amount.ToString();
    }
}
