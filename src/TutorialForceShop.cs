/*
 * Forces a first purchase in the store. After an outside trigger it plays a cutscene, returns to
 * the main menu and leaves only the Store button usable. In the store it disables everything
 * except the Krabby Patty item, opens the consumables tab and waits until the player has spent
 * money. InTutorial marks a run in progress, and Main marks the tutorial done, which stops Init
 * from queueing steps again.
 */
using UnityEngine;

public class TutorialForceShop : TutorialSingleBase
{
    static TutorialForceShop _instance;
    bool _isWaiting = false;
    int _currentCash = 0;

    public override void Init()
    {
        _instance = this;
        // Cleared before the check, so an InTutorial flag left by an unfinished run does not
        // persist.
        PlayerProfile.Instance.ClearTutorialFlag(PlayerProfile.TutorialFlags.Tutorial_ForceShop_InTutorial);

        if (GetGlobalFlag(PlayerProfile.TutorialFlags.Tutorial_ForceShop_Main))
        {
            return;
        }

        AddFonctionStep(WaitForTransition);

        AddGlobalFlagStep(PlayerProfile.TutorialFlags.Tutorial_ForceShop_InTutorial, true);
        AddWait1Frame();
        AddCutsceneStep("Part06");
        AddFonctionStep(BackMainMenu, true);
        AddWait1Frame();
                AddAnalyticTutorialStart();
        AddButtonEnableStep("MoreNick", false);
        AddButtonEnableStep("Option", false);
        AddButtonEnableStep("Achievement", false);
        AddButtonEnableStep("Store", false);
        AddButtonEnableStep("Story", false);
        AddWait1Frame();
        AddArrowStep("Store", true);
        AddWaitPressButtonStep("Store", true);
        AddArrowStep("Store", false);
        AddWait1Frame();
        AddCutsceneStep("Part07");

        AddButtonEnableStep("Lock1", false);
        AddButtonEnableStep("Pogo", false);
        AddButtonEnableStep("Lock2", false);
        AddButtonEnableStep("Lock3", false);
        AddButtonEnableStep("Lock4", false);
        AddButtonEnableStep("Lock5", false);

        AddButtonEnableStep("Shop_Costume", false);
        AddButtonEnableStep("Shop_Shield", false);
        AddButtonEnableStep("Shop_HeadStart", false);
        AddButtonEnableStep("Shop_Coins1", false);
        AddButtonEnableStep("Shop_Coins2", false);
        AddButtonEnableStep("Shop_Coins3", false);
        AddButtonEnableStep("Shop_Coins4", false);
        AddButtonEnableStep("Shop_PirateBooty", false);
        AddButtonEnableStep("Shop_CoinDoubler", false);
        AddButtonEnableStep("StoreBack", false);

        AddDragStoreScrollStep();

        AddArrowStep("Shop_KrabbyPatty", true);

        // CheckMoney is the polled handler. ReadMoney gives the player one patty's price and
        // records the balance, so the purchase can be detected.
        AddStateStep(CheckMoney, ReadMoney, null);

        AddArrowStep("Shop_KrabbyPatty", false);
        AddButtonEnableStep("Shop_KrabbyPatty", false);

        // The flags are saved before Part08 and the back button, so the run counts as done once
        // the purchase is made, even if the closing steps never finish.
        AddGlobalFlagStep(PlayerProfile.TutorialFlags.Tutorial_ForceShop_InTutorial, false);
        AddGlobalFlagStep(PlayerProfile.TutorialFlags.Tutorial_ForceShop_Main, true);
        AddAnalyticTutorialEnd();
        AddCutsceneStep("Part08");

        AddArrowStep("StoreBack", true);
        AddButtonEnableStep("StoreBack", true);
        AddWaitPressButtonStep("StoreBack", true);
        AddArrowStep("StoreBack", false);

    }
    public void BackMainMenu()
    {
        MenuManager.Instance.ChangeMenu("MainMenu", null, true, true);
    }
    
    /// <summary>
    /// Example: 100 coins and a price of 50 record 150. Buying the patty for 50 drops the balance
    /// to 100, which is below 150, so CheckMoney advances.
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
        // The balance must fall strictly below the recorded figure, so a purchase that costs
        // nothing never advances.
        if (_currentCash > PlayerProfile.Instance.VirtualCurrency)
        {
            NextStep();
        }
    }
    public void AddDragStoreScrollStep()
    {
        // The step's action opens the consumables tab and advances by itself at once.
        AddStep_Inner(null, () => {
            StoreManager.Instance.OpenConsumables();
            NextStep();
        }, null, 0, null, 0f, false, null);
    }

    /// <summary>
    /// Advances only while waiting at WaitForTransition; a call that comes earlier is not latched
    /// and is lost.
    /// </summary>
    public static void TutorialNextStep()
    {
        if (_instance != null && _instance._isWaiting)
            _instance.CallTransition();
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
