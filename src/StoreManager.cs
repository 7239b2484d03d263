/*
 * Runs the in-game store screen. It shows and hides the shop, starts real-money purchases through
 * InAppPurchasesManager and coin purchases through a confirmation popup, and grants the bought
 * items. Start subscribes to the purchase manager's events, so InAppPurchasesManager.Instance must
 * exist by then. The success callback only queues receipts, and Update later drains that queue
 * into inventory items or coins. The UI names the selected item through CurrentPotentialBuyInfo,
 * and ForceUnselect is a flag that this class raises and UpgradeGroup clears after deselecting its
 * buttons.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoreManager : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake, so the getter returns null until a StoreManager has woken, and the most
	/// recently woken one wins.
	/// </summary>
	private static StoreManager _instance = null;

	public static StoreManager Instance
	{
		get
		{
			return _instance;
		}
	}

	private const string kAnalitycsRealPurchaseTag  = "StoreRealPurchase";
	private const string kAnalitycsVirtualPurchaseTag  = "StoreVirtualPurchase";

	public GameObject DoublonButton;
	public GameObject InputMask;

	public GameObject[] DebugButton;

	public GameObject ScrollPanelObject;
	public GameObject Shop;

	public UIButton CoinDoublerBtn;

	/// <summary>
	/// Stops BuyObject from starting a second purchase. It is set there and cleared by the purchase
	/// callbacks or by either popup button.
	/// </summary>
	private bool _isPurchasing = false;
	/// <summary>
	/// Filled by ItemPurchaseSucceeded and emptied by Update, so item granting happens inside the
	/// frame loop rather than inside the event callback.
	/// </summary>
	private List<PurchaseReceipt> _receiptsToProcess = new List<PurchaseReceipt>();

	/// <summary>
	/// Store key of the selected item. Null means nothing is selected, and then both BuyObject and
	/// BuyVirtualObject do nothing.
	/// </summary>
	private string _currentPotentialBuyInfo = null;
	/// <summary>
	/// Set to true only inside OnClickClaim. Update reads it and adds no coins for a currency-pack
	/// receipt while it is true.
	/// </summary>
	private bool _claimMode = false;
	/// <summary>
	/// Raised after a purchase or a failed coin check. UpgradeGroup.Update clears it and deselects
	/// every button in its group.
	/// </summary>
	private bool _forceUnselect = false;

	public bool Claim
	{
		get
		{
			return _claimMode;
		}
		set
		{
			_claimMode = value;
		}
	}

	public bool ForceUnselect
	{
		get
		{
			return _forceUnselect;
		}
		set
		{
			_forceUnselect = value;
		}
	}

	/// <summary>
	/// Write-only. The store UI sets it when an item is picked, and the buy methods clear it once
	/// the selection should end.
	/// </summary>
	public string CurrentPotentialBuyInfo
	{
		set
		{
			_currentPotentialBuyInfo = value;
		}
	}

	void Awake()
	{
		_instance = this;

		// Every debug button starts hidden, which keeps ClickDebugFreeCoin unreachable unless
		// something re-enables a button.
		foreach( GameObject g in DebugButton )
		{
			g.SetActive(false);
		}
	}

	void Start()
	{
		GetComponent<UIPanel>().alpha = 1;

		// Add callback function
		InAppPurchasesManager.Instance.OnPurchaseSucceeded += new InAppPurchasesManager.OnPurchaseSucceededHandler(ItemPurchaseSucceeded);
		InAppPurchasesManager.Instance.OnPurchaseCancelled += new InAppPurchasesManager.OnPurchaseCancelledHandler(ItemPurchaseCancelled);
		InAppPurchasesManager.Instance.OnPurchaseFailed += new InAppPurchasesManager.OnPurchaseFailedHandler(ItemPurchaseFailed);
		InAppPurchasesManager.Instance.OnGetItemsSucceeded += new InAppPurchasesManager.OnGetItemsSucceededHandler(GetItemsSucceeded);
		InAppPurchasesManager.Instance.OnGetItemsFailed += new InAppPurchasesManager.OnGetItemsFailedHandler(GetItemsFailed);
		InAppPurchasesManager.Instance.OnRetrieveCompletedTransactionsFinished += new InAppPurchasesManager.OnRetrieveCompletedTransactionsFinishedHandler(RestorePurchasesSucceeded);
		InAppPurchasesManager.Instance.OnRetrieveCompletedTransactionsFailed += new InAppPurchasesManager.OnRetrieveCompletedTransactionsFailedHandler(RestorePurchasesFailed);

		// The panel alpha is forced to 1 but the shop itself is hidden, so the store stays closed
		// until Open is called.
		Visible = false;
	}

	void Update()
	{
		// Works from the end of the list so RemoveAt never shifts the remaining entries, which
		// means the newest receipt is granted first. A receipt whose server key has no store entry
		// is dropped with no grant and no analytics.
		while (_receiptsToProcess.Count > 0)
		{
			int index = _receiptsToProcess.Count - 1;
			PurchaseReceipt receipt = _receiptsToProcess[index];
			StoreData.StoreItemData DBStore = DB.Instance.StoreData.GetStoreItemDataByServerKey(receipt.ItemId);
			if (DBStore != null)
			{
				Analytics.Instance.LogRealPurchaseSuccess(kAnalitycsRealPurchaseTag);
				PlayHavenEvents.Instance.TrackProductPurchaseRequest(receipt, PlayHavenEvents.PurchaseResolution.Successful);

				PlayerProfile.Instance.DidBuyIAP = true;

				// A nonzero MaxQuantity marks a stackable item with a cap. For example, with
				// MaxQuantity 1 and none owned, one item is added, and once one is owned further
				// receipts add nothing. A zero MaxQuantity marks a currency pack, where Price is
				// the number of coins granted.
				if (DBStore.MaxQuantity != 0)
				{
					if (PlayerProfile.Instance.NumberOfOwnedItems(Extensions.ToEnum<StoreData.StoreItemEnum>(DBStore.ItemTypeEnum)) < DBStore.MaxQuantity)
					{
						ConsumableItem item = new ConsumableItem();
						item.ItemName = Extensions.ToEnum<StoreData.StoreItemEnum>(DBStore.ItemTypeEnum);

						PlayerProfile.Instance.AddItemToInventory(item);
						if (item.ItemName == StoreData.StoreItemEnum.CoinBundle_CoinDoubler)
						{
							// Once the coin doubler is owned its button is disabled, which matches
							// the owned-count rule in Open.
							CoinDoublerBtn.isEnabled = false;
						}
					}
				}
				else
				{
					if (DBStore.Price != 0 && !Claim)
					{
						PlayerProfile.Instance.AddVirtualCurrency(DBStore.Price, false);
					}
				}
			}
			// The receipt is removed whether or not anything was granted, so the loop always ends.
			_receiptsToProcess.RemoveAt(index);
		}
	}

	void LateUpdate()
	{
		// The Escape key is only handled while the shop is visible, and it goes through
		// MenuManager.OnBack instead of calling Close directly.
		if (Visible)
		{
			if (Input.GetKeyUp(KeyCode.Escape))
			{
				MenuManager.Instance.OnBack();
			}
		}
	}

	/// <summary>
	/// Reads activeInHierarchy, so it reports false while any parent of Shop is inactive, even
	/// right after being set to true.
	/// </summary>
	public bool Visible
	{
		get
		{
			return Shop.activeInHierarchy;
		}

		set
		{
			Shop.SetActive(value);
		}
	}

	[System.Serializable]
	public class StoreIndividualItem
	{
		public string ShopItemName;
		public UILabel UITitle;
	}

	public void Open()
	{
		// Ending the timed event before starting it again stops any timing left open from an
		// earlier visit, so each open starts a fresh measurement.
		Analytics.Instance.LogTimedEventEnd("StoreMenu");
		DoublonButton.SetActive(false);
		InputMask.SetActive(false);
		Analytics.Instance.LogTimedEventStart("StoreMenu");

		PlayHavenEvents.Instance.DoRequest("shop_screen");
		PlayHavenEvents.Instance.DoRequest("iap_screen");

		Visible = true;

		// Enabled only while the player owns no coin doubler.
		CoinDoublerBtn.isEnabled = (PlayerProfile.Instance.NumberOfOwnedItems(StoreData.StoreItemEnum.CoinBundle_CoinDoubler) <= 0);

		MenuManager.Instance.HideCurrentMenu(true);
		// Scrolls to the origin at speed 1000. Callers that need another section start a second
		// spring afterwards, and that one takes over.
		SpringPanel.Begin(ScrollPanelObject, new Vector3(0f, 0f, 0f), 1000f);
	}

	public void Close()
	{
		Visible = false;

		MenuManager.Instance.HideCurrentMenu(false);
	}

	public void OpenCoinPacks()
	{
		// The speed is chosen before Open makes the shop visible. If the shop is already showing,
		// it scrolls slowly at 10; if it is opening now, it jumps at 1000.
		float speed = Visible ? 10f : 1000f;
		Open();
		SpringPanel.Begin(ScrollPanelObject, new Vector3(0f, 2233f, 0f), speed);
	}

	public void OpenUpgrades()
	{
		Open();
		SpringPanel.Begin(ScrollPanelObject, new Vector3(0f, 0f, 0f), 100f);
	}

	public void OpenConsumables()
	{
		Open();
		SpringPanel.Begin(ScrollPanelObject, new Vector3(0f, 1405f, 0f), 100f);
	}

	public void RestorePurchases()
	{
		// The outcome arrives later through the restore events subscribed in Start.
		InAppPurchasesManager.Instance.RetrieveCompletedTransactions();
	}

	/// <summary>
	/// Takes one of two paths. An item with a server key is bought with real money, with the result
	/// delivered through the purchase callbacks. Any other item is bought with coins after a Yes/No
	/// popup. boughtCallback runs only on the coin path, after Yes.
	/// </summary>
	public void BuyObject(System.Action boughtCallback = null)
	{
		if (!_isPurchasing && _currentPotentialBuyInfo != null)
		{
			_isPurchasing = true;

			StoreData.StoreItemData DBStore = DB.Instance.StoreData.GetStoreItemData(_currentPotentialBuyInfo);
			// On the real-money path the selection is cleared and ForceUnselect raised at once,
			// while _isPurchasing stays true until a success, failure or cancel callback arrives.
			if (!string.IsNullOrEmpty(DBStore.ServerKey))
			{
				StoreItem item = InAppPurchasesManager.Instance.GetItemInfo(DBStore.ServerKey);
				// The purchase-start analytics are logged only when the platform returned item
				// info with a price and currency. The purchase itself is requested either way.
				if (item != null)
				{
					string menuChannel = "StoreMenu";
					if (MenuManager.Instance.CurrentMenuName == "ItemSelect")
					{
						menuChannel = "ItemSelectMenu";
					}
					Analytics.Instance.LogRealPurchaseStart(kAnalitycsRealPurchaseTag, item.ItemId, item.Price, item.CurrencySymbol, menuChannel);
				}

				InAppPurchasesManager.Instance.PurchaseItem(DBStore.ServerKey);
				
				_currentPotentialBuyInfo = null;

				_forceUnselect = true;
			}
			else
			{
				string text;
				// Upgrades show the next level's price, which is the owned count plus 1. For
				// example, with 2 owned the popup shows Upgrade[3].CostCoin. Costumes and plain
				// items show Price.
				if (DBStore.Upgrade != null && DBStore.Upgrade.Length > 0)
				{
					text = string.Format(SellariaLocalization.Instance.GetValue("Popup_BuyConfirm_Upgrade_Body"), SellariaLocalization.Instance.GetValue(DBStore.TitleName), DBStore.Upgrade[PlayerProfile.Instance.NumberOfOwnedItems(Extensions.ToEnum<StoreData.StoreItemEnum>(_currentPotentialBuyInfo)) + 1].CostCoin);
				}
				else if (!string.IsNullOrEmpty(DBStore.CostumeID))
				{
					text = string.Format(SellariaLocalization.Instance.GetValue("Popup_BuyConfirm_Costume_Body"), SellariaLocalization.Instance.GetValue(DBStore.TitleName), DBStore.Price);
				}
				else
				{
					text = string.Format(SellariaLocalization.Instance.GetValue("Popup_BuyConfirm_Body"), SellariaLocalization.Instance.GetValue(DBStore.TitleName), DBStore.Price);
				}

				// The Yes action captures DBStore. _currentPotentialBuyInfo is still set at this
				// point, and BuyVirtualObject depends on it. Both buttons clear _isPurchasing.
				PopupManager.Instance.ShowPopup(SellariaLocalization.Instance.GetValue("Popup_BuyConfirm_Title"), text, SellariaLocalization.Instance.GetValue("Common_Yes"), () =>
				                                {
					BuyVirtualObject(DBStore);
					_isPurchasing = false;
					if (boughtCallback != null)
					{
						boughtCallback();
					}
				}, SellariaLocalization.Instance.GetValue("Common_No"), () =>
				                                {
					_isPurchasing = false;
				},
				                                null, null);
			}
		}
	}

	/// <summary>
	/// Expects _currentPotentialBuyInfo to still name the item that DBStore was looked up from,
	/// because its enum is parsed again from that key.
	/// </summary>
	private void BuyVirtualObject(StoreData.StoreItemData DBStore)
	{
		if (_currentPotentialBuyInfo != null)
		{
			int cost = DBStore.Price;

			// Example: with 5 upgrade entries and 2 owned, the level is 3, which is below 5, so
			// the cost is Upgrade[3].CostCoin. Once the level reaches the array length, the cost
			// falls back to Price.
			if (DBStore.Upgrade != null && DBStore.Upgrade.Length > 0)
			{
				int upgradeLevel = PlayerProfile.Instance.NumberOfOwnedItems(Extensions.ToEnum<StoreData.StoreItemEnum>(_currentPotentialBuyInfo)) + 1;
				if (upgradeLevel < DBStore.Upgrade.Length)
				{
					cost = DBStore.Upgrade[upgradeLevel].CostCoin;
				}
			}

			// The item is added and the coins are spent inside this one call, so there is no frame
			// where only one of the two has happened.
			if (PlayerProfile.Instance.HasEnoughCurrency(cost))
			{
				string menuChannel = "StoreMenu";
				if (MenuManager.Instance.CurrentMenuName == "ItemSelect")
				{
					menuChannel = "ItemSelectMenu";
				}
				Analytics.Instance.LogVirtualPurchase(kAnalitycsVirtualPurchaseTag, _currentPotentialBuyInfo, cost, menuChannel);
				if (DBStore.Upgrade != null && DBStore.Upgrade.Length > 0)
				{
					// Only upgrades advance the challenge counter and mark challenge data for
					// saving.
					PlayerProfile.Instance.NumOfPowerUpUpgraded++;
					PlayerProfile.Instance.FlagForSave(PlayerProfile.SaveFlags.ChallengeProgessData);
				}

				ConsumableItem item = new ConsumableItem();
				item.ItemName = Extensions.ToEnum<StoreData.StoreItemEnum>(_currentPotentialBuyInfo);
				PlayerProfile.Instance.AddItemToInventory(item);
				if (item.ItemName == StoreData.StoreItemEnum.Consumable_KrabbyPatty)
				{
					PlayerProfile.Instance.LifetimeKrabbyPattyBought++;
				}
				if (item.ItemName == StoreData.StoreItemEnum.Consumable_Shield)
				{
					PlayerProfile.Instance.LifetimeShieldBought++;
				}
				if (item.ItemName == StoreData.StoreItemEnum.Consumable_HeadStart)
				{
					PlayerProfile.Instance.LifetimeHeadStartBought++;
				}
				PlayerProfile.Instance.UseVirtualCurrency(cost);

				// The same counter is reported against all three tiers, and SendAchievements is
				// called once after every report has been made.
				int fullPowerUp = DB.Instance.StoreData.FullPowerUpCount();
				GamePlatformServicesManager.Instance.ReportAchievementCounter("Upgrade Complete 1", fullPowerUp);
				GamePlatformServicesManager.Instance.ReportAchievementCounter("Upgrade Complete 2", fullPowerUp);
				GamePlatformServicesManager.Instance.ReportAchievementCounter("Upgrade Complete 3", fullPowerUp);
				
				int fullCostume = DB.Instance.StoreData.CostumePurchasedCount();
				GamePlatformServicesManager.Instance.ReportAchievementCounter("Let’s Pretend 1", fullCostume);
				GamePlatformServicesManager.Instance.ReportAchievementCounter("Let’s Pretend 2", fullCostume);
				GamePlatformServicesManager.Instance.ReportAchievementCounter("Let’s Pretend 3", fullCostume);

				// A tier is unlocked only when all three lifetime counters reach its threshold (1,
				// 10, 50), so the lowest counter decides which tier is reached.
				if (PlayerProfile.Instance.LifetimeKrabbyPattyBought >= 1 &&
				    PlayerProfile.Instance.LifetimeShieldBought >= 1 &&
				    PlayerProfile.Instance.LifetimeHeadStartBought >= 1)
				{
					GamePlatformServicesManager.Instance.ReportAchievementCounter("Ready to Go 1", 1);
				}
				if (PlayerProfile.Instance.LifetimeKrabbyPattyBought >= 10 &&
				    PlayerProfile.Instance.LifetimeShieldBought >= 10 &&
				    PlayerProfile.Instance.LifetimeHeadStartBought >= 10)
				{
					GamePlatformServicesManager.Instance.ReportAchievementCounter("Ready to Go 2", 1);
				}
				if (PlayerProfile.Instance.LifetimeKrabbyPattyBought >= 50 &&
				    PlayerProfile.Instance.LifetimeShieldBought >= 50 &&
				    PlayerProfile.Instance.LifetimeHeadStartBought >= 50)
				{
					GamePlatformServicesManager.Instance.ReportAchievementCounter("Ready to Go 3", 1);
				}
				
				GamePlatformServicesManager.Instance.SendAchievements();

				// Refreshes the child groups so the level pips, prices and ownership state match
				// the new inventory.
				if (DBStore.Upgrade != null && DBStore.Upgrade.Length > 0)
				{
					UpgradeGroup[] groups = GetComponentsInChildren<UpgradeGroup>();
					foreach (UpgradeGroup g in groups)
					{
						g.RefreshLevel();
					}
				}
				else
				{
					IconButtonGroup[] groups = GetComponentsInChildren<IconButtonGroup>();
					foreach (IconButtonGroup g in groups)
					{
						g.RefreshAll();
					}
					CarrouselGroup[] groups2 = GetComponentsInChildren<CarrouselGroup>();
					foreach (CarrouselGroup g in groups2)
					{
						g.RefreshAll();
					}
				}

				int numItemOwned = PlayerProfile.Instance.NumberOfOwnedItems(Extensions.ToEnum<StoreData.StoreItemEnum>(_currentPotentialBuyInfo));
				// An upgrade is deselected once the owned count reaches Length - 1. For example,
				// with 6 entries it is deselected at 5 owned. Other items are deselected once the
				// owned count reaches MaxQuantity, so an item with MaxQuantity 0 is deselected
				// after every purchase.
				if (DBStore.Upgrade != null && DBStore.Upgrade.Length > 0 && numItemOwned >= DBStore.Upgrade.Length - 1)
				{
					_forceUnselect = true;
					_currentPotentialBuyInfo = null;
				}
				else if (numItemOwned >= DBStore.MaxQuantity)
				{
					_forceUnselect = true;
					_currentPotentialBuyInfo = null;
				}
			}
			else
			{
				// Not enough coins: the popup offers to jump to the coin packs. The selection is
				// cleared right away, whichever button is later pressed.
				PopupManager.Instance.ShowPopup(SellariaLocalization.Instance.GetValue("Store_popup_NEM_title"), SellariaLocalization.Instance.GetValue("Store_popup_NEM_Message"), SellariaLocalization.Instance.GetValue("Common_Yes"), () =>
				                                {
					OpenCoinPacks();
				}, SellariaLocalization.Instance.GetValue("Common_No"), null, null, null);
				_currentPotentialBuyInfo = null;

				_forceUnselect = true;
			}
		}
	}

	public void ClickCoinIcon()
	{
		OpenCoinPacks();
	}

	public void ClickDebugFreeCoin()
	{
		PlayerProfile.Instance.AddVirtualCurrency(10000, false);
	}

	public void ClickBack()
	{
		Close();
	}

	/// <summary>
	/// Replays every purchase id held by InAppPurchasesManager as a success, with Claim true for
	/// the duration. The actual granting still waits for Update.
	/// </summary>
	public void OnClickClaim()
	{
		Claim = true;

		if (InAppPurchasesManager.Instance.Purchases != null && InAppPurchasesManager.Instance.Purchases.Count > 0)
		{
			PurchaseReceipt receipt = new PurchaseReceipt();
			foreach (string t in InAppPurchasesManager.Instance.Purchases)
			{
				receipt.ItemId = t;
				ItemPurchaseSucceeded(receipt);
			}
		}

		Claim = false;
	}

	/// <summary>
	/// Only clears the purchase guard and queues the receipt. The inventory changes happen later in
	/// Update.
	/// </summary>
	private void ItemPurchaseSucceeded(PurchaseReceipt receipt)
	{
		_isPurchasing = false;
		_receiptsToProcess.Add(receipt);
	}

	/// <summary>
	/// Logs the failure, reports a failed resolution, clears the guard and shows an error popup.
	/// Cancellation below does the same without the popup.
	/// </summary>
	private void ItemPurchaseFailed(string itemId)
	{
		Analytics.Instance.LogRealPurchaseFail(kAnalitycsRealPurchaseTag);

		PurchaseReceipt receipt = new PurchaseReceipt();
		receipt.ItemId = itemId;

		PlayHavenEvents.Instance.TrackProductPurchaseRequest(receipt, PlayHavenEvents.PurchaseResolution.Failed);

		_isPurchasing = false;
		PopupManager.Instance.ShowPopup(SellariaLocalization.Instance.GetValue("Common_Error"), SellariaLocalization.Instance.GetValue("Store_Popup_PurchaseFailed"), SellariaLocalization.Instance.GetValue("Common_Ok"), null, null, null, null, null);
	}

	private void ItemPurchaseCancelled(string itemId)
	{
		Analytics.Instance.LogRealPurchaseFail(kAnalitycsRealPurchaseTag);

		PurchaseReceipt receipt = new PurchaseReceipt();
		receipt.ItemId = itemId;

		PlayHavenEvents.Instance.TrackProductPurchaseRequest(receipt, PlayHavenEvents.PurchaseResolution.Cancelled);

		_isPurchasing = false;
	}

	private void GetItemsSucceeded(Dictionary<string, StoreItem> items)
	{
	}

	private void GetItemsFailed()
	{

	}

	private void RestorePurchasesSucceeded()
	{
	}

	private void RestorePurchasesFailed(string error)
	{
	}
}
