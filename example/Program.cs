// The start: runs the museum and reads input commands on standard input (see README).
using System;
using System.IO;
using MuseumHost;

var options = World.Options.FromArgs(args);
using var world = World.Start(options);
world.Frames(1);
string line;
while (!UnityEngine.Host.QuitRequested && (line = Console.ReadLine()) != null)
    if (!Commands.Execute(line, Console.Out)) break;
