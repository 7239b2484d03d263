/*
 * Grants in-game rewards when the Upsight manager reports an unlocked reward. While enabled, the
 * component listens to the static unlockedRewardEvent. It matches the reward name to an enum
 * member, then either unlocks the mapped item or adds currency in the player profile.
 */
using UnityEngine;

public class PlayHavenReward : MonoBehaviour
{
    /// <summary>
    /// Member names must match the reward names sent by the service exactly, including case,
    /// because the handler matches on names.
    /// </summary>
    public enum UpsightRewards
    {
        single_coin,
        head_start,
        krabby_patty,
        shield,
        outfit_kuddly_krab,
        outfit_jellyfishing_glasses,
        outfit_band_geek,
        outfit_quickster,
        outfit_pilot,
        outfit_krabby_patty_uniform,
        outfit_cowboy,
        outfit_pirate,
        outfit_fry_boy
    };

    /// <summary>
    /// The event is static, so pairing this subscription with the one removed in OnDisable keeps
    /// disabled or destroyed components from receiving rewards.
    /// </summary>
    void OnEnable()
    {
        UpsightManager.unlockedRewardEvent += OnPlayHavenRewardGiven;
    }

    void OnDisable()
    {
        UpsightManager.unlockedRewardEvent -= OnPlayHavenRewardGiven;
    }

    void OnPlayHavenRewardGiven(UpsightReward reward)
    {
        // ToEnum gives the first member for a name it can't parse, and Enum.Parse takes a number.
        if (!System.Enum.IsDefined(typeof(UpsightRewards), reward.name ?? ""))
            return;
        switch (Extensions.ToEnum<UpsightRewards>(reward.name))
        {
            case UpsightRewards.single_coin:
                // PlayerProfile.Instance is used without a null check, so the profile must exist
                // before any reward event arrives.
                PlayerProfile.Instance.AddVirtualCurrency(1, false);
                break;
            case UpsightRewards.head_start:
                PlayerProfile.Instance.UnlockItem(StoreData.StoreItemEnum.Consumable_HeadStart);
                break;
            case UpsightRewards.krabby_patty:
                PlayerProfile.Instance.UnlockItem(StoreData.StoreItemEnum.Consumable_KrabbyPatty);
                break;
            case UpsightRewards.shield:
                PlayerProfile.Instance.UnlockItem(StoreData.StoreItemEnum.Consumable_Shield);
                break;
            // The mapping follows this switch, not the names. For example, outfit_kuddly_krab
            // unlocks Costume_Underwear, and outfit_pilot unlocks Costume_AngelHalo.
            case UpsightRewards.outfit_kuddly_krab:
                PlayerProfile.Instance.UnlockItem(StoreData.StoreItemEnum.Costume_Underwear);
                break;
            case UpsightRewards.outfit_jellyfishing_glasses:
                PlayerProfile.Instance.UnlockItem(StoreData.StoreItemEnum.Costume_JellyFishingGlasses);
                break;
            case UpsightRewards.outfit_band_geek:
                PlayerProfile.Instance.UnlockItem(StoreData.StoreItemEnum.Costume_HulaSkirt);
                break;
            case UpsightRewards.outfit_quickster:
                PlayerProfile.Instance.UnlockItem(StoreData.StoreItemEnum.Costume_TheQuickster);
                break;
            case UpsightRewards.outfit_pilot:
                PlayerProfile.Instance.UnlockItem(StoreData.StoreItemEnum.Costume_AngelHalo);
                break;
            case UpsightRewards.outfit_krabby_patty_uniform:
                PlayerProfile.Instance.UnlockItem(StoreData.StoreItemEnum.Costume_CrabyPattyUniform);
                break;
            case UpsightRewards.outfit_cowboy:
                PlayerProfile.Instance.UnlockItem(StoreData.StoreItemEnum.Costume_Cowboy);
                break;
            case UpsightRewards.outfit_pirate:
                PlayerProfile.Instance.UnlockItem(StoreData.StoreItemEnum.Costume_Pirate);
                break;
            case UpsightRewards.outfit_fry_boy:
                PlayerProfile.Instance.UnlockItem(StoreData.StoreItemEnum.Costume_FlyingDutchman);
                break;
            // Names that pass the IsDefined check never reach this branch, since every member has
            // its own case.
            default:
                break;
        }
    }
}
