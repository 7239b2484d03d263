/*
 * Scripts the first-boot tutorial from the story map through the first tutorial level. Init queues
 * steps only if the first-boot flag is unset. Arrows and forced presses walk the player from Story
 * to TutorialLevelMain to ItemPlay, and the immortal tutorial is started. The steps then wait at
 * WaitForTransition for TutorialNextStep before the closing cutscene and the saved flag.
 */
using UnityEngine;

public class TutorialFirstLevel : TutorialSingleBase
{
	static TutorialFirstLevel _instance;
	bool _isWaiting = false;
	int _currentCash = 0;
    bool _transitionCalled = false;

    public override void Init()
    {
        // Cleared on every load, before the completion check, so an in-level flag from an earlier
        // run never outlives it.
        PlayerProfile.Instance.ClearTutorialFlag(PlayerProfile.TutorialFlags.Tutorial_FirstBoot_InLevel);

        if (GetGlobalFlag(PlayerProfile.TutorialFlags.Tutorial_FirstBoot))
        {
            return;
        }

        // Set only when steps are queued, so TutorialNextStep does nothing once this tutorial is
        // complete.
        _instance = this;

        AddAnalyticTutorialStart();

        AddFonctionStep(MovieStart);
        // Story
        AddWaitPressButtonStep("Story", true);
        AddWait1Frame();

        AddButtonEnableStep("BackStoryMap", false);
		AddCutsceneStep("Part01");

        // Level1
        AddButtonEnableStep("TutorialLevel1", false);
        AddArrowStep("TutorialLevelMain", true);
        AddWaitPressButtonStep("TutorialLevelMain", true);
        AddArrowStep("TutorialLevelMain", false);
		AddWait1Frame();
		
        AddButtonEnableStep("Shop_Costume", false);

        AddButtonEnableStep("Item1", false);
        AddButtonEnableStep("Item2", false);
        AddButtonEnableStep("Item3", false);
        AddButtonEnableStep("Shop_PowerUps", false);
        AddButtonEnableStep("BackItem", false);

        AddButtonEnableStep("CoinBuy", false);


		AddPauseStep(true);
        AddArrowStep("ItemPlay", true);
        AddWaitPressButtonStep("ItemPlay", true);
        AddArrowStep("ItemPlay", false);
		AddStartOtherTutorialStep("ImmortalTutorial");

		AddFonctionStep(WaitForTransition);
		AddWait1Frame();
		AddCutsceneStep("Part02");
        AddTimedStep(0.5f);
		AddPauseStep(false);
        AddGlobalFlagStep(PlayerProfile.TutorialFlags.Tutorial_FirstBoot, true);
        AddAnalyticTutorialEnd();
    }



	public void MovieStart()
	{
		// Advances at once, so the movie step finishes as soon as it starts.
		MovieEnd();
	}

	public void MovieEnd()
	{
		NextStep();
	}

	public void LaunchTutorialLevel()
	{
        // The session is reset before the level number and Tutorial mode are set, so the level
        // select opens with fresh session data.
        PlaySessionData.Instance.Reset();
		PlaySessionData.Instance.CurrentLevel = 9999;
		PlaySessionData.Instance.CurrentGameMode = PlaySessionData.GameModes.Tutorial;
		PlayerProfile.Instance.SelectedTheme = PlayerProfile.GameTheme.Theme1;

        MenuManager.Instance.ChangeMenu("LevelSelect", null, true, true);
    }

	public void BackMainMenu()
	{
		MenuManager.Instance.ChangeMenu("MainMenu", null, true, true);
    }

    /// <summary>
    /// Grants one patty's price and records the new balance. CheckMoney advances once the balance
    /// drops below that figure.
    /// </summary>
    public void ReadMoney()
	{
        var data = DB.Instance.StoreData.GetStoreItemData(StoreData.StoreItemEnum.Consumable_KrabbyPatty);
		if (data != null)
		{
			PlayerProfile.Instance.AddVirtualCurrency(data.Price, false);
        }
		_currentCash = PlayerProfile.Instance.VirtualCurrency;
	}
	
	public void CheckMoney()
	{
		if (_currentCash > PlayerProfile.Instance.VirtualCurrency)
		{
			NextStep ();
		}
	}

	/// <summary>
	/// The call is latched in _transitionCalled, so a trigger that arrives before WaitForTransition
	/// is reached still advances the tutorial when it gets there.
	/// </summary>
	public static void TutorialNextStep()
	{
		if (_instance != null)
		{
            _instance._transitionCalled = true;
            if (_instance._isWaiting)
				_instance.CallTransition();
        }
	}

	public void WaitForTransition()
	{
		_isWaiting = true;
        if (_instance != null && _transitionCalled)
            _instance.CallTransition();
    }

	void CallTransition()
	{
		// Clearing both flags makes each trigger advance exactly one step.
		_isWaiting = false;
        _transitionCalled = false;
        NextStep ();
	}
}
