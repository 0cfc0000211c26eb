/// <summary>
/// Sets the enlarge speed flag, which makes Formulas use its fast-start level-up table.
/// </summary>
public class FeatureEnlargeSpeed : AbstractFeature
{
    public override void OnApplyTesting()
    {
        HoleLobbyManager.Instance.EnableEnlargeSpeed = true;
    }
}
