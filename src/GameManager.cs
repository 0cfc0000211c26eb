using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

/// <summary>
/// Runs a match on this machine: the loading screen, the holes and their bots, which city objects
/// fall into which hole, the end of the match with its XP reward, and the way back to the lobby.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager Instance = null;

    private const float LOADING_DURATION = 1.5f;
    /// <summary>
    /// Tips keys are TXT_TIPS_0 to TXT_TIPS_2.
    /// </summary>
    private const int TIPS_COUNT = 3;
    /// <summary>
    /// A fallable object that dropped this far below the height it was made fallable at is inside
    /// the pipe: it stays fallable and moves along with its hole.
    /// </summary>
    private const float FALL_COMMIT_DROP = 0.02f;
    /// <summary>
    /// An object that fell this low missed every pipe and is removed.
    /// </summary>
    private const float LOST_HEIGHT = -50f;

    [System.Serializable]
    public class EditorReferences
    {
        public UIManager uiManager;
        [Tooltip("Body of the bots: the Hole prefab; IsBot and the bot class are added when spawned")]
        public Hole botPrefab;
        public string[] botNames;
        [Tooltip("Half the side of the square around the map's centre that holes stay in")]
        public float mapHalfSize = 50f;
        [Tooltip("The city's map, asleep in the lobby: it wakes when a match loads, after the test panel's toggles")]
        public GameObject mapObject;
    }

    /// <summary>
    /// The hole a fallable object is over, with its offset: x and z from the hole's centre when
    /// made fallable, y the height it had then.
    /// </summary>
    private struct Swallowed
    {
        public Hole hole;
        public Vector3 offset;
    }

    [SerializeField]
    public EditorReferences references = new EditorReferences();

    private List<Hole> _holes = new List<Hole>();
    private List<FallingObject> _fallingObjects = new List<FallingObject>();
    private Dictionary<FallingObject, Swallowed> _swallowedBy = new Dictionary<FallingObject, Swallowed>();
    private Hole _currentHole;
    private bool _hasGameLoaded;
    private bool _hasGameStarted;
    private bool _hasGameEnded;
    private float _startTime;
    private int _cityObjectCount;
    private bool _isLeaving;

    public List<Hole> Holes { get { return _holes; } }
    /// <summary>
    /// Falling objects still in the city (or on their way down a pipe); bots pick targets here.
    /// </summary>
    public List<FallingObject> DynamicallyFallingObjects { get { return _fallingObjects; } }
    /// <summary>
    /// The local player's hole; set by the hole itself.
    /// </summary>
    public Hole CurrentHole { get { return _currentHole; } set { _currentHole = value; } }
    public int PlayerCount { get { return _holes.FindAll(h => !h.IsBot).Count; } }
    public int AliveCount { get { return _holes.FindAll(h => !h.IsDead).Count; } }
    public bool HasGameLoaded { get { return _hasGameLoaded; } }
    public bool HasGameStarted { get { return _hasGameStarted; } }
    public bool HasGameEnded { get { return _hasGameEnded; } }

    /// <summary>
    /// Share of the falling objects present at the start that are gone, 0 to 1.
    /// </summary>
    public float SpeedRunRatio
    {
        get { return _cityObjectCount == 0 ? 0f : Mathf.Clamp01(1f - (float)_fallingObjects.Count / _cityObjectCount); }
    }

    private void Awake()
    {
        Instance = this;
        UIManager.Instance = references.uiManager;
    }

    /// <summary>
    /// During play, makes the objects over a hole that can swallow them fallable, moves the ones
    /// inside a pipe along with their hole, and puts back those whose hole moved away before they
    /// dropped.
    /// </summary>
    private void Update()
    {
        if (!HasGameStarted || HasGameEnded)
            return;

        for (int i = _fallingObjects.Count - 1; i >= 0; i--)
        {
            FallingObject fo = _fallingObjects[i];
            Vector3 p = fo.CachedTransform.position;
            if (p.y < LOST_HEIGHT)
            {
                fo.DestroyObject();
                continue;
            }

            Swallowed swallowed;
            if (_swallowedBy.TryGetValue(fo, out swallowed))
            {
                Hole hole = swallowed.hole;
                Vector3 offset = swallowed.offset;
                if (p.y < offset.y - FALL_COMMIT_DROP)
                {
                    if (!hole.IsDead)
                        fo.CachedTransform.position = new Vector3(hole.transform.position.x + offset.x, p.y, hole.transform.position.z + offset.z);
                    continue;
                }
                if (hole.CanSwallow(fo))
                    continue;
                SetSwallowedBy(fo, null);
            }

            foreach (Hole h in _holes)
            {
                if (h.CanSwallow(fo))
                {
                    SetSwallowedBy(fo, h);
                    break;
                }
            }
        }
    }

    #region PUBLIC

    /// <summary>
    /// Called by the network manager once the host's client starts: hides the lobby and fills the
    /// loading bar, then lets the local hole be ready.
    /// </summary>
    public void LoadGame()
    {
        HoleLobbyManager.Instance.references.lobbyObject.SetActive(false);
        references.mapObject.SetActive(true);
        UIManager.Instance.InitGame();
        UIManager.Instance.SetTips(string.Format("TXT_TIPS_{0}", Random.Range(0, TIPS_COUNT)));

        if (HoleLobbyManager.Instance.EnableNoBannerInGame)
            AdManager.Instance.HideBanner();

        StartCoroutine(LoadingCoroutine());
    }

    /// <summary>
    /// Called by the local hole when the countdown ends.
    /// </summary>
    public void StartGame()
    {
        _hasGameStarted = true;
        _startTime = Time.time;
        _cityObjectCount = _fallingObjects.Count;

        AchievementManager.instance.ResetTemporaryData();
        SkinManager.Instance.RegisterSkinUse(CurrentHole.Skin.skinIndex);

        if (HoleLobbyManager.Instance.CurrentGameMode == HoleLobbyManager.GameMode.BattleRoyale)
            UIManager.Instance.SetRemainingHoles(AliveCount);
        UIManager.Instance.SetKills(0);
        UIManager.Instance.UpdatePoints();
    }

    /// <summary>
    /// Fills the spawn positions the players did not take (the shuffled list's entries after the
    /// first Holes.Count) with bots of the mode's class, named and skinned at random.
    /// </summary>
    public void SpawnBots(int jump, int rand, List<int> spawnPoints)
    {
        List<string> names = FisherYatesRandom.Fisher_Yates_CardDeck_Shuffle(new List<string>(references.botNames));
        List<SkinParameters> skins = SkinManager.Instance.Skins.FindAll(s => s.isAvailableForBots);
        // The hunters' shared counters outlive a match, so they start again from zero.
        BattleRoyalBotHole.nbTargetPlayer = 0;
        BattleRoyalBotHoleAlternate.nbTargetPlayer = 0;

        int players = _holes.Count;
        for (int i = players; i < spawnPoints.Count; i++)
        {
            Hole bot = Instantiate(references.botPrefab);
            bot.IsBot = true;
            bot.PlayerName = names[(i - players) % names.Count];
            bot.SetSkin(skins[Random.Range(0, skins.Count)]);
            AddBotBehaviour(bot.gameObject);
            NetworkServer.Spawn(bot.gameObject);
            bot.RpcGameStart(jump, rand, spawnPoints[i]);
        }
    }

    /// <summary>
    /// 0 when the match starts, growing to 1 after BattleRoyalTimeForAggressivityRatio seconds.
    /// </summary>
    public float GetAggressivityRatio()
    {
        return Mathf.Clamp01((Time.time - _startTime) / HoleLobbyManager.Instance.BattleRoyalTimeForAggressivityRatio);
    }

    public void RegisterDynamicallyFallingObject(FallingObject fo)
    {
        if (!_fallingObjects.Contains(fo))
            _fallingObjects.Add(fo);
        // A respawned object comes back on the table.
        SetLayer(fo, "OnTable");
    }

    public void UnregisterDynamicallyFallingObject(FallingObject fo)
    {
        _fallingObjects.Remove(fo);
        _swallowedBy.Remove(fo);
    }

    /// <summary>
    /// 0 for the first: the number of holes with more points.
    /// </summary>
    public int GetRank(Hole hole)
    {
        return _holes.FindAll(h => h.Points > hole.Points).Count;
    }

    /// <summary>
    /// Ends the match and credits its XP. Timer modes rank every hole (rank, score and kill XP);
    /// battle royale ends for the local player, eaten or still alive (position XP, plus score XP
    /// with EnableBattleRoyaleScoring). A speed run ends through EndGameSpeedRun.
    /// </summary>
    public void EndGame()
    {
        if (HoleLobbyManager.Instance.CurrentGameMode == HoleLobbyManager.GameMode.SpeedRun)
        {
            EndGameSpeedRun();
            return;
        }

        if (!HasGameStarted || HasGameEnded)
            return;

        _hasGameEnded = true;
        int time = NetworkGameManager.Instance.EndGame();
        Hole hole = CurrentHole;

        if (HoleLobbyManager.Instance.CurrentGameMode == HoleLobbyManager.GameMode.BattleRoyale)
        {
            // An eaten player ranks after every hole still alive; one still alive ranks by points
            // among them, and it is a draw while others are left.
            int alive = AliveCount;
            int position = hole.IsDead ? alive + 1 : 1 + _holes.FindAll(h => h != hole && !h.IsDead && h.Points > hole.Points).Count;
            bool draw = !hole.IsDead && alive > 1;

            int reward = Formulas.ConvertRankToXpBattleRoyale(position - 1);
            if (HoleLobbyManager.Instance.EnableBattleRoyaleScoring)
                reward += Formulas.ConvertScoreToXp(hole.Points);
            CreditXp(reward);

            Hole shown = hole.IsDead ? hole.EatenBy : hole;
            UIManager.Instance.BattleRoyalEndGame(shown.PlayerName, shown.HoleColor, reward, position, draw, hole.Points, time);
        }
        else
        {
            int reward = Formulas.ConvertRankToXp(GetRank(hole)) + Formulas.ConvertScoreToXp(hole.Points) + Formulas.ConvertKillsToXp(hole.Kills);
            CreditXp(reward);
            UIManager.Instance.EndGame(reward);
        }
    }

    /// <summary>
    /// Ends a speed run: keeps the best share eaten (as a percentage) and credits its reward tier.
    /// </summary>
    public void EndGameSpeedRun()
    {
        if (!HasGameStarted || HasGameEnded)
            return;

        _hasGameEnded = true;
        NetworkGameManager.Instance.EndGame();

        float ratio = SpeedRunRatio;
        // Floored to the two decimals the progress shows.
        PlayerData.Instance.BestScoreSpeedRun = Mathf.Max(PlayerData.Instance.BestScoreSpeedRun, Mathf.Floor(ratio * 10000) / 100);
        CreditXp(Formulas.ConvertRatioToXp(ratio));

        UIManager.Instance.EndGameSpeedRun(ratio, CurrentHole.Points);
    }

    /// <summary>
    /// Shows an interstitial when one is ready and the player is not premium, then stops the
    /// host; the network manager's OnStopClient then reloads the scene.
    /// </summary>
    public void BackToLobby()
    {
        if (_isLeaving)
            return;
        _isLeaving = true;
        AdManager.Instance.ShowRater();

        if (AdManager.Instance.IsInterstitialAvailable() && !AdManager.Instance.IsPremium())
            AdManager.Instance.ShowFS(StopHost);
        else
            StopHost();
    }

    /// <summary>
    /// Loads the active scene again: a fresh lobby.
    /// </summary>
    public void ReloadGame()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    #endregion

    private IEnumerator LoadingCoroutine()
    {
        for (float t = 0f; t < LOADING_DURATION; t += Time.deltaTime)
        {
            UIManager.Instance.UpdateLoading(t / LOADING_DURATION);
            yield return null;
        }

        UIManager.Instance.UpdateLoading(1f);
        _hasGameLoaded = true;
        if (CurrentHole)
            CurrentHole.IsReady = true;
    }

    private void AddBotBehaviour(GameObject bot)
    {
        if (HoleLobbyManager.Instance.CurrentGameMode == HoleLobbyManager.GameMode.BattleRoyale)
        {
            if (HoleLobbyManager.Instance.EnableAlternateBattleRoyalBot) bot.AddComponent<BattleRoyalBotHoleAlternate>();
            else bot.AddComponent<BattleRoyalBotHole>();
        }
        else if (HoleLobbyManager.Instance.EnableEasyOnboarding && PlayerData.Instance.Xp == 0) bot.AddComponent<AlternateNormalBotHole>();
        else bot.AddComponent<BotHole>();
    }

    private void SetSwallowedBy(FallingObject fo, Hole hole)
    {
        if (hole)
        {
            Vector3 p = fo.CachedTransform.position, d = p - hole.transform.position;
            _swallowedBy[fo] = new Swallowed { hole = hole, offset = new Vector3(d.x, p.y, d.z) };
        }
        else
        {
            _swallowedBy.Remove(fo);
        }

        // "Falling" ignores the ground, so the body drops into the pipe.
        SetLayer(fo, hole ? "Falling" : "OnTable");
        fo.SetFallable(hole != null);
    }

    private void SetLayer(FallingObject fo, string layerName)
    {
        int layer = LayerMask.NameToLayer(layerName);
        foreach (Collider c in fo.GetComponentsInChildren<Collider>())
            c.gameObject.layer = layer;
    }

    private void CreditXp(int xp)
    {
        PlayerData.Instance.Xp += xp;
        PlayerData.Instance.SaveData();
    }

    private void StopHost()
    {
        HoleLobbyManager.Instance.references.networkManager.StopHost();
    }
}
