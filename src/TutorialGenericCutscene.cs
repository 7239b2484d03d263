/*
 * Plays one pausing cutscene, optionally only once. A flag chosen by name in the inspector is
 * checked to skip the cutscene and is saved at the end; the None flag turns off both.
 */
using UnityEngine;

public class TutorialGenericCutscene : TutorialSingleBase
{
    [StringEnum(typeof(PlayerProfile.TutorialFlags))]
    public string SaveGenericFlag = PlayerProfile.TutorialFlags.Tutorial_GenericCutsceneNone.ToString();


    public override void Init()
    {
        var flag = SaveGenericFlag.ToEnum<PlayerProfile.TutorialFlags>();
        if (flag != PlayerProfile.TutorialFlags.Tutorial_GenericCutsceneNone && GetGlobalFlag(flag))
        {
            return;
        }

        AddPauseStep(true);
        AddCutsceneStep("Part01");
        AddPauseStep(false);
        if (flag != PlayerProfile.TutorialFlags.Tutorial_GenericCutsceneNone)
            AddGlobalFlagStep(flag);
    }
}
