/*
 * Holds the car splines, pool and prefab, and rolls random spawn settings for cars.
 */
using UnityEngine;
using FluffyUnderware.Curvy;

public class CarManager : MonoBehaviour
{

    public static CarManager Instance;

    [SerializeField] public EditorReferences references = new EditorReferences();

    [System.Serializable]
    public class EditorReferences
    {
        public CurvySpline[] splines;
        public ObjectPool carPool;
        public MovingCar carPrefab;
    }

    public struct CarSpawnInfos
    {
        public int splineIndex;
        public int carIndex;
        public float speed;
        public float xOffset;
    }

    private void Awake()
    {
        Instance = this;
    }

    public CarSpawnInfos GetRandomCar()
    {
        // Spline and skin indices are drawn with an exclusive upper bound, so with non-empty
        // arrays they stay in range; speed is fixed at 15 and the sideways offset lies between
        // -0.5 and 0.5.
        var spawnInfo = new CarSpawnInfos
        {
            splineIndex = Random.Range(0, references.splines.Length),
            carIndex = Random.Range(0, references.carPrefab.references.skins.Length),
            speed = 15f,
            xOffset = Random.Range(-0.5f, 0.5f)
        };
        return spawnInfo;
    }

    public ObjectPool GetPool()
    {
        return references.carPool;
    }
}
