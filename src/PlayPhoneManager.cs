/*
 * Connects the PlayPhone plugin to the game's currency purchases. InitializePlayPhone subscribes
 * every plugin and billing callback and then calls Init. PurchaseItem turns the purchase type held
 * by PlayfabManager into a store product request. A successful purchase is reported to
 * PlayfabManager for validation and then consumed by its order id, while errors and cancellations
 * reset the shared purchase type to None.
 */
using UnityEngine;

public class PlayPhoneManager : Singleton<PlayPhoneManager>
{
	public void InitializePlayPhone ()
	{
		// Handlers are attached before Init so that an early init or billing callback has a
		// listener. Each call to this method adds another subscription of every handler.
		PlayPhone.Plugin.OnInit += InitSuccess;
		PlayPhone.Plugin.OnInitError += InitError;
		
		PlayPhone.Billing.OnSuccess += BillingSuccess;
		PlayPhone.Billing.OnError += BillingError;
		PlayPhone.Billing.OnCancel += BillingCancel;
		PlayPhone.Billing.OnConsumeSuccess += ConsumeSuccess;
		PlayPhone.Billing.OnConsumeError += ConsumeError;

		PlayPhone.Plugin.Init();
	}
	
	public void PurchaseItem ()
	{
		// Only the three currency sizes start a purchase. None, or any other type, falls through
		// with no request.
		switch (Singleton<PlayfabManager>.Instance.InAppPurchases.CurrentIAPType)
		{
		case IAPType.SmallCurrency:
			PlayPhone.Billing.Purchase("war_tanks_currency_small_google");
			break;
		case IAPType.MediumCurrency:
			PlayPhone.Billing.Purchase("war_tanks_currency_medium_google");
			break;
		case IAPType.LargeCurrency:
			PlayPhone.Billing.Purchase("war_tanks_currency_large_google");
			break;
		}
		return;
	}
	
	void OnApplicationQuit ()
	{
	}
	
	private void InitSuccess ()
	{
		PlayPhone.Plugin.ShowIcon();
		
		Debug.Log("Play Phone Init Success");
	}

	void OnApplicationPause (bool pauseStatus) {
		// Tracking is decremented when the app goes to the background and incremented when it
		// resumes.
		if (pauseStatus)
			PlayPhone.Plugin.DecrementTracking();
		else
			PlayPhone.Plugin.IncrementTracking();
	}

	private void InitError(string error)
	{
		Debug.Log("Play Phone Init Error : " + error);
	}
	
	private void BillingSuccess(PlayPhone.Billing.PurchaseDetails details)
	{
		Debug.Log("Purchased: " + details.Name);
		// Validation is reported before the order is consumed, and the consume result only reaches
		// the log callbacks.
		Singleton<PlayfabManager>.Instance.Purchases.PurchaseValidated();
		PlayPhone.Billing.Consume(details.OrderId);
	}
	
	private void BillingError(string error)
	{
		Debug.Log("Play Phone Billing Error : " + error);
		// With the type cleared, a later PurchaseItem call requests nothing until a new type is
		// chosen.
		Singleton<PlayfabManager>.Instance.InAppPurchases.CurrentIAPType = IAPType.None;
	}
	
	private void BillingCancel()
	{
		Debug.Log("Play Phone Billing Cancelled");
		Singleton<PlayfabManager>.Instance.InAppPurchases.CurrentIAPType = IAPType.None;
	}
	
	private void ConsumeSuccess(string orderId)
	{
		Debug.Log("Consumed: " + orderId);
	}
	
	private void ConsumeError(string orderId, string error)
	{
		Debug.Log("Error: " + error);
	}
}
