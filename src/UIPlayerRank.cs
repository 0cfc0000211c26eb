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
    /// Shows the rank reached with this XP counted from 1 (PlayerManager's rank 0 is rank 1), its
    /// medal, and the XP as "xp / requiredXp XP", requiredXp being the next rank's threshold (at the
    /// last rank, its own). The last rank shown is kept in PlayerPrefs: a higher rank than that is
    /// logged, and a profile's very first show logs nothing.
    /// </summary>
    public void UpdateXp(int xp) {
        int reached = PlayerManager.Instance.GetRank(xp);
        PlayerManager.PlayerRankInfos infos = PlayerManager.Instance.GetRankInfos(reached);
        int rank = reached + 1;
        int nextXp = rank < PlayerManager.Instance.RankInfos.Length ? PlayerManager.Instance.GetRankInfos(rank).requiredXp : infos.requiredXp;

        references.medalImage.sprite = infos.medal;
        references.rankText.text = rank.ToString();
        references.xpText.text = string.Format("{0} / {1} XP", xp, nextXp);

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
