using UnityEngine;

/// <summary>
/// Script in charge of changing a simple mesh for the mesh we use having low graphic settings for mobile devices (Because they don't support simple shaders)
/// </summary>
public class AndroidSimplifyMesh : MonoBehaviour {

	public Mesh normalMesh;
	public Mesh simplifiedMesh;

	void OnEnable () {
        UpdateMesh();
    }

    public void UpdateMesh()
    {
        // Does nothing outside a scene that has a lobby manager, so the mesh keeps whatever the
        // prefab had.
        if (HoleLobbyManager.Instance == null)
            return;

        // Low settings always swap in the simplified mesh, even when normalMesh is unset; the
        // normal branch is skipped when normalMesh is null.
        if (PlayerData.Instance.LowGraphicSettings)
        {
            // A MeshFilter takes priority; the skinned renderer is only looked at when the object
            // has no MeshFilter.
            MeshFilter filter = GetComponent<MeshFilter>();
            if (filter)
            {
                // Assigning .mesh on a MeshFilter gives this filter its own instance, while the
                // skinned path below sets the shared asset.
                filter.mesh = simplifiedMesh;
            }
            else
            {
                SkinnedMeshRenderer skinnedMesh = GetComponent<SkinnedMeshRenderer>();
                if (skinnedMesh)
                {
                    skinnedMesh.sharedMesh = simplifiedMesh;
                }
            }
        }
        else if(normalMesh != null)
        {
            MeshFilter filter = GetComponent<MeshFilter>();
            if (filter)
            {
                filter.mesh = normalMesh;
            }
            else
            {
                SkinnedMeshRenderer skinnedMesh = GetComponent<SkinnedMeshRenderer>();
                if (skinnedMesh)
                {
                    skinnedMesh.sharedMesh = normalMesh;
                }
            }
        }
    }
}
