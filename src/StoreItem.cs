/*
 * Catalogue entry for the store, holding display text, real-money, hard-currency and soft-currency
 * prices, and pack contents. Helpers pair an item id with its '_catalog' price variant.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class StoreItem
{
    private static readonly string catalogItemIdExtension = "_catalog";
    public enum ItemType
    {
        HardCurrency,
        Character,
        CharacterCostume,
        CharacterUpgrade,
        CrateDoubler,
        Consumable,
        SoftCurrency,
        CoinDoubler,
        UnlockNextSeason
    }

    public enum CurrencyType
    {
        HardCurrency,
        SoftCurrency,
        RealMoney
    }

    public StoreItem()
    {
    }

    /// <summary>
    /// Copies every field; PackItems get new PackItem objects, though each one still refers to the
    /// same GameObject.
    /// </summary>
    public StoreItem(StoreItem item)
    {
        ItemId = item.ItemId;
        Title = item.Title;
        Description = item.Description;
        FormattedPrice = item.FormattedPrice;
        Price = item.Price;
        FormattedRegularPrice = item.FormattedRegularPrice;
        RegularPrice = item.RegularPrice;
        HardCurrencyPrice = item.HardCurrencyPrice;
        SoftCurrencyPrice = item.SoftCurrencyPrice;
        CurrencyCode = item.CurrencyCode;
        CurrencySymbol = item.CurrencySymbol;
        LoadedFromServer = item.LoadedFromServer;
        IsFoldout = item.IsFoldout;
        IconSpriteName = item.IconSpriteName;
        Type = item.Type;

        //list
        foreach (var pack in item.PackItems)
        {
            PackItems.Add(new PackItem(pack));
        }
    }

    #region Members

    public string ItemId = string.Empty;
    public string Title = string.Empty;
    public string Description = string.Empty;
    public string FormattedPrice = string.Empty;
    public float Price = 0f;

    public string FormattedRegularPrice = string.Empty;
    public float RegularPrice = 0f;

    public float HardCurrencyPrice;
    public float SoftCurrencyPrice;

    public string CurrencyCode = string.Empty;
    public string CurrencySymbol = string.Empty;
    public bool LoadedFromServer = false;
    public bool IsFoldout = false;
    public string IconSpriteName = string.Empty;
    public ItemType Type = ItemType.HardCurrency;
    public List<PackItem> PackItems = new List<PackItem>();
    #endregion

    #region GenericData Conversion
    /// <summary>
    /// Takes only the display text and current price from a fetched item and marks this one as
    /// server-loaded; the id, type and currency prices stay as they are.
    /// </summary>
    public void SetDataFromServerItem(StoreItem storeItem)
    {
        Title = storeItem.Title;
        Description = storeItem.Description;
        Price = storeItem.Price;
        FormattedPrice = storeItem.FormattedPrice;
        LoadedFromServer = true;
    }

    /// <summary>
    /// Stores the fetched item's current price as this item's regular price, which IsTodaysSpecial
    /// compares against Price.
    /// </summary>
    public void SetDataFromServerItemRegularPrice(StoreItem storeItem)
    {
        FormattedRegularPrice = storeItem.FormattedPrice;
        RegularPrice = storeItem.Price;
    }
    #endregion GenericData Conversion

    public StoreItem GetRealPriceStoreItem()
    {
        // A copy with the suffix appended to the id, e.g. 'gems' becomes 'gems_catalog'.
        return new StoreItem(this) {ItemId = GetCurrentPriceItemId()};
    }

    public bool IsRealPriceItem()
    {
        // Matches the suffix anywhere in the id, not just at its end.
        return ItemId.IndexOf(catalogItemIdExtension) >= 0;
    }

    public string GetCurrentPriceItemId()
    {
        return ItemId + catalogItemIdExtension;
    }

    public bool IsTodaysSpecial()
    {
        // True only when a regular price is set and differs from the current one; e.g. regular
        // 4.99 with price 2.99 gives true, and regular 0 gives false.
        return RegularPrice > 0f && RegularPrice != Price;
    }

    public bool IsPriced()
    {
        // Any one of the three prices being positive is enough.
        return Price > 0f || HardCurrencyPrice > 0f || SoftCurrencyPrice > 0f;
    }
}

/// <summary>
/// One pack entry: a GameObject reference and how many of it the pack holds.
/// </summary>
[Serializable]
public class PackItem
{
    public UnityEngine.GameObject Item;
    public int Count;

    public PackItem()
    {

    }

    public PackItem(PackItem item)
    {
        Item = item.Item;
        Count = item.Count;
    }
}
