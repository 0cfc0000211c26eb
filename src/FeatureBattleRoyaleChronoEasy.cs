/// <summary>
/// Sets easy bot values but never turns on the alternate bot, so they apply only if another variant
/// does.
/// </summary>
public class FeatureBattleRoyaleChronoEasy : AbstractFeature
{
    public override void OnApplyTesting()
    {
        HoleLobbyManager.Instance.EnableBattleRoyaleChrono = true;
        HoleLobbyManager.Instance.BattleRoyalBotSensibility = 6.5f;
        HoleLobbyManager.Instance.BattleRoyalTimeForAggressivityRatio = 150f;
        HoleLobbyManager.Instance.EnableMenuWithBattleRoyaleMain = true;
        HoleLobbyManager.Instance.EnablePlayerTargetExclusion = true;
        HoleLobbyManager.Instance.InitializeABTests();
    }
}
