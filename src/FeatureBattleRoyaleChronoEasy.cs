/// <summary>
/// Chrono mode with easy alternate bots (sensitivity 6.5, aggressivity time 150) and player
/// exclusion.
/// </summary>
public class FeatureBattleRoyaleChronoEasy : AbstractFeature
{
    public override void OnApplyTesting()
    {
        HoleLobbyManager.Instance.EnableBattleRoyaleChrono = true;
        HoleLobbyManager.Instance.EnableAlternateBattleRoyalBot = true;
        HoleLobbyManager.Instance.BattleRoyalBotSensibility = 6.5f;
        HoleLobbyManager.Instance.BattleRoyalTimeForAggressivityRatio = 150f;
        HoleLobbyManager.Instance.EnableMenuWithBattleRoyaleMain = true;
        HoleLobbyManager.Instance.EnablePlayerTargetExclusion = true;
        HoleLobbyManager.Instance.InitializeABTests();
    }
}
