using Xunit;

public class StartTests
{
    [Fact]
    public void TheGameReachesTheLoginScreenWithItsVersion()
    {
        TestGame.ClearScene();
        Program.CreateScene();
        Program.RunFor(2f);
        string screen = Program.Screen();
        Assert.Contains("[LoginWindow]", screen);
        Assert.Contains("ver1.03", screen);
    }
}
