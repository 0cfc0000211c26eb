/// <summary>
/// Sets the lobby manager's no in-game banner flag when applied.
/// </summary>
public class FeatureNoBannerInGame : AbstractFeature
{
    public override void OnApplyTesting()
    {
        HoleLobbyManager.Instance.EnableNoBannerInGame = true;
    }
}
