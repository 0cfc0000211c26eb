/// <summary>
/// Swaps the timer main menu for the battle royale one and enables the alternate bots at
/// sensitivity 6.5, aggressivity time 150 and player target exclusion, then re-runs A/B
/// initialization.
/// </summary>
public class FeatureBattleRoyaleEasy : AbstractFeature
{
    public override void OnApplyTesting()
    {
        HoleLobbyManager.Instance.EnableMenuWithTimerMain = false;
        HoleLobbyManager.Instance.EnableAlternateBattleRoyalBot = true;
        HoleLobbyManager.Instance.BattleRoyalBotSensibility = 6.5f;
        HoleLobbyManager.Instance.BattleRoyalTimeForAggressivityRatio = 150f;
        HoleLobbyManager.Instance.EnableMenuWithBattleRoyaleMain = true;
        HoleLobbyManager.Instance.EnablePlayerTargetExclusion = true;
        HoleLobbyManager.Instance.InitializeABTests();
    }
}
