using System.Collections.Generic;
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;
using System;
using PlayFab.Json;

[Serializable]
public class PlayFabInventoryHandler
{
	public PlayFabInventoryHandler()
	{
	}

	public void GetPlayerInventory(bool updateInstantly = true)
	{
		// The flag is stored on the instance and read only when the reply arrives. A second call
		// made before the first reply lands changes what both replies do.
		IsCurrencyUpdatedInstantly = updateInstantly;
		var request = new GetUserInventoryRequest();
		PlayFabClientAPI.GetUserInventory(request, OnInventoryReceived, OnInventoryFailed);
	}

	public void UpdateCurrency()
	{
		Singleton <UIManager>.Instance.CurrencyCountText.UpdateCurrency(Singleton<GameManager>.Instance.SelfInfo.Currency);
		Singleton <PlayfabManager>.Instance.PlayerData.UpdateSpecificUserData(PlayerDataType.WalletSize, Singleton<GameManager>.Instance.SelfInfo.Currency.ToString());
	}

	private void OnInventoryReceived(GetUserInventoryResult result)
	{
		// Only the "TC" currency is copied into SelfInfo.Currency. If the reply has no "TC" key,
		// Currency keeps its previous value and UpdateCurrency is not called.
		foreach (var item in result.VirtualCurrency)
		{
			if (item.Key == "TC")
			{
				Singleton<GameManager>.Instance.SelfInfo.Currency = item.Value;

				if (IsCurrencyUpdatedInstantly)
					UpdateCurrency();
			}
		}
		// Inventory items are passed on whether or not "TC" was present.
		Singleton<PlayfabManager>.Instance.ProcessInventoryResult(result.Inventory);
	}

	private void OnInventoryFailed(PlayFabError error)
	{
		Debug.Log("Inventory failed! Error message : " + error.ErrorMessage);
	}

	public void GetGameCatalog()
	{
		var request = new GetCatalogItemsRequest();

		PlayFabClientAPI.GetCatalogItems(request, OnCatalogReceived, OnCatalogFailed);
	}

	private void OnCatalogReceived(GetCatalogItemsResult result)
	{
		// Reset purchase catalog
		Singleton<PlayfabManager>.Instance.Purchases.Tanks.Clear();
		// Clearing before the loop makes a repeated fetch replace the lists rather than append to
		// them. A failed fetch leaves the previous lists untouched.
		Singleton<PlayfabManager>.Instance.Purchases.Skins.Clear();
		Singleton<PlayfabManager>.Instance.Purchases.CurrencyPacks.Clear();
		Singleton<PlayfabManager>.Instance.Purchases.AttachmentConsumables.Clear();
		// Loop through catalog
		foreach (var item in result.Catalog)
		{
			/// <summary>
			/// Store Tanks into a new tank item info
			/// </summary>
			if (item.ItemClass == "Tank")
			{
				// New Tank item catalog info
				var newTankInfo = new TankItemInfo();
				// Item ID
				newTankInfo.ID = item.ItemId;
				// Name
				newTankInfo.Name = item.DisplayName;
				// Description
				newTankInfo.Description = item.Description;
				// CustomData
				newTankInfo.CustomData = new Dictionary<string, string>();
				foreach (var custom in JsonWrapper.DeserializeObject<JsonObject>(item.CustomData))
				{
					newTankInfo.CustomData.Add(custom.Key, custom.Value.ToString());
				}
				// Prices
				foreach (var currencies in item.VirtualCurrencyPrices)
				{
					// Currency
					newTankInfo.Currency = currencies.Key;
					// Price
					newTankInfo.Price = currencies.Value;
				}

				// Parse CustomData to get its index
				var _customData = JsonWrapper.DeserializeObject<JsonObject>(item.CustomData);
				// "index" must exist and parse as an integer. Otherwise the exception stops the
				// whole catalog loop, and GameCatalogSuccessful is never reached.
				newTankInfo.TankIndex = int.Parse(_customData["index"].ToString());

				// Add to catalog
				Singleton<PlayfabManager>.Instance.Purchases.Tanks.Add(newTankInfo);
			}
			/// <summary>
			/// Store Skins into a new skin item info
			/// </summary>
			else if (item.ItemClass == "Skin")
			{
				// New Skin item catalog info
				var newSkinInfo = new SkinItemInfo();
				// Item ID
				newSkinInfo.ID = item.ItemId;
				// Name
				newSkinInfo.Name = item.DisplayName;
				// Description
				newSkinInfo.Description = item.Description;
				// CustomData
				newSkinInfo.CustomData = new Dictionary<string, string>();
				foreach (var custom in JsonWrapper.DeserializeObject<JsonObject>(item.CustomData))
				{
					newSkinInfo.CustomData.Add(custom.Key, custom.Value.ToString());
				}
				// Prices
				foreach (var currencies in item.VirtualCurrencyPrices)
				{
					// Currency
					newSkinInfo.Currency = currencies.Key;
					// Price
					newSkinInfo.Price = currencies.Value;
				}

				// Parse CustomData to get its index
				newSkinInfo.TankIndex = int.Parse(newSkinInfo.CustomData["tankIndex"]);
				// A skin needs both "tankIndex" and "skinIndex" as integers. A missing or
				// non-numeric value aborts the rest of the catalog.
				newSkinInfo.SkinIndex = int.Parse(newSkinInfo.CustomData["skinIndex"]);

				// Add to catalog
				Singleton<PlayfabManager>.Instance.Purchases.Skins.Add(newSkinInfo);
			}
			/// <summary>
			/// Store Currency Packs into a new Currency item info
			/// </summary>
			else if (item.ItemClass == "Currency")
			{
				// New Currency pack catalog info
				var newPackInfo = new CurrencyPackInfo();
				// Item ID
				newPackInfo.ID = item.ItemId;
				// Prices
				foreach (var currencies in item.VirtualCurrencyPrices)
				{
					// Currency
					newPackInfo.Currency = currencies.Key;
					// Price
					newPackInfo.RechargeAmount = currencies.Value;
				}

				// Pack size is matched by substring of ItemId in the order small, medium, large.
				// An ID matching none keeps the default Type but is still added.
				if (newPackInfo.ID.Contains("small"))
				{
					newPackInfo.Type = IAPType.SmallCurrency;
					// "F0" prints the amount without decimals, for example 250 gives "250".
					Singleton<UIManager>.Instance.GemsPanel.SmallGems.Payout.text = newPackInfo.RechargeAmount.ToString("F0");
				}
				else if (newPackInfo.ID.Contains("medium"))
				{
					newPackInfo.Type = IAPType.MediumCurrency;
					Singleton<UIManager>.Instance.GemsPanel.MediumGems.Payout.text = newPackInfo.RechargeAmount.ToString("F0");
				}
				else if (newPackInfo.ID.Contains("large"))
				{
					newPackInfo.Type = IAPType.LargeCurrency;
					Singleton<UIManager>.Instance.GemsPanel.LargeGems.Payout.text = newPackInfo.RechargeAmount.ToString("F0");
				}

				Singleton<PlayfabManager>.Instance.Purchases.CurrencyPacks.Add(newPackInfo);
			}
			/// <summary>
			/// Store Power-up items into a new base item info
			/// </summary>
			else if (item.ItemClass == "Powerup")
			{
				// New Base Catalog item catalog info
				var newBaseCatalogInfo = new BaseCatalogInfo();
				// Item ID
				newBaseCatalogInfo.ID = item.ItemId;
				// Name
				newBaseCatalogInfo.Name = item.DisplayName;
				// Description
				newBaseCatalogInfo.Description = item.Description;
				// Prices
				foreach (var currencies in item.VirtualCurrencyPrices)
				{
					// Currency
					newBaseCatalogInfo.Currency = currencies.Key;
					// Price
					newBaseCatalogInfo.Price = currencies.Value;
				}

				Singleton<PlayfabManager>.Instance.Purchases.AttachmentConsumables.Add(newBaseCatalogInfo);
			}
		}
		// This is reached only if every catalog item was processed without an exception.
		Singleton<PlayfabManager>.Instance.GameCatalogSuccessful();
	}


	private void OnCatalogFailed(PlayFabError error)
	{
		Debug.Log("Inventory failed! Error message : " + error.ErrorMessage);
	}

	/// <summary>
	/// Set by GetPlayerInventory and read in OnInventoryReceived.
	/// </summary>
	private bool IsCurrencyUpdatedInstantly;
}
