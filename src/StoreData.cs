/*
 * Holds the store's item table as categories of StoreItemData, kept as a ScriptableObject asset.
 * The lookups scan categories and items in order and return the first match by enum name, server
 * key or costume ID, or null. Other methods collect every server key or count upgrade and costume
 * ownership by asking PlayerProfile how many of each item is owned.
 */
using System.Collections.Generic;
using UnityEngine;

public class StoreData : ScriptableObject
{
    #region Item Type Enum
    /// <summary>
    /// Lookups compare ToString() of these names with the serialized ItemTypeEnum strings. Renaming
    /// an entry breaks the match with existing data.
    /// </summary>
    public enum StoreItemEnum
    {
        None,
        Costume_Default,
        Costume_Sailor,
        Costume_Tuxedo,
        Costume_GloveWorldHat,
        Costume_Underwear,
        Costume_JellyFishingGlasses,
        Costume_HulaSkirt,
        Costume_TheQuickster,
        Costume_AngelHalo,
        Costume_CrabyPattyUniform,
        Costume_Cowboy,
        Costume_Pirate,
        Costume_FlyingDutchman,
        CoinBundle_BagOfCoin,
        CoinBundle_BagOfCoin_D1,
        CoinBundle_BagOfCoin_D2,
        CoinBundle_SackOfCoin,
        CoinBundle_SackOfCoin_D1,
        CoinBundle_SackOfCoin_D2,
        CoinBundle_BoxOfCoin,
        CoinBundle_BoxOfCoin_D1,
        CoinBundle_BoxOfCoin_D2,
        CoinBundle_ChestOfCoin,
        CoinBundle_ChestOfCoin_D1,
        CoinBundle_ChestOfCoin_D2,
        CoinBundle_PirateBooty,
        CoinBundle_PirateBooty_D1,
        CoinBundle_PirateBooty_D2,
		CoinBundle_CoinDoubler,
        PowerUp_Taxi,
        Powerup_PogoStick,
        Powerup_BubbleBlitz,
        PowerUp_ShootEmUp,
        PowerUp_MagneticPersonality,
        PowerUp_JellyFishStingOintment,
        PowerUp_ShotPower,
        ShellReward_CoinLow,
        ShellReward_CoinMedium,
        ShellReward_CoinHigh,
        Consumable_KrabbyPatty,
        Consumable_Shield,
        Consumable_HeadStart,
        SubMenu_Costumes,
        SubMenu_PowerUps,
        SubMenu_Coins,
        SubMenu_Consumable,
        MenuItem_ShellGame_TryAgain,
        EndlessModeUnlock,
    }
    #endregion

    #region Serialized DB
    [System.Serializable]
    public class StoreItemDataCategory
    {
        public string Category;
        public StoreItemData[] StoreItem;
    }

    [System.Serializable]
    public class StoreItemData
    {
        /// <summary>
        /// Stored as a string. GetStoreItemData compares it with the enum's name, and the counting
        /// methods convert it back with ToEnum.
        /// </summary>
        [StringEnum(typeof(StoreItemEnum))]
        public string ItemTypeEnum;
        /// <summary>
        /// ShopItemButton treats -1 as not purchasable and hides the buy controls.
        /// </summary>
        public int Price;
        public int UnlockScore;
        public int MaxQuantity;
        public string TitleName;
        public string Descrition;
        public string ButtonSprite;
        /// <summary>
        /// A non-empty value marks an in-app purchase item. Items with an empty value are left out
        /// of server key lookups and GetServerKeyList.
        /// </summary>
        public string ServerKey;     
        public string PlayerDataKey; 
        [StringEnum(typeof(Bob.Costumes))]
        public string CostumeID;

        [System.Serializable]
        public class UpgradeData
        {
            public int CostCoin;
            public float UpgradeEffect = 1.0f;
        }

        /// <summary>
        /// FullPowerUpCount treats an item as fully upgraded when the owned count reaches
        /// Upgrade.Length - 1.
        /// </summary>
        public UpgradeData[] Upgrade;

        private int _id = 0;
        public int Id
        {
            get { return _id; }
        }
    }
    #endregion

    #region Method
    public StoreItemData GetStoreItemData(StoreItemEnum type)
    {
        return GetStoreItemData(type.ToString());
    }

    /// <summary>
    /// This is a linear scan over every category. If two items share a name, the earlier one wins.
    /// </summary>
    public StoreItemData GetStoreItemData(string type)
    {
        foreach (StoreItemDataCategory itemCategory in StoreItemDatabase)
        {
            foreach (StoreItemData item in itemCategory.StoreItem)
            {
                if (type == item.ItemTypeEnum)
                {
                    return item;
                }
            }
        }
        return null;
    }

    public StoreItemData GetStoreItemDataByServerKey(string type)
    {
        foreach (StoreItemDataCategory itemCategory in StoreItemDatabase)
        {
            foreach (StoreItemData item in itemCategory.StoreItem)
            {
                // Items without a key are skipped, so a null or empty query never matches and
                // returns null.
                if (!string.IsNullOrEmpty(item.ServerKey) && type == item.ServerKey)
                {
                    return item;
                }
            }
        }
        return null;
    }

    public StoreItemData GetStoreItemDataByCostumeID(string type)
    {
        foreach (StoreItemDataCategory itemCategory in StoreItemDatabase)
        {
            foreach (StoreItemData item in itemCategory.StoreItem)
            {
                if (!string.IsNullOrEmpty(item.CostumeID) && type == item.CostumeID)
                {
                    return item;
                }
            }
        }
        return null;
    }

    public List<string> GetServerKeyList()
    {
        List<string> result = new List<string>();
        // Keys are added in database order without removing duplicates.
        foreach (StoreItemDataCategory itemCategory in StoreItemDatabase)
        {
            foreach (StoreItemData item in itemCategory.StoreItem)
            {
                if (!string.IsNullOrEmpty(item.ServerKey))
                {
                    result.Add(item.ServerKey);
                }
            }
        }
        return result;
    }

    public int FullPowerUpCount()
    {
        int setMaxCnt = 0;
        foreach (StoreItemDataCategory itemCategory in StoreItemDatabase)
        {
            foreach (StoreItemData item in itemCategory.StoreItem)
            {
                // Items with a null or empty Upgrade array are not counted.
                if (item.Upgrade != null && item.Upgrade.Length >= 1)
                {
                    int ownedItem = PlayerProfile.Instance.NumberOfOwnedItems(item.ItemTypeEnum.ToEnum<StoreItemEnum>());
                    // Example: four Upgrade entries and 3 owned counts as full. 2 owned does not.
                    if (ownedItem >= (item.Upgrade.Length - 1))
                    {
                        setMaxCnt++;
                    }
                }
            }
        }
        return setMaxCnt;
    }

    public int CostumePurchasedCount()
    {
        int ownCnt = 0;
        foreach (StoreItemDataCategory itemCategory in StoreItemDatabase)
        {
            // Only the category whose name is exactly "Costume" is counted.
            if(itemCategory.Category == "Costume")
            {
                foreach (StoreItemData item in itemCategory.StoreItem)
                {
                    if(PlayerProfile.Instance.NumberOfOwnedItems(item.ItemTypeEnum.ToEnum<StoreItemEnum>()) > 0)
                    {
                        ownCnt++;
                    }
                }
            }
        }
        // Subtracts one for the default costume. If no costume is owned, the result is -1.
        return ownCnt - 1; //ignore default costume
    }

    #endregion

    #region Properties
    public StoreItemDataCategory[] StoreItemDatabase;
    #endregion
}
