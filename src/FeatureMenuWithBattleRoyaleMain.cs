/// <summary>
/// Enables the battle royale main menu, then re-runs A/B initialization.
/// </summary>
public class FeatureMenuWithBattleRoyaleMain : AbstractFeature
{
    public override void OnApplyTesting()
    {
        HoleLobbyManager.Instance.EnableMenuWithBattleRoyaleMain = true;
        HoleLobbyManager.Instance.InitializeABTests();
    }
}
