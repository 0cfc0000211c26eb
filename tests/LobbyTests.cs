/*
 * Checks the lobby through the test host: the rank banner, the mode menu chosen from the stored
 * cohort, the bigger-start video offer, skin choice, purchases, the test panel, the green-sea
 * option, saved settings, rank-up logging and the daily check. Some tests script a session with
 * TestScene.Start, whose "show" steps return the UI text. Others load a scene, call callbacks
 * directly and step time with EngineHost.Run. Values that must survive a restart are read back
 * from PlayerPrefs or PlayerData after TestScene.Restart, and PlayerPrefs.Save writes the
 * in-memory store to its JSON file before such a restart.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The lobby through the start: rank and menu, the bigger-start offer, skins, purchases,
/// the test panel and the settings.
/// </summary>
public class LobbyTests
{
    [Fact]
    public void LobbyShowsRankBannerAndTheStoredCohortsMenu()
    {
        TestScene.NewProfile();
        // The first session only sets the A/B group to 3; the second session then starts from the
        // cohort name that was stored.
        TestScene.Start("tap DebugManager.EnableTestMode", "tap DebugManager.CALLBACK_EVENT_OnABTestGroupChanged 3");
        Assert.Equal("BattleRoyaleOnly", PlayerPrefs.GetString("VoodooSauce_Cohort"));
        string battleRoyaleOnly = TestScene.Start("show");
        // A fresh profile shows rank 1, and this cohort's menu offers only the Battle Royale play
        // button.
        Assert.Contains("rankText: 1", battleRoyaleOnly);
        Assert.True(VoodooSauce.BannerShown);
        Assert.Contains("PlayBattleRoyale: PLAY BATTLE ROYALE", battleRoyaleOnly);
        Assert.DoesNotContain("PlaySolo", battleRoyaleOnly);
    }

    [Fact]
    public void BiggerStartOfferWaitsForAVideoAndNoStartsTheMatch()
    {
        TestScene.Load("RVBigger");
        // This reference comes from the first load; each later load of RVBigger builds a new
        // popup, so the popup is looked up again before the third phase.
        GameObject popup = TestScene.Find<UIRewardedVideo>().references.rvObject;

        DebugManager.Instance.EnableTestMode();
        HoleLobbyManager.Instance.CALLBACK_BUTTON_PlaySolo();
        // In test mode, Play is expected to open the popup and wait instead of starting the match.
        EngineHost.Run(0.5f);
        Assert.True(popup.activeSelf);
        TestScene.Find<UIRewardedVideo>().CALLBACK_BUTTON_OnYes();
        // Three seconds for the video and its reward, then four more, after which the match has
        // started with a hole already bigger than size 1.
        EngineHost.Run(3f);
        Assert.True(HoleLobbyManager.Instance.EnableBiggerStart);
        EngineHost.Run(4f);
        Assert.True(GameManager.Instance.CurrentHole.Size > 1);

        // With no video to show, Play starts at once; the popup, opened anyway, waits on Yes.
        TestScene.Load("RVBigger");
        HoleLobbyManager.Instance.CALLBACK_BUTTON_PlaySolo();
        EngineHost.Run(3f);
        Assert.True(GameManager.Instance.HasGameLoaded);

        TestScene.Load("RVBigger");
        popup = TestScene.Find<UIRewardedVideo>().references.rvObject;
        TestScene.Find<UIRewardedVideo>().ShowRV();
        EngineHost.Run(0.5f);
        // Records the background's alpha once the popup is open; the final check compares against
        // it after a hide and a second show.
        float shownFade = TestScene.Find<UIRewardedVideo>().references.fadeImage.color.a;
        TestScene.Find<UIRewardedVideo>().CALLBACK_BUTTON_OnYes();
        EngineHost.Run(0.5f);
        // Pressing Yes with no video leaves the popup open and the match not loaded.
        Assert.True(popup.activeSelf);
        Assert.False(GameManager.Instance.HasGameLoaded);

        TestScene.Find<UIRewardedVideo>().CALLBACK_BUTTON_OnNo();
        // Pressing No is expected to close the popup, leave bigger start off and let the match
        // load.
        EngineHost.Run(3f);
        Assert.False(popup.activeSelf);
        Assert.False(HoleLobbyManager.Instance.EnableBiggerStart);
        Assert.True(GameManager.Instance.HasGameLoaded);

        // Shown again, its background fades back in after the hide faded it out.
        TestScene.Find<UIRewardedVideo>().ShowRV();
        EngineHost.Run(0.5f);
        Assert.Equal(shownFade, TestScene.Find<UIRewardedVideo>().references.fadeImage.color.a);
    }

    [Fact]
    public void LockedSkinIsRefusedAndAnUnlockedOneKeptAcrossARestart()
    {
        TestScene.NewProfile();
        TestScene.Start("tap HoleLobbyManager.CALLBACK_BUTTON_ShowSkins", "tap ScrollSnap.MoveToIndex 2",
            "tap UISkinList.CALLBACK_BUTTON_SelectSkin");
        // Skin 2 is locked on a new profile, so selecting it leaves the stored skin at 0.
        Assert.Equal(0, PlayerPrefs.GetInt("PlayerData_Skin", 0));

        // The unlocked skins are stored as text, and Save writes them to the file before the next
        // session reads it.
        PlayerPrefs.SetString("PlayerData_SkinsUnlocked", "2");
        PlayerPrefs.Save();
        TestScene.Start("tap HoleLobbyManager.CALLBACK_BUTTON_ShowSkins", "tap ScrollSnap.MoveToIndex 2",
            "tap UISkinList.CALLBACK_BUTTON_SelectSkin");
        TestScene.Restart();
        // Reading Skin after a restart shows that the choice lasted beyond the session.
        Assert.Equal(2, PlayerData.Instance.Skin);
    }

    [Fact]
    public void PurchasesAnswerUnpaidAndAFailedStoreHidesTheButtons()
    {
        TestScene.NewProfile();
        string shown = TestScene.Start("tap UIInApp.CALLBACK_BUTTON_Purchase", "tap RestorePurchasesButton.UIInApp.CALLBACK_BUTTON_Purchase", "show");
        Assert.DoesNotContain("UIInApp", shown);   // neither press was answered with an error
        Assert.Contains("NoAds: NO ADS", shown);
        Assert.Contains("Restore: RESTORE PURCHASES", shown);
        // Every UIInApp next to the first one must have its loading indicator hidden and its
        // button usable again after the presses.
        foreach (UIInApp button in TestScene.Find<UIInApp>().transform.parent.GetComponentsInChildren<UIInApp>())
        {
            Assert.False(button.references.loadingObject.activeSelf);
            Assert.True(button.references.button.interactable);
        }
        Assert.False(AdManager.Instance.IsPremium());

        // Completing the no-ads purchase is what makes the player premium.
        VoodooSauce.CompletePurchaseForTest(IAPManager.NO_ADS_ID);
        Assert.True(AdManager.Instance.IsPremium());

        // When store initialisation fails, the lobby hides its whole group of IAP buttons.
        VoodooSauce.FailInitializationForTest(UnityEngine.Purchasing.InitializationFailureReason.PurchasingUnavailable);
        Assert.False(HoleLobbyManager.Instance.references.iapButtons.activeSelf);
    }

    [Fact]
    public void TestPanelAddsXpToTheRankShownAndResetWipesTheProfile()
    {
        TestScene.Load();
        DebugManager.Instance.EnableTestMode();
        for (int i = 0; i < 3; i++) DebugManager.Instance.CALLBACK_BUTTON_AddXp();
        // Three test-panel presses are expected to add up to 303 xp; the rank label shows GetRank
        // plus one, because GetRank counts from zero.
        Assert.Contains("xpText: 303 / ", TestScene.Shown());
        Assert.Contains("rankText: " + (PlayerManager.Instance.GetRank(303) + 1), TestScene.Shown());

        // Within 0.2 seconds the reset sets both the stored xp and the xp label to zero.
        DebugManager.Instance.CALLBACK_BUTTON_ResetGame();
        EngineHost.Run(0.2f);
        Assert.Equal(0, PlayerData.Instance.Xp);
        Assert.Contains("xpText: 0 / ", TestScene.Shown());
    }

    [Fact]
    public void GreenSeaToggleTintsTheNextMatchsSea()
    {
        foreach (bool green in new[] { true, false })
        {
            TestScene.NewProfile();
            TestScene.Start("tap DebugManager.EnableTestMode", green ? "tap DebugManager.CALLBACK_TOGGLE_ToggleGreenSea true" : "",
                "tap HoleLobbyManager.CALLBACK_BUTTON_PlaySolo", "wait 1");
            MeshRenderer sea = TestScene.Find<Sea>().GetComponent<MeshRenderer>();
            // Reading material gives the renderer its own copy of the material on first use, so
            // the colour checked is the one set before this read.
            Assert.Equal(green, sea.material.GetColor("_Color").Equals(Color.green));
            // The green sea is expected to receive no shadows, and the normal sea to receive them.
            Assert.Equal(!green, sea.receiveShadows);
        }
    }

    [Fact]
    public void VibrationsToggleIsSaved()
    {
        TestScene.Load();
        HoleLobbyManager.Instance.CALLBACK_BUTTON_Settings();
        // One press of the toggle followed by a restart must leave vibrations off, which shows the
        // change was saved.
        TestScene.Find<UIVibrations>().CALLBACK_BUTTON_ToggleVibrations();
        TestScene.Restart();
        Assert.False(PlayerData.Instance.Vibrations);
    }

    [Fact]
    public void ModeMenuFollowsTheFlagsPrecedence()
    {
        TestScene.Load();
        HoleLobbyManager lobby = HoleLobbyManager.Instance;
        HoleLobbyManager.EditorReferences menus = lobby.references;

        // The flags are set one after another and never cleared, so each step checks that the
        // newly set flag wins over every earlier one: SpeedRunMain, then BattleRoyaleMain, then
        // SpeedRunOnly, then BattleRoyaleOnly.
        lobby.EnableMenuWithSpeedRunMain = true;
        lobby.InitializeABTests();
        Assert.True(menus.menuSpeedRunMain.activeSelf);
        Assert.False(menus.menuTimerMain.activeSelf);

        lobby.EnableMenuWithBattleRoyaleMain = true;
        lobby.InitializeABTests();
        Assert.True(menus.menuBattleRoyaleMain.activeSelf);
        Assert.False(menus.menuSpeedRunMain.activeSelf);

        lobby.EnableSpeedRunOnly = true;
        lobby.InitializeABTests();
        Assert.True(menus.menuSpeedRunOnly.activeSelf);

        lobby.EnableBattleRoyaleOnly = true;
        lobby.InitializeABTests();
        Assert.True(menus.menuBattleRoyaleOnly.activeSelf);
        Assert.False(menus.menuSpeedRunOnly.activeSelf);
    }

    [Fact]
    public void RankUpIsLoggedOnceAndNotForAFreshProfile()
    {
        TestScene.Load();
        UIPlayerRank rank = HoleLobbyManager.Instance.playerRank;
        // This is the xp needed for the second rank; RankInfos counts from zero and the event name
        // counts from one, so reaching this xp logs "Rank:2".
        int second = PlayerManager.Instance.RankInfos[1].requiredXp;
        // A fresh profile must not have logged any rank event.
        Assert.DoesNotContain(GameAnalyticsSDK.GameAnalytics.DesignEvents, e => e.Key.StartsWith("Rank:"));

        PlayerData.Instance.Xp = second;
        PlayerData.Instance.SaveData();
        rank.UpdateXp(second);
        // Updating twice with the same xp and then restarting must still leave exactly one
        // "Rank:2" event.
        rank.UpdateXp(second);
        TestScene.Restart();
        Assert.Single(GameAnalyticsSDK.GameAnalytics.DesignEvents, e => e.Key == "Rank:2");
    }

    [Fact]
    public void DailyCheckCountsADayOnlyAfterADayAway()
    {
        TestScene.Load();
        // A last connection 20 hours ago is less than a day, so no day is counted; one two days
        // ago counts one day. DateTime.ToString writes the time in the current culture's format.
        PlayerPrefs.SetString(PassiveDailyCheck.PLAYER_PREFS_LAST_CONNECTION, System.DateTime.UtcNow.AddHours(-20).ToString());
        PlayerPrefs.Save();
        TestScene.Restart();
        Assert.Equal(0, PlayerPrefs.GetInt(AchievementKeys.DaysPlayed.ToString(), 0));

        PlayerPrefs.SetString(PassiveDailyCheck.PLAYER_PREFS_LAST_CONNECTION, System.DateTime.UtcNow.AddDays(-2).ToString());
        PlayerPrefs.Save();
        TestScene.Restart();
        Assert.Equal(1, PlayerPrefs.GetInt(AchievementKeys.DaysPlayed.ToString(), 0));
    }
}
