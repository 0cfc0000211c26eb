/*
 * Plays a match in each mode through scripted sessions, then checks the rules underneath directly:
 * hole levelling, what can fall in, holes eating holes, respawns, the Battle Royale finish, the
 * timer-mode reward and the home button. Scripted tests read the end screens from the text
 * TestScene.Start returns and read the saved xp from PlayerPrefs. Direct tests start a match with
 * TestScene.Play, call hole methods by hand and let EngineHost.Run advance the stepped clock, so
 * effects that need frames can happen.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// A match in each mode through the start, then the rules the matches rest on.
/// </summary>
public class MatchTests
{
    /// <summary>
    /// Scripted drag step shared by the three match scripts below, each running it after the
    /// five-second start wait.
    /// </summary>
    const string Steer = "drag 0 100";

    [Fact]
    public void SoloMatchEndsOnTheRankingAndTheLobbyShowsTheXpGained()
    {
        TestScene.NewProfile();
        string shown = TestScene.Start("tap HoleLobbyManager.CALLBACK_BUTTON_PlaySolo", "wait 5", Steer, "wait 130", "show",
            "tap UIManager.CALLBACK_BUTTON_EndGameContinue", "show");
        int xp = PlayerPrefs.GetInt("PlayerData_Xp");
        // Everything before the first xpText is taken as the end screen; if xpText never appears,
        // IndexOf returns -1 and Substring throws.
        string end = shown.Substring(0, shown.IndexOf("xpText"));

        Assert.Contains("ContinueButton: CONTINUE", end);
        Assert.Contains("nameText: You", end);
        Assert.True(xp > 0);
        Assert.Contains("xpText: " + xp + " / ", shown);
    }

    [Fact]
    public void BattleRoyaleEndsWithAPositionAndItsReward()
    {
        TestScene.NewProfile();
        string shown = TestScene.Start("tap HoleLobbyManager.CALLBACK_BUTTON_PlayBattleRoyale", "wait 5", Steer, "wait 20",
            "tap DebugManager.EnableTestMode", "tap DebugManager.CALLBACK_BUTTON_SizeUp", "tap DebugManager.CALLBACK_BUTTON_EndGame",
            "wait 3", "show");
        string position = shown.Split('\n').First(l => l.StartsWith("textPosition: #"));
        // "textPosition: #" is 15 characters long, so Substring(15) gives the place:
        // "textPosition: #3" gives 3, and the reward uses the zero-based rank 2.
        int reward = Formulas.ConvertRankToXpBattleRoyale(int.Parse(position.Substring(15)) - 1);

        Assert.Contains("textReward: +" + reward, shown);
        Assert.Equal(reward, PlayerPrefs.GetInt("PlayerData_Xp"));
    }

    [Fact]
    public void SpeedRunEndsWithItsShareAndKeepsTheBest()
    {
        TestScene.NewProfile();
        string shown = TestScene.Start("tap HoleLobbyManager.CALLBACK_BUTTON_PlaySpeedRun", "wait 5", Steer, "wait 130", "show");
        float best = PlayerPrefs.GetFloat("PlayerData_BestSpeedRun");

        Assert.True(best > 0);
        // The best is stored as a percentage: 12.5 is shown as "12.50%", and the xp is computed
        // from the ratio 0.125.
        Assert.Contains(string.Format("textScore: {0:0.00}%", best), shown);
        Assert.Contains(string.Format("bestTextProgress: Best: {0:0.00}%", best), shown);
        Assert.Equal(Formulas.ConvertRatioToXp(best / 100), PlayerPrefs.GetInt("PlayerData_Xp"));
    }

    [Fact]
    public void MultiplayerSessionRunsItsTimerWithoutBots()
    {
        TestScene.NewProfile();
        string shown = TestScene.Start("tap HoleLobbyManager.CALLBACK_BUTTON_PlayMultiplayer", "wait 20", "show", "wait 110", "show");

        // Twenty seconds in, the timer shows a minute figure of 01; 110 seconds later the end
        // screen with Continue has appeared.
        Assert.Contains("timeText: 01:", shown);
        Assert.Contains("ContinueButton: CONTINUE", shown);
        // Multiplayer adds no bots, so the player's hole is the only hole.
        Assert.Single(GameManager.Instance.Holes);
    }

    [Fact]
    public void HoleLevelsUpWhenItsXpReachesTheTable()
    {
        Hole hole = TestScene.Play(l => l.CALLBACK_BUTTON_PlayMultiplayer());
        float width = hole.references.contentTransform.localScale.x;

        // Adding one xp less than the first level needs keeps size 1; adding the missing one plus
        // everything the second level needs must give size 3, so each amount counts for its own
        // level only.
        hole.AddXp(Formulas.GetXpRequiredToLevelUp(1) - 1);
        Assert.Equal(1, hole.Size);
        hole.AddXp(1 + Formulas.GetXpRequiredToLevelUp(2));
        Assert.Equal(3, hole.Size);
        Assert.True(hole.references.contentTransform.localScale.x > width);
    }

    [Fact]
    public void OnlyObjectsSmallEnoughAndOverTheHoleFallIn()
    {
        Hole hole = TestScene.Play(l => l.CALLBACK_BUTTON_PlayMultiplayer());
        var city = GameManager.Instance.DynamicallyFallingObjects;
        // Only objects with a non-kinematic rigidbody are picked, so physics can drop them.
        FallingObject small = city.First(fo => fo.SizeRequired == 1 && fo.GetComponent<Rigidbody>() && !fo.GetComponent<Rigidbody>().isKinematic);
        FallingObject big = city.First(fo => fo.SizeRequired > 1 && fo.GetComponent<Rigidbody>() && !fo.GetComponent<Rigidbody>().isKinematic);

        Vector3 p = hole.transform.position;
        // Both objects sit 0.3 units from the hole's centre on opposite sides, each at its own
        // height.
        small.transform.position = new Vector3(p.x + 0.3f, small.transform.position.y, p.z);
        big.transform.position = new Vector3(p.x - 0.3f, big.transform.position.y, p.z);
        EngineHost.Run(3f);

        Assert.True(small.IsDestroyed);
        // The hole's points must come from the small object alone, so the big one added none.
        Assert.Equal(Formulas.GetXpPerPoint(small.Points), hole.Points);
        Assert.False(big.IsDestroyed);
        Assert.False(hole.CanSwallow(big));
        // The big object stays above y = -0.5, so it did not sink into the hole.
        Assert.True(big.transform.position.y > -0.5f);
    }

    [Fact]
    public void HoleIsEatenOnlyWhenInsideABiggerOne()
    {
        Hole player = TestScene.Play(l => l.CALLBACK_BUTTON_PlaySolo());
        Hole bot = GameManager.Instance.Holes.First(h => h.IsBot);
        foreach (Hole h in GameManager.Instance.Holes) if (h.IsBot) h.GetComponent<BotHole>().enabled = false;

        bot.transform.position = player.transform.position + new Vector3(0.5f, 0, 0);
        // Holes of the same size standing 0.5 apart do not eat each other.
        EngineHost.Run(0.5f);
        Assert.False(player.IsDead || bot.IsDead);

        for (int i = 0; i < 5; i++) bot.CallCmdIncreaseSize();
        // Half the difference of the two widths is how far apart the centres can be with the
        // player still inside the bot: for widths 4 and 1 it is 1.5, so the player escapes at 2.0
        // and is eaten at 1.0.
        float reach = (bot.references.contentTransform.localScale.x - player.references.contentTransform.localScale.x) / 2;
        bot.transform.position = player.transform.position + new Vector3(reach + 0.5f, 0, 0);
        EngineHost.Run(0.5f);
        Assert.False(player.IsDead);

        bot.transform.position = player.transform.position + new Vector3(reach - 0.5f, 0, 0);
        EngineHost.Run(0.5f);
        Assert.True(player.IsDead);
        Assert.Equal(1, bot.Kills);
    }

    [Fact]
    public void EatenHoleRespawnsInTimerModesAndIsOutInBattleRoyale()
    {
        Hole player = TestScene.Play(l => l.CALLBACK_BUTTON_PlaySolo());
        Hole bot = GameManager.Instance.Holes.First(h => h.IsBot);
        bot.SetEatenBy(player);
        Assert.True(bot.IsDead);
        // In a timer mode the eaten bot is back within four seconds.
        EngineHost.Run(4f);
        Assert.False(bot.IsDead);

        player = TestScene.Play(l => l.CALLBACK_BUTTON_PlayBattleRoyale());
        bot = GameManager.Instance.Holes.First(h => h.IsBot);
        int alive = GameManager.Instance.AliveCount;
        bot.SetEatenBy(player);
        EngineHost.Run(4f);
        // In Battle Royale the eaten bot stays out, the player count drops by one and the match
        // goes on.
        Assert.True(bot.IsDead);
        Assert.Contains("textPlayers: " + (alive - 1) + " players left", TestScene.Shown());
        Assert.False(GameManager.Instance.HasGameEnded);
    }

    [Fact]
    public void BattleRoyaleEndsWhenOneHoleIsLeft()
    {
        Hole player = TestScene.Play(l => l.CALLBACK_BUTTON_PlayBattleRoyale());
        // ToList copies the bots first, so the loop walks a fixed list while SetEatenBy runs.
        foreach (Hole bot in GameManager.Instance.Holes.Where(h => h.IsBot).ToList())
            bot.SetEatenBy(player);
        EngineHost.Run(2f);

        Assert.True(GameManager.Instance.HasGameEnded);
        Assert.Contains("textPosition: #1", TestScene.Shown());
        // The last hole standing is placed first, and first place pays
        // ConvertRankToXpBattleRoyale(0).
        Assert.Equal(Formulas.ConvertRankToXpBattleRoyale(0), PlayerData.Instance.Xp);
    }

    [Fact]
    public void TimerRewardSumsRankScoreAndKillsOnTheAlternateScreenAndTheVideoAddsItsBonus()
    {
        TestScene.Load("AlternateReward");
        HoleLobbyManager.Instance.EnableRVEndGame = true;
        DebugManager.Instance.EnableTestMode();
        HoleLobbyManager.Instance.CALLBACK_BUTTON_PlaySolo();
        EngineHost.Run(6f);
        Hole player = GameManager.Instance.CurrentHole;
        player.AddKill(2, GameManager.Instance.Holes.First(h => h.IsBot));
        // The expected reward is computed before the match ends, from the player's rank, points
        // and kills, including the two just added.
        int reward = Formulas.ConvertRankToXp(GameManager.Instance.GetRank(player))
            + Formulas.ConvertScoreToXp(player.Points) + Formulas.ConvertKillsToXp(player.Kills);

        DebugManager.Instance.CALLBACK_BUTTON_EndGame();
        EngineHost.Run(2f);
        Assert.Equal(reward, PlayerData.Instance.Xp);
        Assert.Contains("alternateGameOverTotalText: +" + reward, TestScene.Shown());

        UIManager.Instance.CALLBACK_BUTTON_OnTakeEndGameRV();
        // Taking the end-game video adds a bonus on top of that reward.
        Assert.True(PlayerData.Instance.Xp > reward);
    }

    [Fact]
    public void HomeButtonOffersQuitOutsideMultiplayer()
    {
        TestScene.Play(l => l.CALLBACK_BUTTON_PlayMultiplayer());
        // Multiplayer hides the home button; Solo shows it, and quitting from its panel returns to
        // the lobby.
        Assert.False(UIManager.Instance.references.homeButton.activeSelf);

        TestScene.Play(l => l.CALLBACK_BUTTON_PlaySolo());
        Assert.True(UIManager.Instance.references.homeButton.activeSelf);
        UIManager.Instance.CALLBACK_BUTTON_OnClickHome();
        Assert.True(UIManager.Instance.references.homeQuitPanel.gameObject.activeSelf);
        UIManager.Instance.CALLBACK_BUTTON_OnQuitGame();
        EngineHost.Run(0.5f);
        Assert.False(GameManager.Instance.HasGameLoaded);
        Assert.Contains("PlaySolo: PLAY", TestScene.Shown());
    }
}
