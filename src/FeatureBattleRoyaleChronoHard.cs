/// <summary>
/// Enables chrono mode with the alternate battle royale bots at sensitivity 10 and aggressivity
/// time 60, then re-runs the lobby's A/B initialization.
/// </summary>
public class FeatureBattleRoyaleChronoHard : AbstractFeature
{
    public override void OnApplyTesting()
    {
        HoleLobbyManager.Instance.EnableBattleRoyaleChrono = true;
        HoleLobbyManager.Instance.EnableAlternateBattleRoyalBot = true;
        HoleLobbyManager.Instance.BattleRoyalBotSensibility = 10f;
        HoleLobbyManager.Instance.BattleRoyalTimeForAggressivityRatio = 60f;
        HoleLobbyManager.Instance.InitializeABTests();
    }
}
