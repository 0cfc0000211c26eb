/// <summary>
/// Enables chrono mode with the alternate battle royale bots at sensitivity 8.5, aggressivity time
/// 120 and player target exclusion, then re-runs the lobby's A/B initialization.
/// </summary>
public class FeatureBattleRoyaleChronoNormal : AbstractFeature
{
    public override void OnApplyTesting()
    {
        HoleLobbyManager.Instance.EnableBattleRoyaleChrono = true;
        HoleLobbyManager.Instance.EnableAlternateBattleRoyalBot = true;
        HoleLobbyManager.Instance.BattleRoyalBotSensibility = 8.5f;
        HoleLobbyManager.Instance.BattleRoyalTimeForAggressivityRatio = 120f;
        HoleLobbyManager.Instance.EnablePlayerTargetExclusion = true;
        HoleLobbyManager.Instance.InitializeABTests();
    }
}
