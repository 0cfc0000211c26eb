/*
 * Finds skins by their skinIndex field, unlocks achievement skins and records skin use. Unlocking
 * saves the player data before notifying the lobby. Each use recounts the non-default skins the
 * player has used and stores that count as the SkinUsed achievement value.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkinManager : MonoBehaviour
{
	public static SkinManager Instance = null;

	public List<SkinParameters> Skins;

	private Dictionary<string, int> gameCountPerSkin = new Dictionary<string, int>();

	private void Awake() 
	{ 
		Instance = this;
	}

    public SkinParameters GetSkinWithIndex(int index)
    {
        // Find returns null when no skin has this index.
        return Skins.Find(s => s.skinIndex == index);
    }

	public void UnlockSkinWithAchievement(int index)
	{
		PlayerData.Instance.SetSkinUnlocked(index);
		
		PlayerData.Instance.SaveData();

		SkinParameters skin = GetSkinWithIndex(index);
		HoleLobbyManager.Instance.HasUnlockedSkin = true;
		HoleLobbyManager.Instance.skinNotification.SkinUnlocked(skin);
	}

    public void RegisterSkinUse(int index)
    {
        PlayerData.Instance.RegisterSkinUse(index);

		// Distinct non-default skins ever used.
		int usedSkinCount = 0;
		foreach(var skin in Skins)
		{
			if(skin.isDefaultSkin)
				continue;

			if(PlayerData.Instance.HasUsedSkin(skin.skinIndex))
			{
				usedSkinCount++;
			}
		}

		AchievementManager.instance.SetPersistentData(AchievementKeys.SkinUsed, usedSkinCount);
    }
}
