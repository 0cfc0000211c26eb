/// <summary>
/// Enables the speed run main menu, then re-runs A/B initialization.
/// </summary>
public class FeatureMenuWithSpeedRunMain : AbstractFeature
{
    public override void OnApplyTesting()
    {
        HoleLobbyManager.Instance.EnableMenuWithSpeedRunMain = true;
        HoleLobbyManager.Instance.InitializeABTests();
    }
}
