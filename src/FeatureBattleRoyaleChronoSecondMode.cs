/// <summary>
/// Enables battle royale chrono mode alone, then re-runs A/B initialization.
/// </summary>
public class FeatureBattleRoyaleChronoSecondMode : AbstractFeature
{
    public override void OnApplyTesting()
    {
        HoleLobbyManager.Instance.EnableBattleRoyaleChrono = true;
        HoleLobbyManager.Instance.InitializeABTests();
    }
}
