using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The lobby's rank badge: medal, rank number and XP towards the next rank, from PlayerManager's
/// rank table. Logs a rank-up once, the first time a higher rank is shown.
/// </summary>
public class UIPlayerRank : MonoBehaviour {

    private const string KEY_LAST_RANK_SHOWN = "UIPlayerRank_LastRank";

    [System.Serializable]
    public class EditorReferences {
        public Image medalImage;
        public Text rankText;
        public Text xpText;
    }
    [SerializeField]
    public EditorReferences references = new EditorReferences();

    #region PUBLIC

    /// <summary>
    /// Shows the rank for this XP as PlayerManager numbers it (with a first threshold of 0 a new
    /// player is rank 1), its medal, and the XP as "xp / requiredXp XP", requiredXp being the XP
    /// that leaves this rank. The last rank shown is kept in PlayerPrefs: a higher rank than that is
    /// logged, and a profile's very first show logs nothing.
    /// </summary>
    public void UpdateXp(int xp) {
        int rank = PlayerManager.Instance.GetRank(xp);
        PlayerManager.PlayerRankInfos infos = PlayerManager.Instance.GetRankInfos(rank);

        references.medalImage.sprite = infos.medal;
        references.rankText.text = rank.ToString();
        references.xpText.text = string.Format("{0} / {1} XP", xp, infos.requiredXp);

        // -1 stands for nothing shown yet on this profile.
        int lastRank = PlayerPrefs.GetInt(KEY_LAST_RANK_SHOWN, -1);
        if (lastRank != -1 && rank > lastRank) {
            AnalyticsManager.LogRankUnlocked(rank);
        }
        if (rank != lastRank) {
            PlayerPrefs.SetInt(KEY_LAST_RANK_SHOWN, rank);
            PlayerPrefs.Save();
        }
    }

    #endregion
}
