/// <summary>
/// Sets the lobby manager's home button flag when applied.
/// </summary>
public class FeatureHomeButton : AbstractFeature
{
    public override void OnApplyTesting()
    {
        HoleLobbyManager.Instance.EnableHomeButton = true;
    }
}
