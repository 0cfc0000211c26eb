/// <summary>
/// Swaps the timer main menu for the battle royale one and enables the alternate bots at
/// sensitivity 10 and aggressivity time 60, then re-runs A/B initialization.
/// </summary>
public class FeatureBattleRoyaleHard : AbstractFeature
{
    public override void OnApplyTesting()
    {
        HoleLobbyManager.Instance.EnableMenuWithTimerMain = false;
        HoleLobbyManager.Instance.EnableAlternateBattleRoyalBot = true;
        HoleLobbyManager.Instance.BattleRoyalBotSensibility = 10f;
        HoleLobbyManager.Instance.BattleRoyalTimeForAggressivityRatio = 60f;
        HoleLobbyManager.Instance.EnableMenuWithBattleRoyaleMain = true;
        HoleLobbyManager.Instance.InitializeABTests();
    }
}
