/*
 * Picks spawn settings for animals that move along scene splines, and tracks how many animal
 * prefabs have been captured. GetRandomAnimal favors uncaptured animals, TestSpawnAll yields one
 * entry per prefab, and OnCaptureAnimal marks a capture and pushes the new total to the Zoo
 * achievement.
 */
using System.Collections.Generic;
using UnityEngine;
using FluffyUnderware.Curvy;

public class AnimalsManager : MonoBehaviour {

    public static AnimalsManager Instance;

    [SerializeField] public EditorReferences references = new EditorReferences();

    [System.Serializable]
    public class EditorReferences
    {
        public CurvySpline[] splines;
        public Animal[] animalPrefabs;
    }

    /// <summary>
    /// Plain spawn description: indices into references.splines and references.animalPrefabs, a
    /// travel direction of 1 or -1, and a start value between 0 and 1.
    /// </summary>
    public struct AnimalSpawnInfos
    {
        public int splineIndex;
        public int animalIndex;
        public int direction;
        public float initialPosition;
    }

    private void Awake()
    {
        Instance = this;
    }

    public AnimalSpawnInfos GetRandomAnimal()
    {
        var spawnInfo = new AnimalSpawnInfos
        {
            splineIndex = Random.Range(0, references.splines.Length),
            direction = Random.value < 0.5f ? 1 : -1,
            initialPosition = Random.Range(0.0f, 1.0f),
        };

        // The prefab indices of the animals not captured yet
        var uncapturedAnimals = new List<int>();

        for (int i = 0; i < references.animalPrefabs.Length; i++)
        {
            if (!references.animalPrefabs[i].IsCaptured) uncapturedAnimals.Add(i);
        }

        // With prefabs 0 to 4 and prefabs 1 and 3 captured, the list is {0, 2, 4} and one of those
        // three is picked; any prefab becomes possible again only once all of them are captured.
        if (uncapturedAnimals.Count == 0)
        {
            // Every animal is captured, pick a random animal
            spawnInfo.animalIndex = Random.Range(0, references.animalPrefabs.Length);
        }
        else
        {
            // Pick a non-captured animal
            spawnInfo.animalIndex = uncapturedAnimals[Random.Range(0, uncapturedAnimals.Count)];
        }

        return spawnInfo;
    }

    public AnimalSpawnInfos[] TestSpawnAll()
    {
        var infos = new List<AnimalSpawnInfos>();

        // The animal index follows the loop, so the array holds each prefab exactly once, in
        // prefab order.
        for (int i = 0; i < references.animalPrefabs.Length; i++)
        {
            var spawnInfo = new AnimalSpawnInfos
            {
                splineIndex = Random.Range(0, references.splines.Length),
                direction = Random.value < 0.5f ? 1 : -1,
                initialPosition = Random.Range(0.0f, 1.0f),
                animalIndex = i
            };

            infos.Add(spawnInfo);
        }

        return infos.ToArray();
    }

    public void OnCaptureAnimal(Animal a)
    {
        // Announced before the count is written, so the skin it unlocks is queued behind this banner.
        HoleLobbyManager.Instance.skinNotification.ShowAnimalNotification(a.references.type);
        a.AddCaptured();

        var captured = 0;

        // Counting happens after AddCaptured, so the reported total includes this capture.
        foreach(var anim in references.animalPrefabs)
        {
            if (anim.IsCaptured) captured++;
        }

        AchievementManager.instance.SetPersistentData(AchievementKeys.Zoo, captured);
    }
}
