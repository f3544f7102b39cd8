using System.IO;
using System.Linq;
using Xunit;

public class StartTests
{
    // The README's session: the login screen with its version, character creation, and a named character in the
    // first map with the main window's figures.
    [Fact]
    public void ANewPlayerCreatesANamedCharacterAndEntersTheTown()
    {
        TestGame.NewInstall();
        Program.CreateScene();
        TestGame.Until(() => Program.Screen().Contains("label mLabVersion: ver1.03"));

        Program.Execute("click LoginWindow.OnClickStart", TextWriter.Null);
        TestGame.Until(() => Program.Screen().Contains("[CreateRoleWindow]"));
        Assert.IsType<CreateRoleStage>(Stage.curstage);
        // A second tap on Start is ignored.
        Program.Execute("click LoginWindow.OnClickStart", TextWriter.Null);

        Program.Execute("type CreateRoleWindow/createRole/account Ayla", TextWriter.Null);
        Program.Execute("click CreateRoleWindow.ClickCreateRole", TextWriter.Null);
        TestGame.InMap();
        string screen = Program.Screen();
        Assert.IsType<TownStage>(Stage.curstage);
        Assert.Contains("map start (Old Town), player at 2,8", screen);
        Assert.Contains("label level: 1", screen);
        Assert.Contains("label hpText: 100/110", screen);
        Assert.Contains("[MinMapWindow]\\n  label text: Old Town".Replace("\\n", System.Environment.NewLine), screen);
        Assert.DoesNotContain("[CreateRoleWindow]", screen);
        Assert.DoesNotContain("[LoadingWindow]", screen);
        Assert.Equal("Ayla", PlayerInfo.instance.name);
    }
}
