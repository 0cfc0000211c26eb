using UnityEngine;

/// <summary>
/// The lobby: holds the current game mode and every variant flag the features set, arranges the
/// mode menu, starts matches as a local host, and runs the skins, purchase and settings buttons.
/// </summary>
public class HoleLobbyManager : MonoBehaviour
{
    public static HoleLobbyManager Instance = null;

    private const string KEY_HAS_UNLOCKED_SKIN = "HoleLobby_HasUnlockedSkin";

    public enum GameMode
    {
        Solo,
        Multiplayer,
        BattleRoyale,
        SpeedRun
    }

    public GameMode CurrentGameMode = GameMode.Solo;

    [Header("Menu")]
    public bool EnableMenuWithTimerMain = true;
    public bool EnableMenuWithBattleRoyaleMain;
    public bool EnableMenuWithSpeedRunMain;
    public bool EnableBattleRoyaleOnly;
    public bool EnableSpeedRunOnly;

    [Header("Battle Royale")]
    public bool EnableBattleRoyaleChrono;
    public bool EnableBattleRoyaleScoring;
    public bool EnableAlternateBattleRoyalBot;
    public bool EnablePlayerTargetExclusion;
    /// <summary>
    /// Steering sensitivity of the alternate battle-royale bots: 6.5 easy, 8.5 normal, 10 hard (the
    /// base bots' fixed value).
    /// </summary>
    public float BattleRoyalBotSensibility = 8.5f;
    /// <summary>
    /// Seconds of play for the bots' aggressivity to grow from 0 to 1: 150 easy, 120 normal, 60 hard.
    /// </summary>
    public float BattleRoyalTimeForAggressivityRatio = 120f;

    [Header("Match")]
    public bool EnableMovementSpeed;
    public bool EnableEnlargeSpeed;
    public bool EnableBiggerStart;
    public bool EnableEasyOnboarding;
    public bool EnableAlternateReward;
    public bool EnableHomeButton;
    public bool EnableNoBannerInGame;
    public bool EnableRVBigger;
    public bool EnableRVEndGame;
    public bool EnableSimpleMeshes;
    public bool EnableAchievements;

    [Header("Test panel")]
    public bool DisableInGameMessage;
    public bool EnableGreenSea;

    public UIPlayerRank playerRank;
    public UISkinNotification skinNotification;

    [System.Serializable]
    public class EditorReferences
    {
        public GameObject lobbyObject;
        public HoleNetworkManager networkManager;

        [Header("Mode menus")]
        public GameObject menuTimerMain;
        public GameObject menuBattleRoyaleMain;
        public GameObject menuSpeedRunMain;
        public GameObject menuBattleRoyaleOnly;
        public GameObject menuSpeedRunOnly;

        [Header("Popups")]
        public UIRewardedVideo rewardedVideo;
        public UISettings settings;

        [Header("Skins")]
        public UISkinList skinList;
        public GameObject skinsButton;
        public GameObject skinsNotificationMark;

        [Header("Purchases")]
        public GameObject iapButtons;
    }
    [SerializeField]
    public EditorReferences references = new EditorReferences();

    /// <summary>
    /// Set when an achievement unlocks a skin and cleared when the skins screen opens; the skins
    /// button carries a mark while it is set. Kept in PlayerPrefs so a skin unlocked in a match is
    /// still marked in the lobby rebuilt afterwards.
    /// </summary>
    public bool HasUnlockedSkin
    {
        get { return PlayerPrefs.GetInt(KEY_HAS_UNLOCKED_SKIN, 0) == 1; }
        set
        {
            PlayerPrefs.SetInt(KEY_HAS_UNLOCKED_SKIN, value ? 1 : 0);
            references.skinsNotificationMark.SetActive(value);
        }
    }

    #region MONO

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        playerRank.UpdateXp(PlayerData.Instance.Xp);
        references.skinList.InitList();
        InitializeABTests();
        AdManager.Instance.ShowBanner(null);
        references.skinsNotificationMark.SetActive(HasUnlockedSkin);

        // The store answers once per run and IAPManager outlives the scene, so a lobby rebuilt
        // after a failed init hides the buttons here.
        if (!IAPManager.Instance.IsInitialized) DisableIAP();
    }

    #endregion

    #region PUBLIC

    /// <summary>
    /// Shows one mode menu, picked in this order: EnableBattleRoyaleOnly, then EnableSpeedRunOnly
    /// (a menu with only that mode), then EnableMenuWithBattleRoyaleMain, then
    /// EnableMenuWithSpeedRunMain (that mode as the main button), and otherwise the timer menu
    /// (Solo as the main button), which EnableMenuWithTimerMain names and which yields to any
    /// other menu flag. The skins button shows only with achievements on.
    /// </summary>
    public void InitializeABTests()
    {
        GameObject menu = references.menuTimerMain;
        if (EnableBattleRoyaleOnly) menu = references.menuBattleRoyaleOnly;
        else if (EnableSpeedRunOnly) menu = references.menuSpeedRunOnly;
        else if (EnableMenuWithBattleRoyaleMain) menu = references.menuBattleRoyaleMain;
        else if (EnableMenuWithSpeedRunMain) menu = references.menuSpeedRunMain;

        GameObject[] menus = { references.menuTimerMain, references.menuBattleRoyaleMain, references.menuSpeedRunMain, references.menuBattleRoyaleOnly, references.menuSpeedRunOnly };
        foreach (GameObject m in menus)
        {
            m.SetActive(m == menu);
        }

        references.skinsButton.SetActive(EnableAchievements);
    }

    /// <summary>
    /// Starts a match in the current mode as a local host; the network manager then loads it.
    /// </summary>
    public void StartSoloGame()
    {
        references.networkManager.StartHost();
    }

    /// <summary>
    /// Takes an index into SkinManager.Skins (the skin list's card order) and saves that skin as
    /// the player's.
    /// </summary>
    public void SelectSkin(int listIndex)
    {
        PlayerData.Instance.Skin = SkinManager.Instance.Skins[listIndex].skinIndex;
        PlayerData.Instance.SaveData();
    }

    public void DisableIAP()
    {
        references.iapButtons.SetActive(false);
    }

    #endregion

    #region LISTENER

    public void CALLBACK_BUTTON_PlaySolo()
    {
        Play(GameMode.Solo);
    }

    public void CALLBACK_BUTTON_PlayBattleRoyale()
    {
        Play(GameMode.BattleRoyale);
    }

    public void CALLBACK_BUTTON_PlaySpeedRun()
    {
        Play(GameMode.SpeedRun);
    }

    /// <summary>
    /// Hosts a local multiplayer session; with no peer found the host plays alone.
    /// </summary>
    public void CALLBACK_BUTTON_PlayMultiplayer()
    {
        CurrentGameMode = GameMode.Multiplayer;
        references.networkManager.StartHost();
    }

    public void CALLBACK_BUTTON_ShowSkins()
    {
        HasUnlockedSkin = false;
        references.skinList.Show();
    }

    public void CALLBACK_BUTTON_CloseSkins()
    {
        references.skinList.Hide();
    }

    public void CALLBACK_BUTTON_Settings()
    {
        references.settings.Show();
    }

    #endregion

    /// <summary>
    /// Offers the bigger-start rewarded video first when that variant is on and a video is ready;
    /// the popup's answer then starts the match.
    /// </summary>
    private void Play(GameMode mode)
    {
        CurrentGameMode = mode;

        if (EnableRVBigger && AdManager.Instance.IsRewardedVideoAvailable())
        {
            references.rewardedVideo.ShowRV();
        }
        else
        {
            StartSoloGame();
        }
    }
}
