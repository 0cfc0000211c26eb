/*
 * Runs the match canvas. InitGame lays out the loading screen and HUD for the lobby's current game
 * mode. PlayCountdown and StartGame then switch between the loading, countdown and game panels.
 * The end-game methods log analytics, vibrate if enabled, and show results after 1.5 seconds.
 * During play, pooled texts from pointsTextPool rise and fade for points, level-ups and kill
 * streaks, and Update closes a streak five seconds after its last kill. UpdatePoints rebuilds the
 * live leaderboard from GameManager's holes on every call, and EndGame and the rewarded-video
 * callback share _rewardedPoint.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public partial class UIManager : MonoBehaviour
{
    public static UIManager Instance = null;

    /// <summary>
    /// Widgets grouped by screen and assigned in the inspector. Each method reaches them through
    /// these fields, so one left unassigned fails only when the method that uses it runs.
    /// </summary>
    [Serializable]
    public class EditorReferences
    {
        #region Header Loading

        [Header("Loading")]

        public GameObject loadingObject;
        public Image loadingImage;
        public Text loadingText;
        public Text tipsText;
        public Text gameplayText;
        public Text durationText;

        #endregion Header Loading

        #region Header Countdown

        [Header("Countdown")]

        public GameObject tutorialObject;
        public GameObject countdownObject;

        #endregion Header Countdown

        #region header Game

        [Header("Game")]

        public GameObject gameObject;

        public Text timeText;
        public UIArrowhead arrowHeadPrefab;
        public UIRemainingTime remainingTime;
        public GameObject respawnObject;
        public Text eatenNameText;
        public Text killText;
        /// <summary>
        /// Shared by the point, level-up and kill texts. Each GetNext result is fully restyled
        /// before use, because it may still carry an earlier message's tweens, color and position.
        /// </summary>
        public ObjectPool pointsTextPool;
        public GameObject timer;
        public GameObject kill;

        public GameObject homeButton;
        public UISettings homeQuitPanel;

        #endregion header Game

        #region Header GameOver

        [Header("GameOver")]

        public GameObject gameOverObject;

        /// <summary>
        /// Filled from the top in score order. Slots past the hole count are hidden.
        /// </summary>
        public UIFinalRankingElement[] finalRankElements;

        public GameObject classicGameOverButton;

        public GameObject endGameRVGameOverButton;

        public CanvasGroup endGameRVGameOverCanvasGroup;

        public Text endGameRVRewardedText;

        #endregion Header GameOver

        #region Header AlternateGameOver

        [Header("AlternateGameOver")]

        public GameObject alternateGameOverObject;

        public Text alternateGameOverRankText;

        public Text alternateGameOverScoreText;

        public Text alternateGameOverKillsText;

        public Text alternateGameOverTotalText;

        public Text alternateGameOverPlayerRankText;

        public Text alternateGameOverPlayerScoreText;

        public Text alternateGameOverPlayerKillsText;

        #endregion Header AlternateGameOver

        #region Header Leaderboard

        [Header("Leaderboard")]

        public UIRealTimeRankingElement[] rankingElements;

        /// <summary>
        /// Extra row shown only when the local player is not in any of the rankingElements rows.
        /// </summary>
        public UIRealTimeRankingElement localPlayerRanking;

        #endregion Header Leaderboard

        #region Header GameOver BattleRoyal

        [Header("GameOver BattleRoyal")]

        public GameObject gameOverBRObject;
        public Text textBRTitle;
        public Text textPosition;
        public Text textReward;
        public Text textEatenName;
        public Text textEatenTitle;
        public Text textChrono;

        public GameObject players;

        public Text textPlayers;

        public RectTransform positionRectTransform;
        public RectTransform rewardRectTransform;
        public RectTransform scoreRectTransform;
        public RectTransform chronoRectTransform;

        public Text textBRScore;

        #endregion Header GameOver BattleRoyal

        #region Header Speed Run

        [Header("Speed Run")]

        public GameObject gameOverSpeedRun;

        public GameObject progress;

        public Image progressBar;

        public Text textProgress;

        public Text bestTextProgress;

	    public Text textScore;

        public Text speedRunRewardText;

        public Image progressBarGameOver;

	    /// <summary>
	    /// Indexed by SetSelectedRewardSpeedRun, so the index passed there must be inside this
	    /// array.
	    /// </summary>
	    public Transform[] toScaleObject;

        #endregion Header Speed Run

    }

    [SerializeField]
	public EditorReferences references = new EditorReferences();

    /// <summary>
    /// The text showing the open kill streak. It is null when no streak is open, which makes the
    /// next AddKill take a fresh pooled text.
    /// </summary>
    private Text currentKillText = null;
    /// <summary>
    /// The Time.time at which the open streak ends. Each AddKill pushes it to five seconds after
    /// that kill.
    /// </summary>
    private float currentKillTimer = 0;

    /// <summary>
    /// Kills in the open streak. AddKill keeps it between 1 and 7, and Update resets it to 0 when
    /// the streak closes.
    /// </summary>
    private int cumulatedKill = 0;

    /// <summary>
    /// Xp bonus chosen in EndGame and granted by OnTakeEndGameRV only when the ad reports success.
    /// It is zero whenever the rewarded-video button is not offered.
    /// </summary>
    private int _rewardedPoint = 0;

    /// <summary>
    /// Shows the loading panel and counts the game start, then sets the HUD and loading texts for
    /// the mode. BattleRoyale shows the player count and, if enabled, a shrunk chrono. SpeedRun
    /// hides kills and the leaderboard and shows progress. Every other mode gets the timer and
    /// kills.
    /// </summary>
    public void InitGame()
    {
        references.loadingObject.SetActive(true);

        AnalyticsManager.GameStart();
        
        if (HoleLobbyManager.Instance.CurrentGameMode == HoleLobbyManager.GameMode.BattleRoyale)
        {
	        references.players.SetActive(true);
	        if (HoleLobbyManager.Instance.EnableBattleRoyaleChrono)
	        {
		        references.timer.SetActive(true);
		        // These set the chrono's position and its 0.8 scale for BattleRoyale. The other
		        // branches do not reset them.
		        references.timer.GetComponent<RectTransform>().anchoredPosition = new Vector2(-80, -73.5f);
		        references.timer.transform.localScale = Vector2.one * 0.8f;
	        }
	        else references.timer.SetActive(false);
	        references.kill.SetActive(true);
	        references.progress.SetActive(false);

	        AnalyticsManager.LogCustomEvent("GameStart:BattleRoyal", 1);

	        // loading info
	        references.durationText.fontSize = 62;
	        references.durationText.text = LocalizationManager.GetTranslation("TXT_LOADING_BR_TITLE");
	        references.gameplayText.text = LocalizationManager.GetTranslation("TXT_LOADING_BR_DESC");
        }
        else if (HoleLobbyManager.Instance.CurrentGameMode == HoleLobbyManager.GameMode.SpeedRun)
        {
	        references.players.SetActive(false);
	        references.kill.SetActive(false);
	        references.timer.SetActive(true);
	        references.progress.SetActive(true);

	        // Every leaderboard row is hidden here. UpdatePoints returns at once in SpeedRun, so
	        // the rows stay hidden.
	        for (int i = 0; i < references.rankingElements.Length; ++i)
	        {
				references.rankingElements[i].SetDisplay(false);
	        }
	        references.localPlayerRanking.SetDisplay(false);

	        AnalyticsManager.LogCustomEvent("GameStart:SpeedRun", 1);

	        // loading info
	        references.durationText.fontSize = 62;
	        references.durationText.text = LocalizationManager.GetTranslation("TXT_LOADING_SPEED_TITLE");
	        references.gameplayText.text = LocalizationManager.GetTranslation("TXT_LOADING_SPEED_DESC");
        }
        else
        {
	        // This branch leaves durationText's font size as it is, while the two branches above
	        // set it to 62.
	        references.players.SetActive(false);
	        references.timer.SetActive(true);
	        references.kill.SetActive(true);
	        references.progress.SetActive(false);

	        // Any mode other than Solo that reaches this branch is logged as Multi.
	        if (HoleLobbyManager.Instance.CurrentGameMode == HoleLobbyManager.GameMode.Solo) AnalyticsManager.LogCustomEvent("GameStart:Solo", 1);
	        else AnalyticsManager.LogCustomEvent("GameStart:Multi", 1);

	        // loading info
	        references.durationText.text = LocalizationManager.GetTranslation("TXT_LOADING_TIMER_TITLE");
	        references.gameplayText.text = LocalizationManager.GetTranslation("TXT_LOADING_TIMER_DESC");
        }


    }

    /// <summary>
    /// Takes a localization key, not text to display.
    /// </summary>
    public void SetTips(string tips)
    {
        references.tipsText.text = LocalizationManager.GetTranslation(tips);
    }

    /// <summary>
    /// StartGame later hides the countdown but never touches tutorialObject.
    /// </summary>
    public void PlayCountdown()
    {
        references.loadingObject.SetActive(false);
        references.countdownObject.SetActive(true);
        references.tutorialObject.SetActive(true);
    }

    /// <summary>
    /// Also hides loading, so the game panel comes up correctly even if PlayCountdown never ran.
    /// </summary>
    public void StartGame()
    {
        references.countdownObject.SetActive(false);
        references.loadingObject.SetActive(false);
        references.gameObject.SetActive(true);

        InitHomeButton();
    }

    /// <summary>
    /// Fills the final ranking, logs analytics, vibrates if enabled and queues ShowEndGame. It then
    /// offers either the classic button or the rewarded-video button.
    /// </summary>
    public void EndGame(int rewardedPoints)
    {
        List<Hole> holes = new List<Hole>();
        holes.AddRange(GameManager.Instance.Holes);
		// h2 - h1 sorts in descending order, so points 40, 90, 10 become 90, 40, 10.
		holes.Sort(delegate (Hole h1, Hole h2) { return h2.Points - h1.Points; });

        bool localInserted = false;
        // Fills as many slots as both counts allow. With 8 slots and 5 holes, slots 0 to 4 are
        // filled and the next loop hides slots 5 to 7.
        for (int i = 0; (i < references.finalRankElements.Length && i < holes.Count); ++i)
        {
            Hole hole = holes[i];

	        references.finalRankElements[i].SetDisplay(true);
	        references.finalRankElements[i].Set(hole.Points, hole.PlayerName, hole.HoleColor);
	        references.finalRankElements[i].SetLocalPlayer(hole.isLocalPlayer);
        }

        for (int i = holes.Count; i < references.finalRankElements.Length; ++i)
        {
            references.finalRankElements[i].SetDisplay(false);
        }

        // Needs GameManager.CurrentHole to be set, since its skin and points are read here.
        AnalyticsManager.LogSkinUsed(GameManager.Instance.CurrentHole.Skin.skinIndex);
        AnalyticsManager.GameEndWithScore(GameManager.Instance.CurrentHole.Points);

        if (HoleLobbyManager.Instance.CurrentGameMode == HoleLobbyManager.GameMode.Solo) AnalyticsManager.LogCustomEvent("GameEnd:Solo", 1);
        else AnalyticsManager.LogGameEndMulti(GameManager.Instance.PlayerCount);

        references.remainingTime.TimeOut();

		if (PlayerData.Instance.Vibrations)
         	Handheld.Vibrate();

        // Invoke finds the method by its name, so renaming ShowEndGame means changing this string
        // too; the compiler won't check it.
        Invoke("ShowEndGame", 1.5f);

        if (HoleLobbyManager.Instance.EnableRVEndGame && AdManager.Instance.IsRewardedVideoAvailable())
        {
            references.classicGameOverButton.SetActive(false);
            references.endGameRVGameOverButton.SetActive(true);

            _rewardedPoint = 0;
            // Below 10 the bonus fills up to 10, so 3 gives 7 and 9 gives 1. From 10 to 19 it
            // gives 10, and 20 or more gives 20.
            if (rewardedPoints < 10) _rewardedPoint = 10 - rewardedPoints;
            else if (rewardedPoints < 20)  _rewardedPoint = 10;
            else  _rewardedPoint = 20;

            references.endGameRVRewardedText.text = string.Format("+{0}", _rewardedPoint);

            // Turned back on each game, since both rewarded-video buttons disable this group when
            // clicked.
            references.endGameRVGameOverCanvasGroup.interactable = true;
        }
        else
        {
            references.classicGameOverButton.SetActive(true);
            references.endGameRVGameOverButton.SetActive(false);
            _rewardedPoint = 0;
        }
    }

    /// <summary>
    /// Continue and quit both go straight back to the lobby.
    /// </summary>
    public void CALLBACK_BUTTON_EndGameContinue()
    {
        GameManager.Instance.BackToLobby();
    }

    public void CALLBACK_BUTTON_EndGameQuit()
    {
        GameManager.Instance.BackToLobby();
    }

    /// <summary>
    /// percent is a 0 to 1 fraction. For example, 0.456 fills the image to 0.456 and the label
    /// shows 46%, because {1:0} rounds.
    /// </summary>
    public void UpdateLoading(float percent)
    {
        references.loadingImage.fillAmount = percent;
        references.loadingText.text = string.Format("{0}... {1:0}%", LocalizationManager.GetTranslation("TXT_LOADING"), (percent * 100.0f));
    }

    public void AddPoints(int pts)
    {
        if (HoleLobbyManager.Instance.DisableInGameMessage)
            return;
			
        Text t = references.pointsTextPool.GetNext().GetComponent<Text>();
        // A pooled text may still be fading or rising from an earlier message. Killing its tweens
        // first stops them from overriding the new ones.
        t.rectTransform.DOKill(false);
        t.DOKill(false);
        t.fontSize = 20;
        t.text = string.Format("+{0}",pts);
        t.rectTransform.anchoredPosition = new Vector3(0, 20);
        t.color = Color.white;

        // Stays opaque for 0.5 s, fades over 0.5 s, and is then deactivated.
        t.DOFade(0.0f, 0.5f).SetDelay(0.5f).OnComplete(() => t.gameObject.SetActive(false));
        // Rises 50 units, from y 20 to 70, over one second.
        t.rectTransform.DOAnchorPosY(70, 1).SetEase(Ease.Linear);
    }

    void Update()
    {
        // Closes the streak once Time.time passes currentKillTimer, which is five seconds after
        // the last AddKill.
        if (currentKillText && (Time.time - currentKillTimer > 0))
        {
            cumulatedKill = 0;
            Text oldKillerText = currentKillText;
            // Cleared before the fade, so a kill during the fade starts a new pooled text instead
            // of reusing the fading one.
            currentKillText = null;

            oldKillerText.DOFade(0.0f, 0.5f).OnComplete(() =>
            {
                // Skips the deactivation if the text was destroyed during the 0.5 s fade.
                if (oldKillerText && oldKillerText.gameObject)
                    oldKillerText.gameObject.SetActive(false);
            });
        }
    }

    /// <summary>
    /// Same pooled floating text as AddPoints, but larger, tinted c, and saying size up or max
    /// size. It holds for 1 s, fades over 0.3 s and rises to y 90 with overshoot.
    /// </summary>
    public void LevelUp(Color c, bool sizeMax)
    {
        if (HoleLobbyManager.Instance.DisableInGameMessage)
            return;

        Text t = references.pointsTextPool.GetNext().GetComponent<Text>();
        t.rectTransform.DOKill(false);
        t.DOKill(false);
        t.fontSize = 30;

        if (sizeMax)
            t.text = LocalizationManager.GetTranslation("TXT_GAME_SIZE_MAX");
        else
            t.text = LocalizationManager.GetTranslation("TXT_GAME_SIZE_UP");

        t.rectTransform.anchoredPosition = new Vector3(0, 20);
        t.color = c;

        t.DOFade(0.0f, 0.3f).SetDelay(1f).OnComplete(() => t.gameObject.SetActive(false));
        t.rectTransform.DOAnchorPosY(90, 1).SetEase(Ease.OutBack);
    }

    /// <summary>
    /// Shows the kill's points through AddPoints, then updates one streak text that is reused until
    /// Update closes the streak.
    /// </summary>
    public void AddKill(Color c, int pts)
    {
        if (HoleLobbyManager.Instance.DisableInGameMessage)
            return;

        AddPoints(pts);

        // Only a new streak resets size, position and count. While the streak is open, the same
        // text is animated again from where it is.
        if (currentKillText == null)
        {
            currentKillText = references.pointsTextPool.GetNext().GetComponent<Text>();
            currentKillText.fontSize = 20;
            currentKillText.rectTransform.anchoredPosition = new Vector3(0, 20);
            cumulatedKill = 0;
        }

        // Counts up to 7 and stops there. Kills 1 to 6 use keys TXT_GAME_KILL_0 to
        // TXT_GAME_KILL_5, and the 7th and every later kill uses the serial-kill text.
        cumulatedKill = Mathf.Clamp(cumulatedKill + 1, 1, 7);

		Text t = currentKillText;
        currentKillTimer = Time.time + 5.0f;

        t.rectTransform.DOKill(false);
        t.DOKill(false);

        string killTxt = string.Empty;
        if (cumulatedKill <= 6)
        {
            killTxt = string.Format("{0} +{1}", LocalizationManager.GetTranslation(string.Format("TXT_GAME_KILL_{0}", (cumulatedKill -1))), pts);
        }
        else
        {
            killTxt = string.Format("{0} +{1}", LocalizationManager.GetTranslation("TXT_GAME_SERIAL_KILL"), pts);

            // Runs on every kill from the 7th on, but only in Solo with achievements enabled.
            if (HoleLobbyManager.Instance.EnableAchievements && HoleLobbyManager.Instance.CurrentGameMode == HoleLobbyManager.GameMode.Solo)
            {
                AchievementManager.instance.SetTemporaryData(AchievementKeys.SerialKiller, 1);
            }
        }
		
		t.text = killTxt;
		t.color = c;

        t.rectTransform.localScale = Vector3.one * 0.9f;
        t.rectTransform.DOScale(Vector3.one * 1.2f, 0.2f).SetEase(Ease.OutBack);
        t.rectTransform.DOAnchorPosY(110, 0.5f).SetEase(Ease.OutBack);
        // Fades after 1 s but stays active. Update deactivates it when the streak closes.
        t.DOFade(0.0f, 0.5f).SetDelay(1f);
    }

    /// <summary>
    /// Rebuilds the live leaderboard from a copy of the holes sorted by score. Does nothing in
    /// SpeedRun or when there are no holes.
    /// </summary>
    public void UpdatePoints()
    {
        if (HoleLobbyManager.Instance.CurrentGameMode == HoleLobbyManager.GameMode.SpeedRun)
	        return;

        List<Hole> holes = new List<Hole>();
        holes.AddRange(GameManager.Instance.Holes);

        if (holes.Count == 0)
            return;

        holes.Sort(delegate (Hole h1, Hole h2) { return h2.Points - h1.Points; });

        float bestHolePts = holes[0].Points;
        // When the leader has under 1 point, no one is marked first and the local player moves
        // into the top row. bestHolePts becomes 1, so the bar ratios divide cleanly.
        if (bestHolePts < 1)
        {
            bestHolePts = 1f; // prevent divide by zero
			// Loops over an array copy because the body removes from and inserts into the list.
			Hole[] holesArray = holes.ToArray();
			foreach (var h in holesArray) {
				if (h.isLocalPlayer)
				{
					holes.Remove(h);
					holes.Insert(0, h);
					break;
				}
			}

            for (int i = 0; i < holes.Count; ++i)
                holes[i].SetFirst(false);
        }
        else
        {
            for (int i = 0; i < holes.Count; ++i)
                holes[i].SetFirst(i == 0);
        }

        bool localInserted = false;
        for (int i = 0; (i < references.rankingElements.Length && i < holes.Count); ++i)
        {
            Hole hole = holes[i];
            references.rankingElements[i].SetDisplay(true);
            // Bar fill is the row's share of the leader's points minus 0.1 per row. With a leader
            // at 200, row 1 with 150 gets 0.75 - 0.1 = 0.65.
            if (HoleLobbyManager.Instance.CurrentGameMode == HoleLobbyManager.GameMode.BattleRoyale)
                references.rankingElements[i].SetBattleRoyal(i + 1, hole.Size, hole.PlayerName, hole.HoleShadowColor, hole.Points / bestHolePts - 0.1f*i, hole.Points);
            else
                references.rankingElements[i].Set(i + 1, hole.Points, hole.PlayerName, hole.HoleShadowColor, hole.Points / bestHolePts - 0.1f*i);

            // The local player's row uses its skin colors. Bots get their bot ranking color and a
            // translucent black with alpha 150/255.
            if (hole.isLocalPlayer)
            {
                localInserted = true;
                references.rankingElements[i].SetBarColor(hole.Skin.rankingColor, hole.Skin.mainColor);
            }
            else references.rankingElements[i].SetBarColor(hole.Skin.botRankingColor, new Color(0,0,0,150.0f/255.0f));
        }


        for (int i = holes.Count; i < references.rankingElements.Length; ++i)
        {
            references.rankingElements[i].SetDisplay(false);
        }

        // A local player below the visible rows gets the extra row, with its real rank i + 1 and a
        // bar offset as if it sat just past the last row.
        if (!localInserted)
        {
            for (int i = 0; (i < holes.Count); ++i)
            {
                Hole hole = holes[i];
                if (hole.isLocalPlayer)
                {
                    references.localPlayerRanking.SetDisplay(true);
                    if (HoleLobbyManager.Instance.CurrentGameMode == HoleLobbyManager.GameMode.BattleRoyale)
                        references.localPlayerRanking.SetBattleRoyal(i + 1, hole.Size, hole.PlayerName, hole.HoleShadowColor, hole.Points / bestHolePts - 0.1f*references.rankingElements.Length, hole.Points);
                    else
                        references.localPlayerRanking.Set(i + 1, hole.Points, hole.PlayerName, hole.HoleShadowColor, hole.Points / bestHolePts - 0.1f * references.rankingElements.Length);
                    references.localPlayerRanking.SetBarColor(hole.Skin.rankingColor, hole.Skin.mainColor);
                    break;
                }


            }
        }
        else
        {
            references.localPlayerRanking.SetDisplay(false);
        }
    }

    public void SetRemainingTime(int sec)
    {
        // Shows only the minutes and seconds parts. 125 gives 02:05, and 3725 (1 h 2 min 5 s) also
        // gives 02:05 because hours are dropped.
        TimeSpan ts = new TimeSpan(0, 0, sec);
        references.timeText.text = string.Format("{0:00}:{1:00}", ts.Minutes, ts.Seconds);
    }

    public void SetRemainingHoles(int nbPlayers)
    {
		// The translated format receives the player count as {0}.
		references.textPlayers.text = string.Format(LocalizationManager.GetTranslation("TXT_GAME_PLAYERS"), nbPlayers);
    }

    public UIArrowhead AddArrowhead()
    {
        // Clones the prefab under the prefab's own parent and activates it. The returned instance
        // is not kept anywhere in this class.
        UIArrowhead arrowhead = Instantiate(references.arrowHeadPrefab, references.arrowHeadPrefab.transform.parent);
        arrowhead.gameObject.SetActive(true);
        return arrowhead;
    }

    public void ShowRemainingTime(int sec)
    {
        references.remainingTime.Show(sec);
    }

    public void ToggleRespawnUI(bool s)
    {
        references.respawnObject.SetActive(s);
    }

    public void SetEatenBy(string n, Color c)
    {
        // The name is wrapped in a rich-text color tag, so red gives <color=#FF0000>name</color>.
        // That tag is then inserted into the translated format.
        references.eatenNameText.text = string.Format(LocalizationManager.GetTranslation("TXT_GAME_EATEN_BY"), string.Format("<color=#{0}>{1}</color>", ColorUtility.ToHtmlStringRGB(c), n));
    }

    public void SetKills(int k)
    {
        references.killText.text = string.Format(LocalizationManager.GetTranslation("TXT_GAME_KILLS"), k);
    }

    /// <summary>
    /// Both boost buttons do nothing when there is no current hole. Otherwise they call the hole's
    /// command method.
    /// </summary>
    public void CALLBACK_BUTTON_IncreaseSize()
    {
        Hole currentHole = GameManager.Instance.CurrentHole;
        if (currentHole)
            currentHole.CallCmdIncreaseSize();
    }

    public void CALLBACK_BUTTON_IncreaseSpeed()
    {
        Hole currentHole = GameManager.Instance.CurrentHole;
        if (currentHole)
            currentHole.CallCmdIncreaseSpeed();
    }

    /// <summary>
    /// Position 1 plays the victory state and any other position the eaten state. After analytics
    /// and vibration, a 1.5 s DOTween sequence passes every argument on to ShowEndGameBattleRoyale.
    /// </summary>
    public void BattleRoyalEndGame(string n, Color c, int points, int position, bool draw, int score, int time)
    {
        if (position == 1)
	        references.remainingTime.Victory();
        else references.remainingTime.Eaten();

        if (PlayerData.Instance.Vibrations)
            Handheld.Vibrate();

        AnalyticsManager.LogSkinUsed(GameManager.Instance.CurrentHole.Skin.skinIndex);
        AnalyticsManager.GameEndWithScore(GameManager.Instance.CurrentHole.Points);
        AnalyticsManager.LogCustomEvent("GameEnd:BattleRoyal", 1);

        DOTween.Sequence()
            .AppendInterval(1.5f)
            .AppendCallback(() => ShowEndGameBattleRoyale(n, c, points, position, draw, score, time));
    }

    public void SetSpeedRunProgress(float ratio)
    {
	    references.progressBar.fillAmount = ratio;
	    // Floors to two decimals, so 0.123456 gives floor(1234.56) / 100 and shows 12.34%.
	    references.textProgress.text =  string.Format("{0:0.00}%", Mathf.Floor(ratio * 10000) / 100);
    }

    public void InitializeSpeedRunUI()
    {
	    // Needs CurrentHole to be set, because the bar takes that hole's color.
	    references.progressBar.color = GameManager.Instance.CurrentHole.HoleColor;
	    references.bestTextProgress.text =  string.Format("{0}: {1:0.00}%", LocalizationManager.GetTranslation("TXT_GAME_BEST"), PlayerData.Instance.BestScoreSpeedRun);
    }

    public void EndGameSpeedRun(float ratio, int points)
    {
	    references.remainingTime.TimeOut();

	    if (PlayerData.Instance.Vibrations)
		    Handheld.Vibrate();

	    AnalyticsManager.GameEndWithScore(points);
	    AnalyticsManager.LogSkinUsed(GameManager.Instance.CurrentHole.Skin.skinIndex);
	    AnalyticsManager.LogCustomEvent("GameEnd:SpeedRun", 1);

	    // Shows 0.00% until the delayed ShowEndGameSpeedRun runs with the ratio.
	    references.textScore.text =  "0.00%";

	    DOTween.Sequence()
		    .AppendInterval(1.5f)
		    .AppendCallback(() => ShowEndGameSpeedRun(ratio, points));
    }

    /// <summary>
    /// Tints the chosen reward's text and images with the hole color over 0.3 s and pulses it once.
    /// Index 0 scales to 1.1 and index 2 to 1.3, and the yoyo loop brings it back to its start
    /// scale.
    /// </summary>
    public void SetSelectedRewardSpeedRun(int index)
    {
	    Transform t = references.toScaleObject[index].transform;

	    Text text = t.gameObject.GetComponentInChildren<Text>();
	    Image[] images = t.gameObject.GetComponentsInChildren<Image>();

	    text.DOColor(GameManager.Instance.CurrentHole.HoleColor, 0.3f);
	    foreach (var image in images)
	    {
		    image.DOColor(GameManager.Instance.CurrentHole.HoleColor, 0.3f);
	    }

	    t.DOScale(Vector3.one * (1 + (index + 1) * 0.1f), 0.2f).SetEase(Ease.InOutSine).SetLoops(2, LoopType.Yoyo);
    }

    public void CALLBACK_BUTTON_OnRefuseEndGameRV()
    {
        // Turning off interaction stops a second tap on either rewarded-video button.
        references.endGameRVGameOverCanvasGroup.interactable = false;
        AnalyticsManager.LogEndGameRV(false);
        GameManager.Instance.BackToLobby();
    }

    public void CALLBACK_BUTTON_OnTakeEndGameRV()
    {
        references.endGameRVGameOverCanvasGroup.interactable = false;
        AnalyticsManager.LogEndGameRV(true);
        // OnTakeEndGameRV receives the ad's bool result.
        AdManager.Instance.ShowRV(OnTakeEndGameRV);
    }

    private void OnTakeEndGameRV(bool state)
    {
        // Xp is added and saved only when state is true. In both cases the player goes back to the
        // lobby.
        if (state)
        {
            PlayerData.Instance.Xp += _rewardedPoint;
            PlayerData.Instance.SaveData();
        }

        GameManager.Instance.BackToLobby();
    }

    public void InitHomeButton()
    {
		// The home button shows only when the lobby enables it and the mode is not Multiplayer.
		references.homeButton.SetActive(HoleLobbyManager.Instance.EnableHomeButton && !(HoleLobbyManager.Instance.CurrentGameMode == HoleLobbyManager.GameMode.Multiplayer));
    }

    public void CALLBACK_BUTTON_OnClickHome()
    {
		references.homeQuitPanel.Show();
    }

    public void CALLBACK_BUTTON_OnQuitGame()
    {
		GameManager.Instance.BackToLobby();
    }
}
