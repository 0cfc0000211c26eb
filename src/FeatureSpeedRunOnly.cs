/// <summary>
/// Enables speed run only mode, then re-runs A/B initialization.
/// </summary>
public class FeatureSpeedRunOnly : AbstractFeature
{
    public override void OnApplyTesting()
    {
        HoleLobbyManager.Instance.EnableSpeedRunOnly = true;
        HoleLobbyManager.Instance.InitializeABTests();
    }
}
