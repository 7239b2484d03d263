/*
 * A friend pickup. Its first hit before collection logs a weekly rescue under the friend's name,
 * awards currency and plays a sound, and then ItemObject handles collection. GetFriendType parses
 * the FriendType string once and caches the result.
 */
using UnityEngine;

 class ItemFriend : ItemObject
{
    public override void Hit()
    {
        if (!this._collected)
        {
            PlayerProfile.Instance.AddWeeklyFriendRescue(this.FriendType.ToString());
            // Owning at least one coin doubler makes i 1, so the reward is 50 << 1 = 100 instead
            // of 50.
            int i = (PlayerProfile.Instance.NumberOfOwnedItems(StoreData.StoreItemEnum.CoinBundle_CoinDoubler) >= 1) ? 1 : 0;
            PlayerProfile.Instance.AddVirtualCurrency(50 << i, true);
            SellariaAudioManager.PlayEvent("AudioObjectEvent_Collectible_SFX_Friend_Collect", null);
        }
        base.Hit();
    }
    public ItemFriend.FriendTypes GetFriendType()
    {
        if (!this._hasCachedFriendType)
        {
            this._cachedFriendType = Extensions.ToEnum<ItemFriend.FriendTypes>(this.FriendType);
            this._hasCachedFriendType = true;
        }
        return this._cachedFriendType;
    }
    [StringEnum(typeof(FriendTypes))]
    public string FriendType = "MrKrabs";

    private ItemFriend.FriendTypes _cachedFriendType;

    private bool _hasCachedFriendType;

    public enum FriendTypes
    {
        MrKrabs,
        Squidward,
        Puff
    }
}
