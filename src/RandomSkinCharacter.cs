using System;
using UnityEngine;

/// <summary>
/// Class having responsability of choosing randomly a skin between multiple for animals / people
/// </summary>
public class RandomSkinCharacter : MonoBehaviour {

	[SerializeField]
    public EditorReferences references = new EditorReferences();

    void Start()
    {
        foreach (GameObject skin in references.skins)
        {
            skin.SetActive(false);
        }
        // Exactly one skin stays active; skins must not be empty.
        references.skins[UnityEngine.Random.Range(0, references.skins.Length)].SetActive(true);
    }

    [Serializable]
    public class EditorReferences
    {
        public GameObject[] skins;
    }
}
