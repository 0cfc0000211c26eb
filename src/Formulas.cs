/*
 * Static helpers that turn game results into experience. Size-indexed tables give the XP needed to
 * level up and the XP per point. Step functions map a completion ratio, a finishing rank, a score
 * or a kill count to XP. Only GetXpRequiredToLevelUp reads shared state, choosing its table from
 * the lobby's EnableEnlargeSpeed flag.
 */
using UnityEngine;

public static class Formulas
{
	private static readonly int[] CLASSIC_XP_TABLE =
		{ 0, 10, 17, 24, 31, 38, 45, 52, 59, 66, 73, 80, 87, 94, 101, 108, 115, 122, 129, 136, 143 };

	private static readonly int[] FAST_START_XP_TABLE =
		{ 0, 3, 8, 14, 22, 29, 38, 46, 54, 63, 71, 79, 87, 94, 102, 109, 115, 122, 128, 134, 139 };

	private static readonly int[] FAST_XP_TABLE =
		{ 0, 3, 8, 13, 20, 27, 34, 41, 48, 54, 61, 68, 74, 80, 86, 91, 97, 102, 106, 111, 115 };

	private static readonly int[] POINTS_PER_SIZE_TABLE =
		{ 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 16, 18, 20, 23, 28, 30 };

	public static int GetXpByEatingPlayer(int otherPlayerLevel)
	{
		return otherPlayerLevel * 5;
	}

	/// <summary>
	/// Sizes outside the table are clamped to its ends, so a negative size reads entry 0 and size
	/// 25 reads entry 20.
	/// </summary>
	public static int GetXpRequiredToLevelUp(int currentSize)
	{
		if (HoleLobbyManager.Instance.EnableEnlargeSpeed)
		{
			currentSize = Mathf.Clamp(currentSize, 0, FAST_START_XP_TABLE.Length - 1);
			return FAST_START_XP_TABLE[currentSize];
		}

		currentSize = Mathf.Clamp(currentSize, 0, CLASSIC_XP_TABLE.Length - 1);
		return CLASSIC_XP_TABLE[currentSize];
	}

	public static int GetXpPerPoint(int size)
	{
		size = Mathf.Clamp(size, 0, POINTS_PER_SIZE_TABLE.Length - 1);
		return POINTS_PER_SIZE_TABLE[size];
	}

	/// <summary>
	/// The bounds are checked in rising order and the first one the ratio falls below wins: 0.75
	/// gives 8, 0.95 gives 50, and 0.99 or more gives 100.
	/// </summary>
	public static int ConvertRatioToXp(float ratio)
	{
		if (ratio < 0.2f)
		{
			return 0;
		}

		if (ratio < 0.5f)
		{
			return 1;
		}

		if (ratio < 0.7f)
		{
			return 5;
		}

		if (ratio < 0.8f)
		{
			return 8;
		}

		if (ratio < 0.9f)
		{
			return 20;
		}

		if (ratio < 0.95f)
		{
			return 30;
		}

		if (ratio < 0.99f)
		{
			return 50;
		}

		return 100;
	}

	public static int ConvertRankToXpBattleRoyale(int rank)
	{
		switch (rank)
		{
			case 0:
				return 30;
			case 1:
				return 20;
			case 2:
				return 15;
			case 3:
				return 10;
			case 4:
				return 8;
			case 5:
				return 6;
			case 6:
				return 4;
			case 7:
				return 3;
			case 8:
				return 2;
			default:
				return 1;
		}
	}

	public static int ConvertRankToXp(int rank)
	{
		switch (rank)
		{
			case 0:
				return 20;
			case 1:
				return 10;
			case 2:
				return 5;
			case 3:
			case 4:
				return 2;
			default:
				return 1;
		}
	}

	/// <summary>
	/// Dividing by 100f and flooring keeps whole hundreds: 250 gives 2 and -50 gives -1.
	/// </summary>
	public static int ConvertScoreToXp(int score)
	{
		return Mathf.FloorToInt(score / 100f);
	}

	public static int ConvertKillsToXp(int k)
	{
		return k;
	}

}
