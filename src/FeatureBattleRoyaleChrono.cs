/// <summary>
/// Switches the timer main menu to the battle royale one, enables chrono mode, then re-runs A/B
/// initialization.
/// </summary>
public class FeatureBattleRoyaleChrono : AbstractFeature
{
    public override void OnApplyTesting()
    {
        HoleLobbyManager.Instance.EnableMenuWithTimerMain = false;
        HoleLobbyManager.Instance.EnableMenuWithBattleRoyaleMain = true;
        
        HoleLobbyManager.Instance.EnableBattleRoyaleChrono = true;
        HoleLobbyManager.Instance.InitializeABTests();
    }
}
