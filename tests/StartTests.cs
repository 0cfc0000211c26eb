using Xunit;

/// <summary>
/// The start as a player runs it: the whole scene comes up with the lobby's texts, and a bad line
/// is answered with one line while the run goes on.
/// </summary>
public class StartTests
{
    [Fact]
    public void StartShowsTheLobbyAndAnswersBadCommandsWithOneLine()
    {
        TestScene.NewProfile();
        string[] lines = TestScene.Start("jump", "tap Nothing.Here", "tap HoleLobbyManager.Fly",
            "tap Nobody.UIInApp.CALLBACK_BUTTON_Purchase", "show").Trim().Split('\n');

        Assert.Equal("unknown command: jump", lines[0]);
        Assert.StartsWith("no active component Nothing", lines[1]);
        Assert.StartsWith("no method HoleLobbyManager.Fly", lines[2]);
        Assert.Equal("no active component Nobody.UIInApp", lines[3]);
        Assert.Contains("xpText: 0 / 50 XP", lines);
        Assert.Contains("PlaySolo: PLAY", lines);
    }
}
