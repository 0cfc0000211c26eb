/*
 * Runs the in-game test mode panel. EnableTestMode opens the window, flags test mode for AdManager
 * and fills the AB test dropdown from VoodooSettings. The remaining callbacks are wired to panel
 * buttons and toggles, and they change the cohort, lobby flags, XP, the current game or saved
 * data. Cheat key presses are collected only while test mode is off.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Voodoo.Sauce.Internal;

public class DebugManager : MonoBehaviour {

    public static DebugManager Instance;

    private bool _testModeEnabled;
    private bool _isShown;

    public bool TestModeEnabled
    {
        get { return _testModeEnabled; }
    }

    [SerializeField] public EditorReferences references = new EditorReferences();

    [System.Serializable]
    public class EditorReferences
    {
        public GameObject testModeWindow;
        public GameObject testModeMainPanel;
        public CanvasGroup testModeToggleDisplay;

        [Header("AB Tests")]
        public Dropdown abTestDropDown;
    }

    #region Cheat code

    private string _cheatCode = string.Empty;

    private VoodooSettings _voodooSettings;

    private const string CohortDefault = "Control";
    private const string PrefsCohort = "VoodooSauce_Cohort";

    #endregion

    /// <summary>
    /// Only the first instance sets itself as Instance and hides the window; a later one leaves
    /// both untouched.
    /// </summary>
    private void Awake()
    {
        if (Instance != null) return;

        Instance = this;
        references.testModeWindow.SetActive(false);
    }

    #region Public Methods

    #region TestMode

    public void EnableTestMode()
    {
        references.testModeWindow.SetActive(true);

        _testModeEnabled = true;
        _isShown = true;

        // Loaded here because the cohort callback reads it, so that callback only works after test
        // mode has been enabled.
        _voodooSettings = Resources.Load<VoodooSettings>("VoodooSettings");

        #region AB Test

        var currentAbGroup = VoodooSauce.GetPlayerCohort();

        var abTests = new List<string>();
        abTests.AddRange(_voodooSettings.RunningABTests);

        // None takes slot 0, so each test sits one slot after its list index.
        var options = new List<Dropdown.OptionData>();
        options.Add(new Dropdown.OptionData("None"));
        foreach (var groupName in abTests)
        {
            options.Add(new Dropdown.OptionData(groupName));
        }

        references.abTestDropDown.AddOptions(options);

        var currentIndex = abTests.FindIndex(s => s == currentAbGroup);
        // A cohort that is not in the list selects None; otherwise the test at list index 1
        // selects slot 2.
        references.abTestDropDown.value = currentIndex == -1 ? 0 : currentIndex + 1;

        #endregion

        AdManager.Instance.HideBanner();
    }

    #endregion

    #region Cheat Code

    public void CALLBACK_BUTTON_PressKey(string key)
    {
        if (_testModeEnabled) return;

        _cheatCode += key;

        //Limité la longueur pour éviter memory freeze
        if (_cheatCode.Length > 20)
        {
            // At 21 characters the first 5 are dropped, which leaves the latest 16.
            _cheatCode = _cheatCode.Substring(5, _cheatCode.Length - 5);
        }
    }

    #endregion

    #region TestMode

    public void CALLBACK_BUTTON_ToggleDebugMode()
    {
        _isShown = !_isShown;
        references.testModeMainPanel.SetActive(_isShown);
        references.testModeToggleDisplay.alpha = _isShown ? 1 : 0;
    }


    public void CALLBACK_EVENT_OnABTestGroupChanged(int group)
    {
        switch (group)
        {
            // Mirrors the dropdown layout: slot 0 stores Control and slot n stores
            // RunningABTests[n - 1].
            case 0:
                PlayerPrefs.SetString(PrefsCohort, CohortDefault);
                break;
            default:
                PlayerPrefs.SetString(PrefsCohort, _voodooSettings.RunningABTests[group - 1]);
                break;
        }

        PlayerPrefs.Save();
    }

    public void CALLBACK_TOGGLE_ToggleInGameMessages(bool b)
    {
        HoleLobbyManager.Instance.DisableInGameMessage = b;
    }

    public void CALLBACK_TOGGLE_ToggleGreenSea(bool b)
    {
        HoleLobbyManager.Instance.EnableGreenSea = b;
    }

    public void CALLBACK_BUTTON_AddXp()
    {
        PlayerData.Instance.Xp += 101;
        PlayerData.Instance.SaveData();
        HoleLobbyManager.Instance.playerRank.UpdateXp(PlayerData.Instance.Xp);
    }

    public void CALLBACK_BUTTON_ResetGame()
    {
        // Clears every PlayerPrefs key, the cohort included, then reloads the active scene to
        // start over.
        PlayerPrefs.DeleteAll();

        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void CALLBACK_BUTTON_SizeUp()
    {
        // These buttons do nothing when no GameManager instance exists.
        if(GameManager.Instance)
        {
            GameManager.Instance.CurrentHole.CallCmdIncreaseSize();
        }
    }

    public void CALLBACK_BUTTON_EndGame()
    {
        if (GameManager.Instance)
        {
            GameManager.Instance.EndGame();
        }
    }



    #endregion

    #endregion
}
