using System.IO;
using Xunit;

public class StartTests
{
    // The README's session: the login screen with its version, then a new player's character creation.
    [Fact]
    public void ANewPlayerGoesFromTheLoginScreenToCharacterCreation()
    {
        TestGame.ClearScene();
        Program.CreateScene();
        Program.RunFor(2f);
        string login = Program.Screen();
        Assert.Contains("[LoginWindow]", login);
        Assert.Contains("ver1.03", login);

        Assert.True(Program.Execute("click LoginWindow.OnClickStart", TextWriter.Null));
        Program.RunFor(3f);
        string screen = Program.Screen();
        Assert.Contains("[CreateRoleWindow]", screen);
        Assert.DoesNotContain("[LoginWindow]", screen);
        Assert.IsType<CreateRoleStage>(Stage.curstage);
    }
}
