/// <summary>
/// Enables the timer main menu, then re-runs the lobby's A/B initialization.
/// </summary>
public class FeatureMenuWithTimerMain : AbstractFeature
{
    public override void OnApplyTesting()
    {
        HoleLobbyManager.Instance.EnableMenuWithTimerMain = true;
        HoleLobbyManager.Instance.InitializeABTests();
    }
}
