/// <summary>
/// Sets the lobby manager's EnableRVEndGame flag when this feature applies.
/// </summary>
public class FeatureRVEndGame : AbstractFeature
{
    public override void OnApplyTesting()
    {
        HoleLobbyManager.Instance.EnableRVEndGame = true;
    }
}
