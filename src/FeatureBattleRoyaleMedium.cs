/// <summary>
/// Swaps the timer main menu for the battle royale one and enables the alternate bots at
/// sensitivity 8.5, aggressivity time 120 and player target exclusion, then re-runs A/B
/// initialization.
/// </summary>
public class FeatureBattleRoyaleMedium : AbstractFeature
{
    public override void OnApplyTesting()
    {
        HoleLobbyManager.Instance.EnableMenuWithTimerMain = false;
        HoleLobbyManager.Instance.EnableAlternateBattleRoyalBot = true;
        HoleLobbyManager.Instance.BattleRoyalBotSensibility = 8.5f;
        HoleLobbyManager.Instance.BattleRoyalTimeForAggressivityRatio = 120f;
        HoleLobbyManager.Instance.EnableMenuWithBattleRoyaleMain = true;
        HoleLobbyManager.Instance.EnablePlayerTargetExclusion = true;
        HoleLobbyManager.Instance.InitializeABTests();
    }
}
