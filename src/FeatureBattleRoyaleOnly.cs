/// <summary>
/// Enables battle royale only mode, then re-runs the lobby's A/B initialization.
/// </summary>
public class FeatureBattleRoyaleOnly : AbstractFeature
{
    public override void OnApplyTesting()
    {
        HoleLobbyManager.Instance.EnableBattleRoyaleOnly = true;
        HoleLobbyManager.Instance.InitializeABTests();
    }
}
