using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One gem pack entry showing its payout and cost.
/// </summary>
public class GemsPurchase : MonoBehaviour
{
	public Text Payout;

	public Text Cost;

	public GemsPurchase()
	{
	}
}
