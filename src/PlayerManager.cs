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
	/// Returns the last rank whose threshold totalXp has reached, so thresholds must ascend from the
	/// first rank's 0. With thresholds 0, 100 and 300, 250 XP gives rank 1 and 300 XP or more 2.
	/// </summary>
	public int GetRank(int totalXp)
	{
		for(int i = 0; i < RankInfos.Length; i++)
		{
			PlayerRankInfos infos = RankInfos[i];
			if(totalXp < infos.requiredXp)
			{
				return i - 1;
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
