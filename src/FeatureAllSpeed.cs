/// <summary>
/// Turns on both the movement speed and enlarge speed lobby flags.
/// </summary>
public class FeatureAllSpeed : AbstractFeature
{
    public override void OnApplyTesting()
    {
        HoleLobbyManager.Instance.EnableMovementSpeed = true;
        HoleLobbyManager.Instance.EnableEnlargeSpeed = true;
    }
}
