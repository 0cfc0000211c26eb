/*
 * Checks the game's rules against a freshly loaded scene: XP needed per level, the XP reward
 * bands, rank lookup, which A/B variant gets applied, and how achievement data is stored. Every
 * test except the reward-band one first calls TestScene.Load, which builds a new profile and
 * scene, so no state carries between tests. The two helpers build their objects inactive, set
 * their fields, and then activate them, so each component starts up with its configuration already
 * in place.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the game rests on, run through the scene: XP formulas, ranks, A/B variants and
/// achievement data.
/// </summary>
public class RulesTests
{
    [Fact]
    public void LevelUpTableFollowsTheEnlargeSpeedVariantAndClamps()
    {
        TestScene.Load();
        // Level 3 needs 24 XP and level 25 needs 143 XP. A negative level clamps to 0 instead of
        // throwing.
        Assert.Equal(24, Formulas.GetXpRequiredToLevelUp(3));
        Assert.Equal(143, Formulas.GetXpRequiredToLevelUp(25));
        Assert.Equal(0, Formulas.GetXpRequiredToLevelUp(-1));

        // This runs after Load so that the lobby manager's Instance exists. The flag switches the
        // table, and the same levels now need 14 and 139 XP.
        HoleLobbyManager.Instance.EnableEnlargeSpeed = true;
        Assert.Equal(14, Formulas.GetXpRequiredToLevelUp(3));
        Assert.Equal(139, Formulas.GetXpRequiredToLevelUp(25));
    }

    [Fact]
    public void RewardThresholdsAreExclusiveUpperBounds()
    {
        // A ratio exactly on a band's bound falls into the next band: 0.19 gives 0 XP but 0.2
        // gives 1 XP.
        Assert.Equal(0, Formulas.ConvertRatioToXp(0.19f));
        Assert.Equal(1, Formulas.ConvertRatioToXp(0.2f));
        Assert.Equal(5, Formulas.ConvertRatioToXp(0.5f));
        Assert.Equal(50, Formulas.ConvertRatioToXp(0.98f));
        Assert.Equal(100, Formulas.ConvertRatioToXp(0.99f));

        // In battle royale, rank 0 gives 30 XP, while rank 9 and an out-of-range -1 both give 1
        // XP.
        Assert.Equal(30, Formulas.ConvertRankToXpBattleRoyale(0));
        Assert.Equal(1, Formulas.ConvertRankToXpBattleRoyale(9));
        Assert.Equal(1, Formulas.ConvertRankToXpBattleRoyale(-1));
        Assert.Equal(2, Formulas.ConvertRankToXp(4));
        Assert.Equal(1, Formulas.ConvertRankToXp(5));

        Assert.Equal(2, Formulas.ConvertScoreToXp(250));
        Assert.Equal(0, Formulas.ConvertScoreToXp(99));
        Assert.Equal(16, Formulas.GetXpPerPoint(15));
        Assert.Equal(30, Formulas.GetXpPerPoint(40));
        Assert.Equal(20, Formulas.GetXpByEatingPlayer(4));
    }

    [Fact]
    public void RankIsTheLastThresholdReachedAndStopsAtTheLast()
    {
        TestScene.Load();
        PlayerManager ranks = PlayerManager.Instance;
        // This assumes RankInfos has at least two entries.
        int last = ranks.RankInfos.Length - 1;
        int second = ranks.RankInfos[1].requiredXp;

        // One XP below the second threshold stays at rank 0. Exactly reaching the threshold gives
        // rank 1.
        Assert.Equal(0, ranks.GetRank(second - 1));
        Assert.Equal(1, ranks.GetRank(second));
        Assert.Equal(last - 1, ranks.GetRank(ranks.RankInfos[last].requiredXp - 1));
        // XP far past the last threshold never goes beyond the last rank.
        Assert.Equal(last, ranks.GetRank(ranks.RankInfos[last].requiredXp + 1000));
        // An index past the end returns the first entry itself, the same instance.
        Assert.Same(ranks.RankInfos[0], ranks.GetRankInfos(last + 1));
    }

    [Fact]
    public void TestingVariantOnlyForItsCohortAndAfterTheValidatedOnes()
    {
        // The cohort is stored before the scene loads, so the features read it at startup.
        TestScene.Load("EasyBots");
        // The EasyBots cohort gets 6.5, while another cohort keeps the validated hard variant's
        // 10.
        Assert.Equal(6.5f, AppliedSensibility("EasyBots"));
        Assert.Equal(10f, AppliedSensibility("Control"));

        TestScene.Load("BattleRoyaleChronoEasy");
        Assert.True(HoleLobbyManager.Instance.EnableAlternateBattleRoyalBot);
    }

    /// <summary>
    /// A validated hard-bot variant and an easy-bot one testing for "EasyBots", applied by a
    /// feature manager the way the scene's is, with the given cohort stored.
    /// </summary>
    static float AppliedSensibility(string cohort)
    {
        // The cohort is written before activation, because the features read it when they start.
        PlayerPrefs.SetString("VoodooSauce_Cohort", cohort);
        var manager = new GameObject("Features");
        // The object starts inactive so that both children are attached and set up before the
        // manager's startup runs.
        manager.SetActive(false);
        manager.AddComponent<FeatureManager>();
        var easy = new GameObject("Easy");
        easy.transform.SetParent(manager.transform);
        easy.AddComponent<FeatureBattleRoyaleChronoEasy>().ABGroup = "EasyBots";
        var hard = new GameObject("Hard");
        hard.transform.SetParent(manager.transform);
        hard.AddComponent<FeatureBattleRoyaleHard>().state = AbstractFeature.State.Validated;

        // Zeroing this first means the returned value comes only from this manager.
        HoleLobbyManager.Instance.BattleRoyalBotSensibility = 0;
        manager.SetActive(true);
        // One step lets the newly activated components run.
        EngineHost.Step();
        return HoleLobbyManager.Instance.BattleRoyalBotSensibility;
    }

    [Fact]
    public void TemporaryDataShadowsPersistentDataAndRechecksListeners()
    {
        TestScene.Load();
        AchievementManager data = AchievementManager.instance;
        GenericHoleAchievement achievement = Achievement(AchievementKeys.Car, 3, hasBestScore: false);

        data.SetPersistentData(AchievementKeys.Car, 2);
        // The temporary value 1 shadows the persistent 2, which is still below the objective of 3.
        data.SetTemporaryData(AchievementKeys.Car, 1);
        Assert.Equal(1, data.GetData(AchievementKeys.Car));
        Assert.False(achievement.IsValidated());

        // Deleting the temporary value exposes the persistent one again.
        data.DeleteTemporaryData(AchievementKeys.Car);
        Assert.Equal(2, data.GetData(AchievementKeys.Car));

        // Reaching the objective makes the listening achievement recheck, validate, and unlock its
        // skin.
        data.IncrementTemporaryData(AchievementKeys.Car, 3);
        Assert.True(achievement.IsValidated());
        Assert.True(PlayerData.Instance.IsSkinUnlocked(achievement.unlockableSkinId));

        // Resetting clears temporary data only, so the persistent 2 remains.
        data.ResetTemporaryData();
        Assert.Equal(2, data.GetData(AchievementKeys.Car));
    }

    [Fact]
    public void AchievementKeepsItsBestAndUnlocksOnce()
    {
        TestScene.Load();
        AchievementManager data = AchievementManager.instance;
        GenericHoleAchievement achievement = Achievement(AchievementKeys.Building, 4, hasBestScore: true);

        // The best stays at 3 even though the current state drops to 1.
        data.SetTemporaryData(AchievementKeys.Building, 3);
        data.SetTemporaryData(AchievementKeys.Building, 1);
        Assert.Equal(3, achievement.GetBest());
        Assert.Equal(1, achievement.GetCurrentState());

        data.SetTemporaryData(AchievementKeys.Building, 4);
        Assert.True(HoleLobbyManager.Instance.HasUnlockedSkin);
        Assert.Equal(4, achievement.GetCurrentState());

        // After the flag is cleared, going past the objective again leaves it unset, showing the
        // unlock happens once, while the best still rises to 9.
        HoleLobbyManager.Instance.HasUnlockedSkin = false;
        data.SetTemporaryData(AchievementKeys.Building, 9);
        Assert.False(HoleLobbyManager.Instance.HasUnlockedSkin);
        Assert.Equal(9, achievement.GetBest());
    }

    /// <summary>An achievement on a locked skin of the scene, listening to one key.</summary>
    static GenericHoleAchievement Achievement(AchievementKeys key, int objective, bool hasBestScore)
    {
        // This assumes the scene has at least one skin that is still locked.
        SkinParameters locked = SkinManager.Instance.Skins.Find(s => !PlayerData.Instance.IsSkinUnlocked(s.skinIndex));
        var holder = new GameObject("Achievement");
        // The object starts inactive so that the key, objective and skin are set before the
        // component starts.
        holder.SetActive(false);
        var achievement = holder.AddComponent<GenericHoleAchievement>();
        achievement.keysToUse.Add(key);
        achievement.CurrentStateKey = key;
        achievement.objective = objective;
        achievement.hasBestScore = hasBestScore;
        achievement.unlockableSkinId = locked.skinIndex;
        achievement.description = "TXT_ACH_CAR";
        holder.SetActive(true);
        return achievement;
    }
}
