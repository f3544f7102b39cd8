// The start of the stand-in for the game's web server: on 127.0.0.1, port GAME_SERVER_PORT (8080), records under GAME_SERVER_PATH; it runs until stopped.
using System;
using System.IO;
using System.Threading;

string folder = Environment.GetEnvironmentVariable("GAME_SERVER_PATH");
if (string.IsNullOrEmpty(folder))
{
    folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "game-server");
}
int port;
if (!int.TryParse(Environment.GetEnvironmentVariable("GAME_SERVER_PORT"), out port))
{
    port = 8080;
}
GameServer server = new GameServer(port, folder);
Console.WriteLine("GameServer: http://127.0.0.1:" + server.port + "/, records in " + folder);
Thread.Sleep(Timeout.Infinite);
