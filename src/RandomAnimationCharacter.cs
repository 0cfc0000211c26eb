using System;
using UnityEngine;

/// <summary>
/// Class having responsability of choosing randomly an animation between multiple for animals / people
/// </summary>
public class RandomAnimationCharacter : MonoBehaviour {

    [SerializeField]
    public EditorReferences references = new EditorReferences();

    private void Start()
    {
        // animations must not be empty; the pick happens once at start.
        references.animator.runtimeAnimatorController = references.animations[UnityEngine.Random.Range(0, references.animations.Length)];
    }

    [Serializable]
    public class EditorReferences
    {
        public RuntimeAnimatorController[] animations;
        public Animator animator;
    }
}
