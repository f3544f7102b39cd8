using System;
using UnityEngine;
using Xunit;

// The forge, the meets and the invitation, as the player's touches take them.
public class ForgeTests
{
    // A new player's code (the web server's stand-in answers invite_count with it): the own code is refused at once,
    // another one by the server.
    [Fact]
    public void TheOwnInvitationCodeAndAnUnknownOneAreRefused()
    {
        ServerTests.WithServer(null, s =>
        {
            TestGame.NewPlayer();
            Click("MinMapWindow.OnClickOpenSystem", "SystemWindow.OnClickInvitation");
            Shows("label mLabCode: " + MainGame.gameServerID);
            Program.Type("InvitationWindow/mInputNum", MainGame.gameServerID);
            Click("InvitationWindow.OnInputInvitationCode");
            Shows("That is your own code.");
            Program.Type("InvitationWindow/mInputNum", "ABC123");
            Click("InvitationWindow.OnInputInvitationCode");
            Shows("The code was not accepted.");
        });
    }

    static void Click(params string[] _targets)
    {
        foreach (string target in _targets)
            Assert.Equal("clicked " + target, Program.Click(target, null));
    }

    static void Shows(string _text)
    {
        TestGame.Until(() => Program.Screen().Contains(_text));
    }
}
