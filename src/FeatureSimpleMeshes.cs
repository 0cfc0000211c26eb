/// <summary>
/// Enables simple meshes, switches player data to low graphics and saves that data at once.
/// </summary>
public class FeatureSimpleMeshes : AbstractFeature
{
    public override void OnApplyTesting()
    {
        HoleLobbyManager.Instance.EnableSimpleMeshes = true;
        PlayerData.Instance.LowGraphicSettings = true;
        PlayerData.Instance.SaveData();
    }
}
