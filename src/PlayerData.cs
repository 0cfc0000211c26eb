using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's saved profile: XP, chosen skin, settings, best speed-run score, and the skins
/// unlocked and used. Loaded from PlayerPrefs in Awake (it sits first in the scene so the others
/// find it filled) and written back by SaveData, so a PlayerPrefs wipe gives a fresh profile.
/// </summary>
public class PlayerData : MonoBehaviour
{
    public static PlayerData Instance = null;

    private const string KEY_XP = "PlayerData_Xp";
    private const string KEY_SKIN = "PlayerData_Skin";
    private const string KEY_VIBRATIONS = "PlayerData_Vibrations";
    private const string KEY_LOW_GRAPHICS = "PlayerData_LowGraphics";
    private const string KEY_BEST_SPEED_RUN = "PlayerData_BestSpeedRun";
    private const string KEY_SKINS_UNLOCKED = "PlayerData_SkinsUnlocked";
    private const string KEY_SKINS_USED = "PlayerData_SkinsUsed";

    public int Xp;
    /// <summary>
    /// The chosen skin's SkinParameters.skinIndex; 0, the first default skin, for a new player.
    /// </summary>
    public int Skin;
    public bool Vibrations = true;
    public bool LowGraphicSettings;
    /// <summary>
    /// Best share of the city eaten in a speed run, as a percentage (0 to 100).
    /// </summary>
    public float BestScoreSpeedRun;

    private HashSet<int> _unlockedSkins = new HashSet<int>();
    private HashSet<int> _usedSkins = new HashSet<int>();

    private void Awake()
    {
        Instance = this;

        Xp = PlayerPrefs.GetInt(KEY_XP, 0);
        Skin = PlayerPrefs.GetInt(KEY_SKIN, 0);
        Vibrations = PlayerPrefs.GetInt(KEY_VIBRATIONS, 1) == 1;
        LowGraphicSettings = PlayerPrefs.GetInt(KEY_LOW_GRAPHICS, 0) == 1;
        BestScoreSpeedRun = PlayerPrefs.GetFloat(KEY_BEST_SPEED_RUN, 0f);
        _unlockedSkins = LoadSet(KEY_SKINS_UNLOCKED);
        _usedSkins = LoadSet(KEY_SKINS_USED);
    }

    #region PUBLIC

    /// <summary>
    /// Writes the whole profile to PlayerPrefs and saves it to disk.
    /// </summary>
    public void SaveData()
    {
        PlayerPrefs.SetInt(KEY_XP, Xp);
        PlayerPrefs.SetInt(KEY_SKIN, Skin);
        PlayerPrefs.SetInt(KEY_VIBRATIONS, Vibrations ? 1 : 0);
        PlayerPrefs.SetInt(KEY_LOW_GRAPHICS, LowGraphicSettings ? 1 : 0);
        PlayerPrefs.SetFloat(KEY_BEST_SPEED_RUN, BestScoreSpeedRun);
        PlayerPrefs.SetString(KEY_SKINS_UNLOCKED, string.Join(",", _unlockedSkins));
        PlayerPrefs.SetString(KEY_SKINS_USED, string.Join(",", _usedSkins));
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Marks a skin (by skinIndex) unlocked; kept on disk at the next SaveData.
    /// </summary>
    public void SetSkinUnlocked(int skinIndex)
    {
        _unlockedSkins.Add(skinIndex);
    }

    /// <summary>
    /// Default skins are always unlocked; the others once an achievement unlocked them.
    /// </summary>
    public bool IsSkinUnlocked(int skinIndex)
    {
        SkinParameters skin = SkinManager.Instance.GetSkinWithIndex(skinIndex);
        return (skin != null && skin.isDefaultSkin) || _unlockedSkins.Contains(skinIndex);
    }

    /// <summary>
    /// Records that a match was played with this skin, saved at once.
    /// </summary>
    public void RegisterSkinUse(int skinIndex)
    {
        _usedSkins.Add(skinIndex);
        SaveData();
    }

    public bool HasUsedSkin(int skinIndex)
    {
        return _usedSkins.Contains(skinIndex);
    }

    #endregion

    /// <summary>
    /// Reads a set of skin indexes stored as a comma-separated list, e.g. "2,5".
    /// </summary>
    private HashSet<int> LoadSet(string key)
    {
        HashSet<int> set = new HashSet<int>();
        foreach (string s in PlayerPrefs.GetString(key, string.Empty).Split(','))
        {
            int index;
            if (int.TryParse(s, out index)) set.Add(index);
        }
        return set;
    }
}
