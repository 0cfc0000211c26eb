using DG.Tweening;
using UnityEngine;

/// <summary>
/// The match's end screens. They only show: GameManager has already credited the XP they list.
/// </summary>
public partial class UIManager
{
    /// <summary>
    /// Formulas.ConvertRatioToXp's rewards above 0, lowest first: one toScaleObject entry each.
    /// </summary>
    private static readonly int[] SPEED_RUN_REWARD_TIERS = { 1, 5, 8, 20, 30, 50, 100 };

    /// <summary>
    /// Opens the game-over screen that EndGame filled. With EnableAlternateReward the alternate
    /// panel also shows the player's rank, score and kills and the XP each gave.
    /// </summary>
    public void ShowEndGame()
    {
        bool alternate = HoleLobbyManager.Instance.EnableAlternateReward;
        references.gameOverObject.SetActive(true);
        references.alternateGameOverObject.SetActive(alternate);
        if (!alternate)
            return;

        Hole hole = GameManager.Instance.CurrentHole;
        int rank = GameManager.Instance.GetRank(hole);
        int rankXp = Formulas.ConvertRankToXp(rank);
        int scoreXp = Formulas.ConvertScoreToXp(hole.Points);
        int killsXp = Formulas.ConvertKillsToXp(hole.Kills);

        references.alternateGameOverPlayerRankText.text = string.Format("#{0}", rank + 1);
        references.alternateGameOverPlayerScoreText.text = hole.Points.ToString();
        references.alternateGameOverPlayerKillsText.text = hole.Kills.ToString();
        references.alternateGameOverRankText.text = string.Format("+{0}", rankXp);
        references.alternateGameOverScoreText.text = string.Format("+{0}", scoreXp);
        references.alternateGameOverKillsText.text = string.Format("+{0}", killsXp);
        references.alternateGameOverTotalText.text = string.Format("+{0}", rankXp + scoreXp + killsXp);
    }

    /// <summary>
    /// Battle-royale screen: n and c are the eater's name and colour (the player's own when not
    /// eaten), points the XP reward, score the hole's points (shown with EnableBattleRoyaleScoring)
    /// and time the chrono in seconds (shown with EnableBattleRoyaleChrono).
    /// </summary>
    public void ShowEndGameBattleRoyale(string n, Color c, int points, int position, bool draw, int score, int time)
    {
        bool eaten = position > 1 && !draw;
        references.gameOverBRObject.SetActive(true);

        references.textBRTitle.text = LocalizationManager.GetTranslation(eaten ? "TXT_BR_DEFEAT" : (draw ? "TXT_BR_DRAW" : "TXT_BR_VICTORY"));
        references.textPosition.text = string.Format("#{0}", position);
        references.textReward.text = string.Format("+{0}", points);

        references.textEatenTitle.gameObject.SetActive(eaten);
        references.textEatenName.gameObject.SetActive(eaten);
        references.textEatenTitle.text = LocalizationManager.GetTranslation("TXT_BR_EATEN_BY");
        references.textEatenName.text = n;
        references.textEatenName.color = c;

        references.scoreRectTransform.gameObject.SetActive(HoleLobbyManager.Instance.EnableBattleRoyaleScoring);
        references.textBRScore.text = score.ToString();
        references.chronoRectTransform.gameObject.SetActive(HoleLobbyManager.Instance.EnableBattleRoyaleChrono);
        references.textChrono.text = string.Format("{0:00}:{1:00}", time / 60, time % 60);

        // The rows pop in one after the other.
        RectTransform[] rows = { references.positionRectTransform, references.rewardRectTransform, references.scoreRectTransform, references.chronoRectTransform };
        for (int i = 0; i < rows.Length; ++i)
        {
            rows[i].localScale = Vector3.zero;
            rows[i].DOScale(Vector3.one, 0.3f).SetDelay(0.15f * i).SetEase(Ease.OutBack);
        }
    }

    /// <summary>
    /// Speed-run screen: the share eaten counts up on its bar, then the reward tier reached is
    /// highlighted; the best share shows through InitializeSpeedRunUI.
    /// </summary>
    public void ShowEndGameSpeedRun(float ratio, int points)
    {
        references.gameOverSpeedRun.SetActive(true);
        InitializeSpeedRunUI();

        int reward = Formulas.ConvertRatioToXp(ratio);
        references.speedRunRewardText.text = string.Format("+{0}", reward);
        references.progressBarGameOver.fillAmount = 0f;

        float shown = 0f;
        DOTween.To(() => shown, x =>
            {
                shown = x;
                references.progressBarGameOver.fillAmount = x;
                references.textScore.text = string.Format("{0:0.00}%", Mathf.Floor(x * 10000) / 100);
            }, ratio, 1f)
            .OnComplete(() =>
            {
                int tier = System.Array.IndexOf(SPEED_RUN_REWARD_TIERS, reward);
                if (tier >= 0 && tier < references.toScaleObject.Length)
                    SetSelectedRewardSpeedRun(tier);
            });
    }
}
