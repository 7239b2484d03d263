/*
 * Drives the in-level part of the first-boot tutorial. It marks the player as in the tutorial
 * level and waits for a death signal through TutorialNextStep. It then shows a paused cutscene and
 * waits for the game mode to leave Tutorial before clearing the in-level flag.
 */
using UnityEngine;

public class TutorialImmortal : TutorialSingleBase
{
    static TutorialImmortal _instance;
    bool canDie = false;

    public override void Init()
    {
        _instance = this;
        PlayerProfile.Instance.ClearTutorialFlag(PlayerProfile.TutorialFlags.Tutorial_FirstBoot_InLevel);

        AddGlobalFlagStep(PlayerProfile.TutorialFlags.Tutorial_FirstBoot_InLevel, true);
        AddFonctionStep(WaitForDeath);
		AddPauseStep(true);
		AddCutsceneStep("Part01");
		AddPauseStep(false);
        AddStateStep(WaitEndLevel, null, null);
        AddGlobalFlagStep(PlayerProfile.TutorialFlags.Tutorial_FirstBoot_InLevel, false);
    }

    /// <summary>
    /// Ignored until WaitForDeath has run. CallDeath clears canDie, so a second death does not
    /// advance another step.
    /// </summary>
    public static void TutorialNextStep()
    {
        if (_instance != null && _instance.canDie)
            _instance.CallDeath();
    }

    /// <summary>
    /// Polled every frame; advances once the game mode is no longer Tutorial.
    /// </summary>
    public void WaitEndLevel()
    {
        if (PlaySessionData.Instance.CurrentGameMode != PlaySessionData.GameModes.Tutorial)
        {
            NextStep();
        }
    }

    public void WaitForDeath()
    {
        canDie = true;

        // Outside Tutorial mode the flag is cleared and the component disabled instead of waiting.
        if (PlaySessionData.Instance.CurrentGameMode != PlaySessionData.GameModes.Tutorial)
        {
            PlayerProfile.Instance.ClearTutorialFlag(PlayerProfile.TutorialFlags.Tutorial_FirstBoot_InLevel);
            enabled = false;
        }
    }

    void CallDeath()
    {
        canDie = false;
        NextStep();
    }

}
