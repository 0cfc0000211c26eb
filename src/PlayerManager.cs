using UnityEngine;
using System;

public class PlayerManager : MonoBehaviour 
{
    public static PlayerManager Instance = null;
    public PlayerRankInfos[] RankInfos;

	[Serializable]
	public class PlayerRankInfos
	{
		public Sprite medal;
		public int requiredXp;
	}

	private void Awake() 
	{ 
		Instance = this;
	}

	/// <summary>
	/// Returns the first rank whose threshold is above totalXp, so thresholds must ascend; past the
	/// last one it stays at the last rank. With thresholds 0, 100, 300 and 250 XP, it returns 2.
	/// </summary>
	public int GetRank(int totalXp)
	{
		for(int i = 0; i < RankInfos.Length; i++)
		{
			PlayerRankInfos infos = RankInfos[i];
			if(totalXp < infos.requiredXp)
			{
				return i;
			}
		}
		return RankInfos.Length - 1;
	}

	public PlayerRankInfos GetRankInfos(int rank)
	{
		// An out-of-range rank falls back to the first entry, not the last.
		if(rank >= RankInfos.Length)
		{
			return RankInfos[0];
		}
		else
		{
			return RankInfos[rank];
		}
	}
}
