/// <summary>
/// Enables achievements in the lobby manager, then re-runs A/B initialization.
/// </summary>
public class FeatureSkins : AbstractFeature
{
    public override void OnApplyTesting()
    {
        HoleLobbyManager.Instance.EnableAchievements = true;
        HoleLobbyManager.Instance.InitializeABTests();
    }
}
