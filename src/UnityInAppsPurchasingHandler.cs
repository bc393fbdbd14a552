using System;

/// <summary>
/// The real-money gem purchases. The store (PlayPhoneManager) buys the pack named here, and
/// PlayFabPurchasesHandler.PurchaseValidated credits it.
/// </summary>
[Serializable]
public class UnityInAppsPurchasingHandler
{
    /// <summary>
    /// The gem pack being bought; None when no purchase is going on.
    /// </summary>
    public IAPType CurrentIAPType;
}
