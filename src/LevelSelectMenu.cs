/*
 * Runs the level select screen. Init collects every LevelSelectButton under the root and
 * initialises each one. Open subscribes the currency label to profile changes, refreshes every
 * button and springs the scroll panel toward the next level to play; Close removes the
 * subscription. A click checks the unlock rules again, then either offers the paid endless unlock
 * or fills in the play session and moves to the item select menu.
 */
using UnityEngine;

public class LevelSelectMenu : Menu
{
	public GameObject UnlockLevelsCheatBtn;
	public GameObject LevelButtonsRoot;
	public UILabel DubloonsLabel;
	public Transform ReferenceButtonTrans;
	public GameObject ScrollPanelObject;
	
	private LevelSelectButton[] _levelButtons;
	
	public override void Init(MenuManager menuManager)
	{
		base.Init(menuManager);
		// The true argument includes inactive children, so hidden buttons are initialised too.
		_levelButtons = LevelButtonsRoot.GetComponentsInChildren<LevelSelectButton>(true);
		
		for (int i = 0; i < _levelButtons.Length; ++i)
		{
			_levelButtons[i].Init();
		}
	}
	
	public override void Open(string subMenuName)
	{
		// Advances the shop tutorial on every opening once four or more levels are completed.
		if(PlayerProfile.Instance.LastCompletedLevel >= 4)
		{
			TutorialForceShop.TutorialNextStep();
		}
		
		PlayerProfile.Instance.OnVirtualCurrencyChanged += VirtualCurrencyUpdate;
		// Called directly so the label is correct before any change event fires.
		VirtualCurrencyUpdate(PlayerProfile.Instance.VirtualCurrency);
		
		UpdateLevelButtons();
		UpdateScrollPosition();
	}

	public override void Close()
	{
		PlayerProfile.Instance.OnVirtualCurrencyChanged -= VirtualCurrencyUpdate;
	}

	private void UpdateLevelButtons()
	{
		foreach (LevelSelectButton button in _levelButtons)
		{
			button.UpdateButton();
		}
	}
	
	
	private void VirtualCurrencyUpdate(int money)
	{
		DubloonsLabel.text = money.ToString();
	}

	private void UpdateScrollPosition()
	{
		// Buttons are matched by name; e.g. after level 7 the button named 8 is sought, and if no
		// button has that name the panel is not moved.
		int nextLevelToPlay = PlayerProfile.Instance.LastCompletedLevel + 1;
		LevelSelectButton currentButtonToShow = null;
		for (int i = 0; i < _levelButtons.Length; ++i)
		{
			if(nextLevelToPlay.ToString() == _levelButtons[i].name)
			{
				currentButtonToShow = _levelButtons[i];
				break;
			}
		}
		
		if(currentButtonToShow != null)
		{
			// SpringPanel moves the scroll panel toward a local position whose y is this
			// difference, with strength 1000.
			float ecart = currentButtonToShow.transform.localPosition.y - ReferenceButtonTrans.localPosition.y;
			SpringPanel.Begin(ScrollPanelObject, new Vector3(0, ecart, 0), 1000.0f);
		}
	}
	
	
	private void OnLevelBtnClicked(GameObject btn)
	{
		// Parsed as in LevelSelectButton.Init, so a name that is not numeric throws here.
		var nextLvl = System.Convert.ToInt32(btn.name);
		
		var lastPassLevel = PlayerProfile.Instance.LastCompletedLevel;
		

		// Unlock level and world conditions
		if ((nextLvl <= lastPassLevel + 1 && PlayerProfile.Instance.GetTutorialFlag(PlayerProfile.TutorialFlags.Tutorial_FirstBoot)) // Unlock level if we've done the tutorial popup and it's just after the last level completed
			|| (lastPassLevel >= 10 && nextLvl == 101) // Unlock world 2
			|| (lastPassLevel >= 20 && nextLvl == 102) // Unlock world 3
			|| (lastPassLevel >= 30 && nextLvl == 103) // Unlock world 4
			|| (lastPassLevel >= 40 && nextLvl == 104) // Unlock world 5
			|| nextLvl == 9999) // Unlock tutorial level
		{
			// Button 0 can pass the general rule above whenever the first-boot tutorial flag is
			// set. While endless mode is locked, a popup shows its price, Yes runs
			// UnlockEndlessMode, and no session is started.
			if (nextLvl == 0 && !PlayerProfile.Instance.IsEndlessModeUnlocked)
			{
				StoreData.StoreItemData item = DB.Instance.StoreData.GetStoreItemData(StoreData.StoreItemEnum.EndlessModeUnlock);
				PopupManager.Instance.ShowPopup(
					SellariaLocalization.Instance.GetValue(item.TitleName),
					string.Format(SellariaLocalization.Instance.GetValue(item.Descrition), item.Price),
					SellariaLocalization.Instance.GetValue("Common_Yes"), UnlockEndlessMode, SellariaLocalization.Instance.GetValue("Common_No"), null);
				return;
			}			

			// The session is reset first, so the level, mode and theme are written onto fresh
			// values.
			PlaySessionData.Instance.Reset();
			
			PlaySessionData.Instance.CurrentLevel = nextLvl;
			// Picks the mode from the number: 9999 is the tutorial, 0 and anything above 100 are
			// endless, and the rest are story; e.g. 57 gives story and 102 gives endless.
			if (nextLvl == 9999)
			{
				PlaySessionData.Instance.CurrentGameMode = PlaySessionData.GameModes.Tutorial;
			}
			else if (nextLvl > 100 || nextLvl == 0)
			{
				PlaySessionData.Instance.CurrentGameMode = PlaySessionData.GameModes.EndlessMode;
			}
			else
			{
				PlaySessionData.Instance.CurrentGameMode = PlaySessionData.GameModes.StoryMode;
			}
						
			PlaySessionData.Instance.LevelTheme = btn.GetComponent<LevelSelectButton>().LevelTheme.ToEnum<PlayerProfile.GameTheme>();
            // The button's theme string is parsed to the enum and stored on both the session and
            // the profile before switching to item select.
            PlayerProfile.Instance.SelectedTheme = PlaySessionData.Instance.LevelTheme;
			
			_menuManager.ChangeMenu("ItemSelect");
		}
	}



	private void UnlockEndlessMode()
	{
		StoreData.StoreItemData item = DB.Instance.StoreData.GetStoreItemData(StoreData.StoreItemEnum.EndlessModeUnlock);
		// UseVirtualCurrency decides whether the price can be paid; on success the purchase is
		// logged and only button 0 is refreshed.
		if (PlayerProfile.Instance.UseVirtualCurrency(item.Price))
		{
			Analytics.Instance.LogVirtualPurchase("EndlessModeUnlock", item.ItemTypeEnum, item.Price, "MainMenu_EndlessModeUnlock");
			
			PlayerProfile.Instance.IsEndlessModeUnlocked = true;
			foreach (LevelSelectButton button in _levelButtons)
			{
				var levelBtn = System.Convert.ToInt32(button.name);
				if(levelBtn == 0)
				{
					button.UpdateButton();
				}
			}
		}
		else
		{
			// When the spend fails, a popup offers to open the coin packs instead.
			PopupManager.Instance.ShowPopup(
				SellariaLocalization.Instance.GetValue("Store_popup_NEM_title"),
				SellariaLocalization.Instance.GetValue("Store_popup_NEM_Message"),
				SellariaLocalization.Instance.GetValue("Common_Yes"),
				() => StoreManager.Instance.OpenCoinPacks(),
				SellariaLocalization.Instance.GetValue("Common_No"),
				null);
		}
	}

}
