using System.Collections.Generic;

/// <summary>
/// Fisher-Yates shuffle drawing from the engine's Random, so a seeded run repeats.
/// </summary>
public static class FisherYatesRandom
{
    /// <summary>
    /// Shuffles the list in place and returns it.
    /// </summary>
    public static List<T> Fisher_Yates_CardDeck_Shuffle<T>(List<T> aList)
    {
        for (int i = aList.Count - 1; i > 0; i--)
        {
            int j = UnityEngine.Random.Range(0, i + 1);
            T value = aList[j];
            aList[j] = aList[i];
            aList[i] = value;
        }

        return aList;
    }
}
