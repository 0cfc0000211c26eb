/// <summary>
/// Sets the lobby manager's EnableRVBigger flag when this feature applies.
/// </summary>
public class FeatureRVBigger : AbstractFeature
{
    public override void OnApplyTesting()
    {
        HoleLobbyManager.Instance.EnableRVBigger = true;
    }
}
