/// <summary>
/// Sets the lobby manager's easy onboarding flag when applied.
/// </summary>
public class FeatureEasyOnboarding : AbstractFeature
{
    public override void OnApplyTesting()
    {
        HoleLobbyManager.Instance.EnableEasyOnboarding = true;
    }
}
