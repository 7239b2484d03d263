/*
 * Builds the first-powerup tutorial as a base-class step list: wait for a profile flag and an
 * outside go-ahead, lock the menu buttons, run a cutscene, lead the player into the store and to
 * the pogo item, grant coins, wait for a purchase, then set the flag and lead back out. The static
 * instance lets TutorialNextStep, called from elsewhere, release the wait.
 */
using UnityEngine;

public class TutorialPowerup : TutorialSingleBase
{
	/// <summary>
	/// Set by Init; the latest Init wins.
	/// </summary>
	static TutorialPowerup _instance = null;
	bool _isWaiting;

	public override void Init()
	{
		_instance = this;

		// When the flag is set or the item is owned, no steps are added, and an activated run
		// finishes on its first frame.
		if(GetGlobalFlag(PlayerProfile.TutorialFlags.Tutorial_FirstPowerup) || PlayerProfile.Instance.NumberOfOwnedItems(StoreData.StoreItemEnum.Powerup_PogoStick) != 0)
		{
			PlayerProfile.Instance.SetTutorialFlag(PlayerProfile.TutorialFlags.Tutorial_FirstPowerup);
			return;
		}	

		AddWaitGlobalFlagStep           (PlayerProfile.TutorialFlags.Tutorial_FirstPowerup_ReceiveFirstPowerup);
		// Does not auto-advance. It only arms _isWaiting, and TutorialNextStep must be called from
		// outside to move on.
		AddFonctionStep                 (WaitForTransition, false);
		AddAnalyticTutorialStart        ();

		AddButtonEnableStep             ("MoreNick",     false);
		AddButtonEnableStep             ("Option",       false);
		AddButtonEnableStep             ("Achievement",  false);
		AddButtonEnableStep             ("Store",        false);
		AddButtonEnableStep             ("Story",        false);

		AddCutsceneStep                 ("Part01");

		AddArrowStep                    ("Store", true);
		AddWaitPressButtonStep          ("Store", true);
		AddArrowStep                    ("Store", false);

		// Its loop advances in the same frame, so the buttons below change one frame after the
		// step before it ends.
		AddWait1Frame                   ();
		AddButtonEnableStep             ("Lock1",                false);
		AddButtonEnableStep             ("Lock2",                false);
		AddButtonEnableStep             ("Lock3",                false);
		AddButtonEnableStep             ("Lock4",                false);
		AddButtonEnableStep             ("Lock5",                false);
		AddButtonEnableStep             ("Shop_Costume",         false);
		AddButtonEnableStep             ("Shop_KrabbyPatty",     false);
		AddButtonEnableStep             ("Shop_Shield",          false);
		AddButtonEnableStep             ("Shop_HeadStart",       false);
		AddButtonEnableStep             ("Shop_Coins1",          false);
		AddButtonEnableStep             ("Shop_Coins2",          false);
		AddButtonEnableStep             ("Shop_Coins3",          false);
		AddButtonEnableStep             ("Shop_Coins4",          false);
		AddButtonEnableStep             ("Shop_PirateBooty",     false);
		AddButtonEnableStep             ("Shop_CoinDoubler",     false);
		AddButtonEnableStep             ("StoreBack",            false);

		AddDragStoreScrollStep          ();
		AddArrowStep                    ("Pogo", true);

		// ReadMoney runs once on entry, after the grant; CheckMoney runs each frame and advances
		// once the balance drops below that baseline.
		AddStateStep                    (CheckMoney, ReadMoney, null);

		AddArrowStep                    ("Pogo", false);
		AddButtonEnableStep             ("Pogo", false);
		AddGlobalFlagStep               (PlayerProfile.TutorialFlags.Tutorial_FirstPowerup, true);
		AddAnalyticTutorialEnd          ();

        AddCutsceneStep                 ("Part04");

		AddRestoreStep                  ("StoreMenu");
		AddArrowStep                    ("StoreBack",  true);
		AddButtonEnableStep             ("StoreBack", true);
		AddWaitPressButtonStep          ("StoreBack", true);
		AddArrowStep                    ("StoreBack", false);
	}


	private int _currentCash = 0;
	public void ReadMoney()
	{
		StoreData.StoreItemData data = DB.Instance.StoreData.GetStoreItemData(StoreData.StoreItemEnum.Powerup_PogoStick);
		if(data != null)
		{
			// Grants the cost stored at Upgrade[1], so that entry must exist.
			PlayerProfile.Instance.AddVirtualCurrency(data.Upgrade[1].CostCoin, false);
		}
		_currentCash = PlayerProfile.Instance.VirtualCurrency;
	}

	public void CheckMoney()
	{
		// Any spending lowers the balance, not only buying the pogo stick.
		if( _currentCash > PlayerProfile.Instance.VirtualCurrency)
		{
			NextStep();
		}
	}

	public void AddDragStoreScrollStep()
	{
		// Opens the store's upgrades view and advances in the same entry call.
		AddStep_Inner(null,()=>
						   {
								StoreManager.Instance.OpenUpgrades();
								NextStep();
						   }	,
			null,
			0,//TimeInState
			null, //stringData
			0f, //floatData
			false,
			null//objectData
		);
	}

	public static void TutorialNextStep()
	{
		// Releases the wait only while it is armed, the force-shop flag is clear and no pogo stick
		// is owned; otherwise the call does nothing.
		if(_instance != null && _instance._isWaiting && _instance.GetGlobalFlag(PlayerProfile.TutorialFlags.Tutorial_ForceShop_InTutorial) == false && PlayerProfile.Instance.NumberOfOwnedItems(StoreData.StoreItemEnum.Powerup_PogoStick) == 0)
		{
			_instance.CallTransition();
		}
	}

	public void WaitForTransition()
	{
		_isWaiting = true;
	}

	void CallTransition()
	{
		_isWaiting = false;
		NextStep();
	}
}
