using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One gem pack entry showing its payout and cost.
/// </summary>
public class GemsPurchase : MonoBehaviour
{
	public Text Payout;

	public Text Cost;

	public IAPType Pack;

	public GemsPurchase()
	{
	}

	/// <summary>
	/// The buy button: this pack is the one being bought, and the store is asked for it.
	/// </summary>
	public void OnBuyPressed()
	{
		Singleton<PlayfabManager>.Instance.InAppPurchases.CurrentIAPType = this.Pack;
		Singleton<PlayPhoneManager>.Instance.PurchaseItem();
	}
}
