/// <summary>
/// Enables the alternate reward flag, then re-runs the lobby's A/B initialization.
/// </summary>
public class FeatureTimerAlternateReward : AbstractFeature
{
    public override void OnApplyTesting()
    {
        HoleLobbyManager.Instance.EnableAlternateReward = true;
        HoleLobbyManager.Instance.InitializeABTests();
    }
}
