/*
 * Drives the attachment pick screen. ShowAllAttachments snapshots the player's currency and
 * enables the health, damage and speed buttons if it covers the price. Each Chosen handler locks
 * all three buttons, plays the exit animation of the other two, records the pick in GameManager
 * and asks PlayfabManager to buy it. All three use the price of the first AttachmentConsumables
 * entry, and Update shows the GameManager countdown plus the local gem count.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EquipAttachments : Singleton<EquipAttachments>
{
	public Text GemsText;

	public int SelfGemsAmount;

	public Image TimerImage;

	public Text TimerText;

	public List<Text> AttachmentsCostTexts;

	public Button HealthUpgradeButton;

	public AnimateUI HealthUpgradeExitAnim;

	public Button DamageUpgradeButton;

	public AnimateUI DamageUpgradeExitAnim;

	public Button SpeedUpgradeButton;

	public AnimateUI SpeedUpgradeExitAnim;

	/// <summary>
	/// Gates the timer display in Update; set by ShowAllAttachments and cleared by
	/// HideAllAttachments.
	/// </summary>
	private bool IsShowing;

	public EquipAttachments()
	{
	}

	public void ShowAllAttachments()
	{
		this.IsShowing = true;
		// Local copy of the currency: later deductions change only this displayed number, while
		// the purchase goes through PlayfabManager.
		this.SelfGemsAmount = Singleton<GameManager>.Instance.SelfInfo.Currency;
		this.HealthUpgradeButton.gameObject.SetActive(true);
		this.DamageUpgradeButton.gameObject.SetActive(true);
		this.SpeedUpgradeButton.gameObject.SetActive(true);
		// Clears any earlier pick so GameManager holds no attachment until a button is pressed.
		Singleton<GameManager>.Instance.ChosenAttachment = StatAttachments.None;
		// The balance and the price, cast through ulong, are compared as long. For example, 40
		// gems against a price of 50 disables all three buttons.
		if ((long)this.SelfGemsAmount >= (long)((ulong)Singleton<PlayfabManager>.Instance.Purchases.AttachmentConsumables[0].Price))
		{
			this.HealthUpgradeButton.interactable = true;
			this.DamageUpgradeButton.interactable = true;
			this.SpeedUpgradeButton.interactable = true;
		}
		else
		{
			this.HealthUpgradeButton.interactable = false;
			this.DamageUpgradeButton.interactable = false;
			this.SpeedUpgradeButton.interactable = false;
		}
		foreach (Text attachmentsCostText in this.AttachmentsCostTexts)
		{
			attachmentsCostText.text = Singleton<PlayfabManager>.Instance.Purchases.AttachmentConsumables[0].Price.ToString();
		}
	}

	public void HealthUpgradeChosen()
	{
		// Locking all buttons first means further presses on this screen are ignored.
		this.HealthUpgradeButton.interactable = false;
		this.DamageUpgradeButton.interactable = false;
		this.SpeedUpgradeButton.interactable = false;
		this.DamageUpgradeExitAnim.PlayInAnimation();
		this.SpeedUpgradeExitAnim.PlayInAnimation();
		// Deducted locally so the gems text drops at once; for example, 120 gems and a price of 50
		// show 70.
		this.SelfGemsAmount = this.SelfGemsAmount - (int)Singleton<PlayfabManager>.Instance.Purchases.AttachmentConsumables[0].Price;
		Singleton<GameManager>.Instance.ChosenAttachment = StatAttachments.Health;
		Singleton<PlayfabManager>.Instance.PurchaseAttachment();
	}

	public void DamageUpgradeChosen()
	{
		this.DamageUpgradeButton.interactable = false;
		this.HealthUpgradeButton.interactable = false;
		this.SpeedUpgradeButton.interactable = false;
		this.HealthUpgradeExitAnim.PlayInAnimation();
		this.SpeedUpgradeExitAnim.PlayInAnimation();
		this.SelfGemsAmount = this.SelfGemsAmount - (int)Singleton<PlayfabManager>.Instance.Purchases.AttachmentConsumables[0].Price;
		Singleton<GameManager>.Instance.ChosenAttachment = StatAttachments.Damage;
		Singleton<PlayfabManager>.Instance.PurchaseAttachment();
	}

	public void SpeedUpgradeChosen()
	{
		this.SpeedUpgradeButton.interactable = false;
		this.HealthUpgradeButton.interactable = false;
		this.DamageUpgradeButton.interactable = false;
		this.HealthUpgradeExitAnim.PlayInAnimation();
		this.DamageUpgradeExitAnim.PlayInAnimation();
		this.SelfGemsAmount = this.SelfGemsAmount - (int)Singleton<PlayfabManager>.Instance.Purchases.AttachmentConsumables[0].Price;
		Singleton<GameManager>.Instance.ChosenAttachment = StatAttachments.Speed;
		Singleton<PlayfabManager>.Instance.PurchaseAttachment();
	}

	public void HideAllAttachments()
	{
		this.IsShowing = false;
		this.HealthUpgradeExitAnim.PlayInAnimation();
		this.DamageUpgradeExitAnim.PlayInAnimation();
		this.SpeedUpgradeExitAnim.PlayInAnimation();
	}

	private void Update()
	{
		if (this.IsShowing)
		{
			// Fill is the remaining time over the total, so 3.2 of 10 seconds gives 0.32. The text
			// rounds up, so it shows 4.
			this.TimerImage.fillAmount = Singleton<GameManager>.Instance.CurrentAttachmentTime / Singleton<GameManager>.Instance.AttachmentSelectionTime;
			this.TimerText.text = Mathf.CeilToInt(Singleton<GameManager>.Instance.CurrentAttachmentTime).ToString();
		}
		// Written every frame, even when hidden, so a deduction shows on the next frame.
		this.GemsText.text = this.SelfGemsAmount.ToString();
	}
}
