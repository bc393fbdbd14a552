using System;
using System.Collections.Generic;
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;

/// <summary>
/// Buys the catalog's items with gems ("TC") and credits gems: match, quest and ad rewards and the gem packs bought
/// for money. The lists are filled from the catalog by PlayFabInventoryHandler.
/// </summary>
[Serializable]
public class PlayFabPurchasesHandler
{
    public List<TankItemInfo> Tanks = new List<TankItemInfo>();
    public List<SkinItemInfo> Skins = new List<SkinItemInfo>();
    public List<CurrencyPackInfo> CurrencyPacks = new List<CurrencyPackInfo>();
    public List<BaseCatalogInfo> AttachmentConsumables = new List<BaseCatalogInfo>();

    #region Purchases
    /// <summary>
    /// Whether the player has the gems for the highlighted tank or skin; if not, the reason is kept for the ad offer.
    /// </summary>
    public bool CheckForRequiredCurrency(int tankIndex, SmartButtonState state)
    {
        bool isSkin = state == SmartButtonState.BuySkin;
        int skinIndex = Singleton<TankManager>.Instance.CurrentHighlightedSkin;
        BaseCatalogInfo item = isSkin ? Skins.Find(skin => skin.TankIndex == tankIndex && skin.SkinIndex == skinIndex) : Tanks.Find(tank => tank.TankIndex == tankIndex);
        if (Singleton<GameManager>.Instance.SelfInfo.Currency >= item.Price)
        {
            return true;
        }
        Singleton<UnityAdsHandler>.Instance.InsufficientGemsReason = isSkin ? InsufficientGemsType.Skin : InsufficientGemsType.Tank;
        return false;
    }

    /// <param name="tankIndex">The tank's index in TankManager.Tanks</param>
    public void PurchaseTank(int tankIndex)
    {
        PurchaseItem(Tanks.Find(tank => tank.TankIndex == tankIndex), TransactionType.Tank, InsufficientGemsType.Tank);
    }

    /// <param name="indexInSkins">The skin's index in Skins</param>
    public void PurchaseSkin(int indexInSkins)
    {
        PurchaseItem(Skins[indexInSkins], TransactionType.Skin, InsufficientGemsType.Skin);
    }

    /// <summary>
    /// Bought during the attachment choice, so no processing panel; EquipAttachments already took the gems off its display.
    /// </summary>
    public void PurchaseAttachment()
    {
        BaseCatalogInfo attachment = AttachmentConsumables[0];
        PlayFabClientAPI.PurchaseItem(new PurchaseItemRequest { ItemId = attachment.ID, Price = (int)attachment.Price, VirtualCurrency = attachment.Currency }, result =>
        {
            Singleton<GameManager>.Instance.SelfInfo.Currency -= (int)attachment.Price;
            Singleton<PlayfabManager>.Instance.Inventory.UpdateCurrency();
        }, error =>
        {
            // Not paid for, so not played with
            Singleton<GameManager>.Instance.ChosenAttachment = StatAttachments.None;
            OnPurchaseFailed(error, InsufficientGemsType.Attachment, false);
        });
    }

    void PurchaseItem(BaseCatalogInfo item, TransactionType type, InsufficientGemsType reason)
    {
        Singleton<UIManager>.Instance.CurrentTransactionType = type;
        Singleton<UIManager>.Instance.OnUIEvent.Invoke(UIEventName.PROCESSING_ENTER);
        PlayFabClientAPI.PurchaseItem(new PurchaseItemRequest { ItemId = item.ID, Price = (int)item.Price, VirtualCurrency = item.Currency }, result =>
        {
            // The inventory refresh marks the item owned and updates the gems
            Singleton<PlayfabManager>.Instance.Inventory.GetPlayerInventory(true);
            Singleton<UIManager>.Instance.OnUIEvent.Invoke(UIEventName.PROCESSING_SUCCEEDED);
            if (type == TransactionType.Tank && Singleton<FTUEManager>.Instance.CurrentFTUEState == FTUEState.TankPurchase)
            {
                Singleton<FTUEManager>.Instance.ChangeFTUEState(FTUEState.FirstOnlineGame);
            }
        }, error => OnPurchaseFailed(error, reason, true));
    }

    void OnPurchaseFailed(PlayFabError error, InsufficientGemsType reason, bool showProcessing)
    {
        Debug.Log("Purchase failed! Error message : " + error.ErrorMessage);
        if (error.Error == PlayFabErrorCode.InsufficientFunds)
        {
            Singleton<UnityAdsHandler>.Instance.InsufficientGemsReason = reason;
        }
        if (showProcessing)
        {
            Singleton<UIManager>.Instance.OnUIEvent.Invoke(UIEventName.PROCESSING_FAILED);
        }
    }

    /// <summary>
    /// Removes a gem pack left in the inventory once its gems are granted.
    /// </summary>
    public void ConsumeItem(string itemInstanceId)
    {
        PlayFabClientAPI.ConsumeItem(new ConsumeItemRequest { ItemInstanceId = itemInstanceId, ConsumeCount = 1 }, result => Debug.Log("Consumed item " + itemInstanceId),
            error => Debug.Log("Consume failed! Error message : " + error.ErrorMessage));
    }
    #endregion

    #region Gems
    /// <summary>
    /// Match and name rewards. A match reward gets the booster's extra gems while it is active, and counts towards the
    /// post-game ad offer.
    /// </summary>
    public void AddVirtualCurrency(int amount)
    {
        if (Singleton<GameManager>.Instance.HasGameStarted)
        {
            if (Singleton<PlayfabManager>.Instance.PlayerData.IsBuffActive)
            {
                amount += Singleton<PlayfabManager>.Instance.TitleData.GemsEarnedOnBuff;
            }
            Singleton<GameManager>.Instance.TotalNumberOfGemsEarnedInSession += amount;
        }
        AddCurrency(amount, TransactionType.None);
    }

    public void AddQuestsCurrency(int amount)
    {
        AddCurrency(amount, TransactionType.Quests);
    }

    public void AddAdsCurrency(int amount)
    {
        AddCurrency(amount, TransactionType.Ads);
    }

    /// <summary>
    /// The store has been paid for the gem pack that InAppPurchases.CurrentIAPType names.
    /// </summary>
    public void PurchaseValidated()
    {
        UnityInAppsPurchasingHandler inAppPurchases = Singleton<PlayfabManager>.Instance.InAppPurchases;
        CurrencyPackInfo pack = CurrencyPacks.Find(item => item.Type == inAppPurchases.CurrentIAPType);
        inAppPurchases.CurrentIAPType = IAPType.None;
        AddCurrency((int)pack.RechargeAmount, TransactionType.Gems);
    }

    /// <summary>
    /// Credits "TC"; any type but None shows the processing panel, which then plays that transaction's reward.
    /// </summary>
    void AddCurrency(int amount, TransactionType type)
    {
        bool showProcessing = type != TransactionType.None;
        if (showProcessing)
        {
            Singleton<UIManager>.Instance.CurrentTransactionType = type;
            Singleton<UIManager>.Instance.OnUIEvent.Invoke(UIEventName.PROCESSING_ENTER);
        }
        PlayFabClientAPI.AddUserVirtualCurrency(new AddUserVirtualCurrencyRequest { VirtualCurrency = "TC", Amount = amount }, result =>
        {
            Singleton<GameManager>.Instance.SelfInfo.Currency = result.Balance;
            Singleton<PlayfabManager>.Instance.Inventory.UpdateCurrency();
            if (showProcessing)
            {
                Singleton<UIManager>.Instance.OnUIEvent.Invoke(UIEventName.PROCESSING_SUCCEEDED);
            }
        }, error =>
        {
            Debug.Log("Adding gems failed! Error message : " + error.ErrorMessage);
            if (showProcessing)
            {
                Singleton<UIManager>.Instance.OnUIEvent.Invoke(UIEventName.PROCESSING_FAILED);
            }
        });
    }
    #endregion
}
