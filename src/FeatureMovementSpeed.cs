/// <summary>
/// Sets only the lobby manager's movement speed flag when applied.
/// </summary>
public class FeatureMovementSpeed : AbstractFeature
{
    public override void OnApplyTesting()
    {
        HoleLobbyManager.Instance.EnableMovementSpeed = true;
    }
}
