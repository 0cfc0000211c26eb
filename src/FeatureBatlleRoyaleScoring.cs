/// <summary>
/// Switches the main menu from timer to battle royale, enables battle royale scoring, then re-runs
/// the lobby's A/B initialization.
/// </summary>
public class FeatureBatlleRoyaleScoring : AbstractFeature
{
    public override void OnApplyTesting()
    {
        HoleLobbyManager.Instance.EnableMenuWithTimerMain = false;
        HoleLobbyManager.Instance.EnableMenuWithBattleRoyaleMain = true;
        
        HoleLobbyManager.Instance.EnableBattleRoyaleScoring = true;
        HoleLobbyManager.Instance.InitializeABTests();
    }
}
