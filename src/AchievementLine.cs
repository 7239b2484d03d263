/*
 * Shows one achievement's row and pays out its hard-currency reward when the player claims it.
 * Claim looks up the reward by the achievement's identifier and plays a coin sound.
 */
using UnityEngine;
using System;
using Splyt;

public class AchievementLine : MonoBehaviour {
	public UISprite BackSprite;
	public UISprite Icon;
	public UILabel Title;
	public UILabel Description;
	public UISlider Progress;
	public UILabel Reward;
	
	public GamePlatformAchievement Achievement { get; set; }
	
	public void Claim() {
		// A claim pays only once and only after unlocking; a missing, locked or already claimed
		// achievement makes Claim do nothing.
		if (Achievement != null && !Achievement.IsClaimedLocally() && Achievement.IsUnlockedLocally()) {
			Achievement.ClaimLocally();
			GamePlatformServicesData.Achievement achievementData = GamePlatformServicesManager.Instance.GetAchievementDataById(Achievement.Identifier);
			PlayerProfile.Instance.AddVirtualCurrency(achievementData.HardCurrencyReward, false);
			
			SellariaAudioManager.PlayEvent("AudioObjectEvent_Collectible_SFX_Coin_Collect", null);
		}
	}
}
