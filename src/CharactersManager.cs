/*
 * Holds the pedestrian splines, pool and prefab, and rolls random spawn settings for walking
 * characters.
 */
using UnityEngine;
using FluffyUnderware.Curvy;

public class CharactersManager : MonoBehaviour
{

    public static CharactersManager Instance;

    [SerializeField] public EditorReferences references = new EditorReferences();

    [System.Serializable]
    public class EditorReferences
    {
        public CurvySpline[] splines;
        public ObjectPool characterPool;
        public WalkingCharacter characterPrefab;
    }

    public struct CharacterSpawnInfos
    {
        public int splineIndex;
        public int skinIndex;
        public int animationIndex;
        public int walkDirection;
        public float xOffset;
        public float initialPosition;
    }

    private void Awake()
    {
        Instance = this;
    }

    public CharacterSpawnInfos GetRandomCharacter()
    {
        // Each index uses the exclusive integer Random.Range, so the skin falls between 0 and
        // skins.Length - 1, and likewise for splines and animations. The walk direction is 1 or -1
        // with even odds, the sideways offset lies within ±1.5 and the start position within 0 to
        // 1.
        var spawnInfo = new CharacterSpawnInfos
        {
            splineIndex = Random.Range(0, references.splines.Length),
            skinIndex = Random.Range(0, references.characterPrefab.references.skins.Length),
			animationIndex = Random.Range(0, references.characterPrefab.references.animations.Length),
			walkDirection = Random.value < 0.5f ? 1 : -1,
			xOffset = Random.Range(-1.5f, 1.5f),
            initialPosition = Random.Range(0.0f, 1.0f)
        };

        return spawnInfo;
    }

    public ObjectPool GetPool()
    {
        return references.characterPool;
    }
}
