using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// A hole: the player prefab, and the body the bots steer. It grows by swallowing city objects
/// (GameManager makes the ones over it fallable, its pipe's triggers capture them) and eats smaller
/// holes through its HoleCannibalTrigger. The local player's hole steers by drag and drives the
/// match UI and the camera.
/// </summary>
public class Hole : NetworkBehaviour
{
    public const int SIZE_MAX = 20;
    private const int BIGGER_START_SIZE = 3;
    /// <summary>
    /// Content scale at SIZE_MAX, relative to the prefab's; it grows linearly from 1 at size 1.
    /// </summary>
    private const float SCALE_AT_SIZE_MAX = 8f;
    /// <summary>
    /// World units per second at Speed 1, the pace of a bot with sensitivity 10.
    /// </summary>
    private const float SPEED_FACTOR = 10f;
    private const float MOVEMENT_SPEED_BONUS = 1.2f;
    private const float SPEED_STEP = 0.25f;
    private const float COUNTDOWN_DURATION = 3f;
    private const float RESPAWN_DELAY = 3f;
    private const int REMAINING_TIME_WARNING = 10;
    private const float CAMERA_HEIGHT = 12f;
    private const float CAMERA_DISTANCE = 10f;

    [System.Serializable]
    public class EditorReferences
    {
        [Tooltip("Holds the pipe's colliders; scaled with the size, its localScale.x is the hole's width")]
        public Transform contentTransform;
        [Tooltip("Parent of the skin instance, turned towards the movement")]
        public Transform skinParent;
        [Tooltip("Crown shown over the leading hole")]
        public GameObject firstObject;
    }

    [SerializeField]
    public EditorReferences references = new EditorReferences();

    private Transform _cachedTransform;
    private HoleSkin _skin;
    private Vector3 _baseScale;
    private int _xp;
    private int _startSize = 1;
    private int _spawnGroup;
    private Vector3 _pressPosition;
    private HashSet<Hole> _arrowheads = new HashSet<Hole>();
    private SkinParameters _skinParameters;
    private string _playerName;
    private int _points;
    private int _kills;
    private int _size = 1;
    private float _speed = 1f;
    private bool _isBot;
    private bool _isDead;
    private bool _isReady;
    private Hole _eatenBy;

    public SkinParameters Skin { get { return _skinParameters; } }
    public string PlayerName { get { return _playerName; } set { _playerName = value; } }
    public Color HoleColor { get { return Skin.mainColor; } }
    public Color HoleShadowColor { get { return Skin.shadowColor; } }
    public int Points { get { return _points; } }
    public int Kills { get { return _kills; } }
    public int Size { get { return _size; } }
    public float Speed { get { return _speed; } }
    public bool IsBot { get { return _isBot; } set { _isBot = value; } }
    public bool IsDead { get { return _isDead; } }
    public bool IsReady { get { return _isReady; } set { _isReady = value; } }
    public Hole EatenBy { get { return _eatenBy; } }

    #region MONO

    private void Awake()
    {
        _cachedTransform = transform;
        _baseScale = references.contentTransform.localScale;
        GameManager.Instance.Holes.Add(this);
    }

    private void Start()
    {
        if (isLocalPlayer)
        {
            GameManager.Instance.CurrentHole = this;
            PlayerName = LocalizationManager.GetTranslation("TXT_GAME_YOU");
            SetSkin(SkinManager.Instance.GetSkinWithIndex(PlayerData.Instance.Skin));
            if (HoleLobbyManager.Instance.EnableBiggerStart) _startSize = BIGGER_START_SIZE;
            if (HoleLobbyManager.Instance.EnableMovementSpeed) _speed *= MOVEMENT_SPEED_BONUS;
            IsReady = GameManager.Instance.HasGameLoaded;
        }
        else IsReady = true;

        _size = _startSize;
        ApplySize();
    }

    private void Update()
    {
        if (!isLocalPlayer)
            return;

        GameManager gameManager = GameManager.Instance;
        foreach (Hole hole in gameManager.Holes)
        {
            if (hole != this && _arrowheads.Add(hole))
                UIManager.Instance.AddArrowhead().Set(hole);
        }

        if (Input.GetMouseButtonDown(0))
            _pressPosition = Input.mousePosition;

        if (!gameManager.HasGameStarted || gameManager.HasGameEnded)
            return;

        if (HoleLobbyManager.Instance.CurrentGameMode == HoleLobbyManager.GameMode.SpeedRun)
            UIManager.Instance.SetSpeedRunProgress(gameManager.SpeedRunRatio);

        if (!IsDead && Input.GetMouseButton(0))
            Steer(Input.mousePosition - _pressPosition);
    }

    /// <summary>
    /// Keeps every hole, bots included, inside the map.
    /// </summary>
    private void LateUpdate()
    {
        Vector3 centre = Map.Instance.transform.position, p = _cachedTransform.position;
        float half = GameManager.Instance.references.mapHalfSize;
        p.x = Mathf.Clamp(p.x, centre.x - half, centre.x + half);
        p.z = Mathf.Clamp(p.z, centre.z - half, centre.z + half);
        _cachedTransform.position = p;
    }

    private void OnDestroy()
    {
        if (GameManager.Instance)
            GameManager.Instance.Holes.Remove(this);
    }

    #endregion

    #region PUBLIC

    /// <summary>
    /// Puts the skin's prefab under the skin parent, in its colour and start rotation.
    /// </summary>
    public void SetSkin(SkinParameters skin)
    {
        _skinParameters = skin;
        _skin = Instantiate(skin.skinPrefab, references.skinParent);
        // HoleSkin takes its parent as the transform to turn only in its Start; set now so it can
        // be turned at once.
        _skin._skinTransform = references.skinParent;
        _skin.SetColor(skin.mainColor);
        _skin.SetRotation(Quaternion.Euler(skin.startRotation));
    }

    /// <summary>
    /// Turns the skin towards a direction on the ground (when the skin allows it); the bots move
    /// the hole themselves.
    /// </summary>
    public void SetDirection(Vector3 direction)
    {
        if (!Skin.enableRotation || direction.x * direction.x + direction.z * direction.z < 1e-6f)
            return;

        float yaw = Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg;
        _skin.SetRotation(Quaternion.Euler(Skin.startRotation + new Vector3(0f, yaw, 0f)));
    }

    /// <summary>
    /// True when the object's centre is within the hole's radius and the hole is big enough for it
    /// (BotSizeRequired for bots).
    /// </summary>
    public bool CanSwallow(FallingObject fo)
    {
        if (IsDead || (IsBot ? fo.BotSizeRequired : fo.SizeRequired) > Size)
            return false;

        Vector3 d = fo.CachedTransform.position - _cachedTransform.position;
        d.y = 0f;
        return d.magnitude < references.contentTransform.localScale.x / 2f;
    }

    /// <summary>
    /// Points arriving after the end (objects still falling) are not counted, so the ranking stays
    /// as shown.
    /// </summary>
    public void AddPoints(int points)
    {
        if (GameManager.Instance.HasGameEnded)
            return;

        _points += points;
        if (isLocalPlayer)
            UIManager.Instance.AddPoints(points);
        UIManager.Instance.UpdatePoints();
    }

    /// <summary>
    /// Levels up each time the XP reaches Formulas.GetXpRequiredToLevelUp(Size), which is spent.
    /// </summary>
    public void AddXp(int xp)
    {
        _xp += xp;
        while (Size < SIZE_MAX && _xp >= Formulas.GetXpRequiredToLevelUp(Size))
        {
            _xp -= Formulas.GetXpRequiredToLevelUp(Size);
            LevelUp();
        }
    }

    /// <summary>
    /// Eating a hole is worth Formulas.GetXpByEatingPlayer(its size) in points and XP.
    /// </summary>
    public void AddKill(int count, Hole eaten)
    {
        if (GameManager.Instance.HasGameEnded)
            return;

        int points = Formulas.GetXpByEatingPlayer(eaten.Size) * count;
        _kills += count;
        _points += points;
        AddXp(points);

        if (isLocalPlayer)
        {
            UIManager.Instance.AddKill(HoleColor, points);
            UIManager.Instance.SetKills(Kills);
        }
        UIManager.Instance.UpdatePoints();
    }

    /// <summary>
    /// Timer modes: the hole disappears and comes back at a spawn position after a delay. Battle
    /// royale: it is out, and the match ends when it was the local player or one hole is left.
    /// </summary>
    public void SetEatenBy(Hole killer)
    {
        _eatenBy = killer;
        SetDead(true);
        if (isLocalPlayer)
            CameraManager.Instance.ToggleGrayscale(true);

        GameManager gameManager = GameManager.Instance;
        if (HoleLobbyManager.Instance.CurrentGameMode == HoleLobbyManager.GameMode.BattleRoyale)
        {
            UIManager.Instance.SetRemainingHoles(gameManager.AliveCount);
            // At the end of the frame, once the eater has counted this kill.
            if (isLocalPlayer || gameManager.AliveCount == 1)
                gameManager.Invoke("EndGame", 0f);
            return;
        }

        if (isLocalPlayer)
        {
            UIManager.Instance.SetEatenBy(killer.PlayerName, killer.HoleColor);
            UIManager.Instance.ToggleRespawnUI(true);
        }
        StartCoroutine(RespawnCoroutine());
    }

    /// <summary>
    /// Counts the local player's captures for the achievements, by the type's and each tag's
    /// AchievementKeys name.
    /// </summary>
    public void OnCaptureObjectWithType(FallingObject.FallingObjectType type, string[] tags)
    {
        if (!isLocalPlayer || !HoleLobbyManager.Instance.EnableAchievements)
            return;

        IncrementAchievement(type.ToString());
        if (tags != null)
        {
            foreach (string objectTag in tags)
                IncrementAchievement(objectTag);
        }
    }

    public void SetFirst(bool first)
    {
        references.firstObject.SetActive(first);
    }

    /// <summary>
    /// Turns the map, puts the hole on its spawn position and, for the local player, plays the
    /// countdown and then starts the match.
    /// </summary>
    [ClientRpc]
    public void RpcGameStart(int jump, int rand, int spawnIndex)
    {
        Map.Instance.SetRotation(jump);
        _spawnGroup = rand;
        MoveTo(Map.Instance.references.spawnPoints[rand].references.spawnPosition[spawnIndex].position);
        _skin.StartFX();

        if (!isLocalPlayer)
            return;

        UIManager.Instance.PlayCountdown();
        CameraManager.Instance.SetTarget(_cachedTransform);
        if (HoleLobbyManager.Instance.CurrentGameMode == HoleLobbyManager.GameMode.SpeedRun)
            UIManager.Instance.InitializeSpeedRunUI();
        StartCoroutine(CountdownCoroutine());
    }

    [ClientRpc]
    public void RpcRemainingTime(int sec)
    {
        if (!isLocalPlayer || GameManager.Instance.HasGameEnded)
            return;

        UIManager.Instance.SetRemainingTime(sec);
        if (sec <= REMAINING_TIME_WARNING)
            UIManager.Instance.ShowRemainingTime(sec);
    }

    [ClientRpc]
    public void RpcChronoTime(int sec)
    {
        if (isLocalPlayer)
            UIManager.Instance.SetRemainingTime(sec);
    }

    /// <summary>
    /// Command (a plain call here): one level up at once.
    /// </summary>
    public void CallCmdIncreaseSize()
    {
        if (Size >= SIZE_MAX)
            return;
        _xp = 0;
        LevelUp();
    }

    /// <summary>
    /// Command (a plain call here): moves faster.
    /// </summary>
    public void CallCmdIncreaseSpeed()
    {
        _speed += SPEED_STEP;
    }

    #endregion

    private void Steer(Vector3 drag)
    {
        if (drag.sqrMagnitude < 1f)
            return;

        // The camera looks along the world's z, so the screen's up is forward.
        Vector3 direction = new Vector3(drag.x, 0f, drag.y).normalized;
        _cachedTransform.position += direction * (Speed * SPEED_FACTOR * Time.deltaTime);
        SetDirection(direction);
    }

    private void LevelUp()
    {
        _size++;
        ApplySize();
        if (isLocalPlayer)
            UIManager.Instance.LevelUp(HoleColor, Size >= SIZE_MAX);
    }

    /// <summary>
    /// Scales the content and the skin to the size, and moves the local player's camera back.
    /// </summary>
    private void ApplySize()
    {
        float ratio = (Size - 1f) / (SIZE_MAX - 1f);
        float scale = Mathf.Lerp(1f, SCALE_AT_SIZE_MAX, ratio);
        references.contentTransform.localScale = _baseScale * scale;
        _skin.SetSize(ratio);
        if (isLocalPlayer)
            CameraManager.Instance.SetDistance(CAMERA_HEIGHT * scale, CAMERA_DISTANCE * scale);
    }

    private void SetDead(bool dead)
    {
        _isDead = dead;
        references.contentTransform.gameObject.SetActive(!dead);
        references.skinParent.gameObject.SetActive(!dead);
        if (dead) _skin.StopFX();
        else _skin.StartFX();
    }

    private void MoveTo(Vector3 position)
    {
        _cachedTransform.position = new Vector3(position.x, _cachedTransform.position.y, position.z);
    }

    private IEnumerator CountdownCoroutine()
    {
        yield return new WaitForSeconds(COUNTDOWN_DURATION);
        UIManager.Instance.StartGame();
        GameManager.Instance.StartGame();
    }

    /// <summary>
    /// Back at a random position of the match's spawn group, at the start size.
    /// </summary>
    private IEnumerator RespawnCoroutine()
    {
        yield return new WaitForSeconds(RESPAWN_DELAY);

        Transform[] positions = Map.Instance.references.spawnPoints[_spawnGroup].references.spawnPosition;
        MoveTo(positions[Random.Range(0, positions.Length)].position);
        _size = _startSize;
        _xp = 0;
        ApplySize();
        SetDead(false);

        if (isLocalPlayer)
        {
            UIManager.Instance.ToggleRespawnUI(false);
            CameraManager.Instance.ToggleGrayscale(false);
        }
    }

    private static void IncrementAchievement(string key)
    {
        AchievementKeys achievementKey;
        if (System.Enum.TryParse(key, out achievementKey))
            AchievementManager.instance.IncrementTemporaryData(achievementKey, 1);
    }
}
