/*
 * Shows one store item. Start looks the item up by its enum value, fills the title, description,
 * icon and, for items with a server key, the store's formatted price. It then turns the component
 * off unless a Quantity label exists and the item either has no server key or allows more than
 * one, so only those items poll the owned count in Update. Buy clicks record the item name on
 * StoreManager and pass BuyObject a callback that messages BoughtCallbackTarget. OnUpdateItem
 * switches the item and runs Start again.
 */
using UnityEngine;

public class ShopItemButton : MonoBehaviour {

	public StoreData.StoreItemEnum ShopItemName;
    public UILabel Title;
    public UILabel Description;
    public UILabel Quantity;
    public UILabel Price;
    public UISprite Icon;

    public GameObject Coin;
    public GameObject BuyButton;

    public GameObject	BoughtCallbackTarget;
	public string		BoughtCallbackFunction;

    StoreData.StoreItemData _itemData;
    /// <summary>
    /// -1 makes the first Update refresh the labels whenever the owned count differs from it.
    /// OnUpdateItem sets it back to -1 for the same reason.
    /// </summary>
    int _quantity = -1;

    void Start()
    {
        _itemData = DB.Instance.StoreData.GetStoreItemData(ShopItemName);

        if (Title != null)
            Title.text = SellariaLocalization.Instance.GetValue(_itemData.TitleName);

        if (Description != null)
            Description.text = SellariaLocalization.Instance.GetValue(_itemData.Descrition); ;

        if (Icon != null && !string.IsNullOrEmpty(_itemData.ButtonSprite))
            Icon.spriteName = _itemData.ButtonSprite;

        if (!string.IsNullOrEmpty(_itemData.ServerKey))
        {
            StoreItem item = InAppPurchasesManager.Instance.GetItemInfo(_itemData.ServerKey);

            if (Price != null && item != null)
                Price.text = item.FormattedPrice;
        }

        // Start turns the component off by default. It is switched back on only below, so Update,
        // which writes Quantity.text without a null check, runs only when that label exists.
        enabled = false;

        if (Quantity != null)
        {
            // Example: a server item with MaxQuantity 1 never polls, and its Quantity label shows
            // the Price value instead.
            if (string.IsNullOrEmpty(_itemData.ServerKey) || _itemData.MaxQuantity > 1)
            {
                enabled = true;
            }
            else
            {
                Quantity.text = _itemData.Price.ToString();
            }
        }
    }

    private void Update()
    {
        int quantity = PlayerProfile.Instance.NumberOfOwnedItems(ShopItemName);

        // Labels are rewritten only when the owned count changes, not every frame.
        if (quantity != _quantity)
        {
            _quantity = quantity;

            Quantity.text = quantity.ToString();

            // Example: MaxQuantity 3 and 3 owned hides the coin and buy button. Price -1 hides
            // them at any count.
            if (quantity >= _itemData.MaxQuantity || _itemData.Price == -1) // -1 mean it is can not be bought (eg: costumes)
            {
                if (Coin != null)
                    Coin.SetActive(false);

                if (BuyButton != null)
                    BuyButton.SetActive(false);

                if (Price != null)
                {
                    // These three costumes show their UnlockScore through a localized format
                    // string instead of a dash.
                    if (ShopItemName == StoreData.StoreItemEnum.Costume_Sailor || ShopItemName == StoreData.StoreItemEnum.Costume_Tuxedo || ShopItemName == StoreData.StoreItemEnum.Costume_GloveWorldHat)
                        Price.text = string.Format(SellariaLocalization.Instance.GetValue("Item_Costume_UnlockScore"), _itemData.UnlockScore); // clunky cos it's a Costume
                    else
                        Price.text = "-";
                }
            }
            else
            {
                if (Coin != null)
                    Coin.SetActive(true);

                if (BuyButton != null)
                    BuyButton.SetActive(true);

                if (Price != null)
                    Price.text = _itemData.Price.ToString();
            }
        }
    }
    // Click on Buy!
    public void OnClickBuy()
    {
		// StoreManager reads CurrentPotentialBuyInfo, so it is set before BuyObject.
		StoreManager.Instance.CurrentPotentialBuyInfo = ShopItemName.ToString ();
        StoreManager.Instance.BuyObject(delegate()
        {
            if(BoughtCallbackTarget != null)
                BoughtCallbackTarget.SendMessage(BoughtCallbackFunction, ShopItemName.ToString());
        });
    }

    public void OnUpdateItem(string itemName)
    {
        _quantity = -1;
        // Parses the string into the enum before Start reloads the item data for it.
        ShopItemName = itemName.ToEnum<StoreData.StoreItemEnum>();
        Start();
    }

    public void OnClickBuyUpgrade(string ItemNameX)
    {
        // ShopItemName is replaced first, so the callback and later Updates refer to the upgrade
        // item named here.
        ShopItemName = ItemNameX.ToEnum<StoreData.StoreItemEnum>();

        StoreManager.Instance.CurrentPotentialBuyInfo = ItemNameX;

        StoreManager.Instance.BuyObject(delegate()
        {
            if (BoughtCallbackTarget != null)
                BoughtCallbackTarget.SendMessage(BoughtCallbackFunction, ShopItemName.ToString());
        });
    }
}
