/*
 * Ties an achievement to one AchievementManager data key and, when validated, unlocks its skin
 * through SkinManager.
 */
using System;
using Lean.Localization;
using UnityEngine;

public class GenericHoleAchievement : Achievement
{
    //reference to needed skin values
    public SkinParameters skinParameters;
    public AchievementKeys CurrentStateKey;

    //instead of playerprefs value, return skin value
    public override int GetRealCurrentState()
    {
        return AchievementManager.instance.GetData(CurrentStateKey);
    }

    public override void OnValidation()
    {
        SkinManager.Instance.UnlockSkinWithAchievement(unlockableSkinId);
    }

    public override string GetDescription()
    {
        // The description is a localization phrase name; with "# ###" an objective of 10000 shows
        // as "10 000".
        return LocalizationManager.GetTranslation(description).Replace("{X}", objective.ToString("# ###"));
    }
}
