// The start's input commands, one a line, read on standard input.
using System.Globalization;
using System.IO;
using UnityEngine;

namespace MuseumHost
{
    public static class Commands
    {
        /// <summary>
        /// Printed after "(host) commands:" when a line's first word matches no case below.
        /// </summary>
        public const string Help =
            "key <name> | click <text> | slider <n> <value> | type <text> | mouse <x> <y> | " +
            "press [object] | release [object] | rightclick | wait <seconds> | screen | quit";

        /// <summary>Runs one command; false when the run should end.</summary>
        public static bool Execute(string line, TextWriter output)
        {
            // Blank lines and lines starting with '#' are skipped and keep the run going.
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) return true;
            int space = line.IndexOf(' ');
            // The verb is everything before the first space and arg is the trimmed rest. For
            // example, "mouse 10 20" gives verb "mouse", arg "10 20" and words ["10","20"].
            string verb = space < 0 ? line : line.Substring(0, space), arg = space < 0 ? "" : line.Substring(space + 1).Trim();
            string[] words = arg.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
            switch (verb)
            {
                // The key goes down and then up, and the host then runs for twice Host.FrameTime.
                case "key": Host.KeyDown(arg); Host.KeyUp(arg); Host.Run(2 * Host.FrameTime); break;
                case "click": Host.Click(arg); Host.Frame(); break;
                // Expects two words: an int slider index and a float value.
                case "slider": Host.SetSlider(int.Parse(words[0]), Float(words[1])); Host.Frame(); break;
                case "type": Host.Type(arg); Host.Frame(); break;
                case "mouse": Host.MoveMouse(Float(words[0]), Float(words[1])); Host.Frame(); break;
                case "press":
                case "release":
                    // With a name, the pointer moves onto that object and a frame runs first, so
                    // the button event lands on it.
                    if (arg.Length > 0)
                    {
                        var target = GameObject.Find(arg);
                        // An unknown name only prints a note; the break leaves the switch, so no
                        // press or release is sent.
                        if (target == null) { output.WriteLine("(host) no object named " + arg); break; }
                        Host.PointAt(target);
                        Host.Frame();
                    }
                    if (verb == "press") Host.MouseDown(0); else Host.MouseUp(0);
                    Host.Frame();
                    break;
                case "rightclick": Host.MouseDown(1); Host.MouseUp(1); Host.Run(2 * Host.FrameTime); break;
                case "wait": Host.Run(Float(arg)); break;
                case "screen":
                    output.WriteLine("--- screen ---");
                    foreach (var s in Host.Screen) output.WriteLine(s);
                    output.WriteLine("--------------");
                    break;
                // Returns false at once, ending the caller's read loop.
                case "quit": Application.Quit(); return false;
                default: output.WriteLine("(host) commands: " + Help); break;
            }
            // Any other command ends the run only if a script has asked the host to quit.
            return !Host.QuitRequested;
        }

        /// <summary>
        /// Parses with the invariant culture, so "0.5" reads the same under any locale; text that
        /// is not a number throws FormatException.
        /// </summary>
        static float Float(string s) => float.Parse(s, CultureInfo.InvariantCulture);
    }
}
