// Stand-in for the Unity player's executable: one command a line from standard input (see README.md).
using System;
using UnityStub;

var player = new GamePlayer(Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH"));
string line;
while (!player.Quit && (line = Console.ReadLine()) != null)
{
    try { Console.Write(player.Run(line)); }
    catch (ArgumentException e) { Console.Error.WriteLine(e.Message); }
}
