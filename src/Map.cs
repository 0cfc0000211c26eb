/*
 * Registers the map that most recently ran Awake as the static instance, holds its spawn points,
 * and sets its yaw.
 */
using UnityEngine;

public class Map : MonoBehaviour
{	
	public static Map Instance = null;
	
	[System.Serializable]
    public class EditorReferences
    {
		public MapSpawnPoint[] spawnPoints;
    }

    [SerializeField]
    public EditorReferences references = new EditorReferences();

	private void Awake()
	{
		Instance = this;
	}

    public void SetRotation(float rot)
    {
		// Replaces the whole rotation, so any X or Z tilt is lost.
		transform.rotation = Quaternion.Euler(new Vector3(0, rot, 0));
    }

}
