/*
 * Holds the spawn position transforms for one spawn point, set in the inspector.
 */
using System;
using UnityEngine;

public class MapSpawnPoint : MonoBehaviour
{
	[Serializable]
    public class EditorReferences
    {
		public Transform[] spawnPosition;
    }

    [SerializeField]
    public EditorReferences references = new EditorReferences();
}
