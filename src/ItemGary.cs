/*
 * A Gary pickup. Its first hit before collection awards 50 coins, or 100 with a coin doubler, and
 * plays a sound, and then ItemObject handles collection.
 */
using UnityEngine;

 class ItemGary : ItemObject
{
    public override void Hit()
    {
        if (!this._collected)
        {
            int i = (PlayerProfile.Instance.NumberOfOwnedItems(StoreData.StoreItemEnum.CoinBundle_CoinDoubler) >= 1) ? 1 : 0;
            PlayerProfile.Instance.AddVirtualCurrency(50 << i, true);
            SellariaAudioManager.PlayEvent("AudioObjectEvent_Collectible_SFX_Gary_Collect", null);
        }
        base.Hit();
    }
}
