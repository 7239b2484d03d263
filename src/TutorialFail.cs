/*
 * Runs once, on a first death, unless its flag is already saved. It waits for an outside trigger,
 * then pauses, grants Krabby Patty items and saves both flags. It plays two cutscenes with the
 * Krabby button disabled, then restores the button and unpauses.
 */
using UnityEngine;

public class TutorialFail : TutorialSingleBase
{
    static TutorialFail _instance;
	bool _isWaiting = false;

    public override void Init()
    {
        _instance = this;
        if (GetGlobalFlag(PlayerProfile.TutorialFlags.Tutorial_FirstBoot_Death))
        {
            return;
        }

        AddFonctionStep(WaitForTransition);
        AddPauseStep(true);
        AddFonctionStep(FreeCurrency, true);
        AddGlobalFlagStep(PlayerProfile.TutorialFlags.Tutorial_FirstDeath_ReceivePatty, true);
        AddGlobalFlagStep(PlayerProfile.TutorialFlags.Tutorial_FirstBoot_Death, true);

        AddButtonEnableStep("KrabbyButton", false);


        AddCutsceneStep("Part01");
        AddCutsceneStep("Part02");

        AddRestoreStep("KrabbyButton");

        AddPauseStep(false);
    }

	/// <summary>
	/// Adds three separate item instances, one per AddItemToInventory call.
	/// </summary>
	public void FreeCurrency()
	{
		ConsumableItem item1 = new ConsumableItem();
		item1.ItemName = StoreData.StoreItemEnum.Consumable_KrabbyPatty;

		ConsumableItem item2 = new ConsumableItem();
		item2.ItemName = StoreData.StoreItemEnum.Consumable_KrabbyPatty;

		ConsumableItem item3 = new ConsumableItem();
		item3.ItemName = StoreData.StoreItemEnum.Consumable_KrabbyPatty;

        PlayerProfile.Instance.AddItemToInventory(item1);
        PlayerProfile.Instance.AddItemToInventory(item2);
        PlayerProfile.Instance.AddItemToInventory(item3);
    }
    
	/// <summary>
	/// Returns true only when the tutorial was waiting at WaitForTransition, so callers can tell
	/// whether their call advanced it. Calls at any other time are ignored.
	/// </summary>
	public static bool TutorialNextStep()
	{
		bool called = false;
		if (_instance != null && _instance._isWaiting)
		{
			called = true;
			_instance.CallTransition ();
		}
		return called;
	}

	public void WaitForTransition()
	{
		_isWaiting = true;
	}

	void CallTransition()
	{
		_isWaiting = false;
		NextStep ();
	}


}
