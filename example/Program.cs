// The start: does the Unity player's part. It registers the scenes and bundles (Scenes.cs), sets the
// screen, the save folder, the server's game version and the installed apps, starts scene 0, then
// reads one command a line and prints what changed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Wires the run in a fixed order: the arguments, the save folder, the host's screen and
    /// installed apps, the optional server version, the scene registration and finally Host.Start.
    /// After that it drives the game one input line at a time and prints only what each command
    /// changed in the snapshot.
    /// </summary>
    public static void Main(string[] args)
    {
        string save = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "food-cart-game");
        int width = 1080, height = 1920;
        string serverVersion = null;
        var installed = new List<string>();
        // Arguments are read in flag and value pairs, so a flag left without a value at the end is
        // ignored. Unknown flags are skipped. --installed may repeat and each value is added.
        // "--screen 720x1280" gives width 720 and height 1280, and a value without an "x" or a
        // number makes int.Parse throw.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--save") save = args[i + 1];
            if (args[i] == "--server-version") serverVersion = args[i + 1];
            if (args[i] == "--installed") installed.Add(args[i + 1]);
            if (args[i] == "--screen")
            {
                var size = args[i + 1].Split('x');
                width = int.Parse(size[0]);
                height = int.Parse(size[1]);
            }
        }
        // The folder is created before Host.Reset receives it, whether it came from the default or
        // from --save.
        Directory.CreateDirectory(save);
        Host.Reset(save);
        Host.SetScreen(width, height);
        Host.InstalledPackages.AddRange(installed);
        // Without --server-version the server's game version is never set.
        if (serverVersion != null) GameSparks.Core.Server.SetGameVersion(serverVersion);
        // The scenes must be registered before Host.Start launches scene 0.
        Scenes.Register();
        Host.Start();
        Host.Wait(1f);
        Console.WriteLine("Started: " + width + "x" + height + ", save folder " + save);
        // Baseline for the first diff; after each command, before becomes that command's after.
        var before = Snapshot.Take();
        // Number of Host.Errors entries already printed, so each error is shown once.
        int errors = 0;
        string line;
        // The loop ends when the host stops running, as after quit, or when input ends.
        while (Host.Running && (line = Console.ReadLine()) != null)
        {
            // Splits off the command word from the rest, which is trimmed: "drag  A B" gives
            // "drag" and "A B".
            var words = line.Trim().Split(' ', 2);
            string arg = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                // A blank line prints nothing and skips the diff.
                case "":
                    continue;
                case "wait":
                    // The invariant culture makes "0.5" parse the same on any system locale.
                    Host.Wait(float.Parse(arg, CultureInfo.InvariantCulture));
                    break;
                case "click":
                    if (!Host.Click(arg)) Console.WriteLine("No active, interactable button named '" + arg + "'");
                    // Every input command is followed by a Host.Step, whether or not its target
                    // was found.
                    Host.Step();
                    break;
                case "tap":
                    var target = Host.FindActive(arg);
                    if (target == null) Console.WriteLine("No active object named '" + arg + "'");
                    else Host.Touch(target);
                    Host.Step();
                    break;
                case "drag":
                    var names = Split(arg);
                    GameObject from = Host.FindActive(names[0]), to = Host.FindActive(names[1]);
                    if (from == null || to == null) Console.WriteLine("No active objects named '" + names[0] + "' and '" + names[1] + "'");
                    else Host.Drag(from, to);
                    Host.Step();
                    break;
                case "net":
                    // Only the exact word "on" makes the connection available; anything else,
                    // including nothing, takes it away.
                    Assets.Scripts.InternetConnection.SetAvailable(arg == "on");
                    Host.Step();
                    break;
                case "back":
                    Host.Key(KeyCode.Escape);
                    Host.Step();
                    break;
                case "show":
                    // Prints the full snapshot. Later, the diff is skipped for show, but before is
                    // still replaced by the new snapshot.
                    foreach (var entry in Snapshot.Take()) Console.WriteLine(entry.Key + ": " + entry.Value);
                    break;
                case "quit":
                    Host.Quit();
                    break;
                default:
                    // Unknown commands print the help and skip the diff, so before keeps the last
                    // snapshot.
                    Console.WriteLine("Commands: wait SECONDS, click NAME, tap NAME, drag NAME NAME, net on|off, back, show, quit");
                    continue;
            }
            var after = Snapshot.Take();
            if (words[0] != "show")
            {
                // New or changed keys print with "+", and keys that disappeared print with "-".
                // With before {A: 1, C: 5} and after {A: 2, B: 3}, the output is "+ A: 2", "+ B:
                // 3" and "- C".
                foreach (var entry in after.Where(e => !before.TryGetValue(e.Key, out var v) || v != e.Value))
                    Console.WriteLine("+ " + entry.Key + ": " + entry.Value);
                foreach (var key in before.Keys.Where(k => !after.ContainsKey(k)))
                    Console.WriteLine("- " + key);
            }
            // Prints only the errors added since the last command, each cut to its first line.
            foreach (var error in Host.Errors.Skip(errors)) Console.WriteLine("! " + error.Split('\n')[0]);
            errors = Host.Errors.Count;
            before = after;
        }
        // If input ran out while the game was still running, the game is quit here.
        if (Host.Running) Host.Quit();
    }

    /// <summary>"A B" or, for names with spaces, "'A B' 'C D'".</summary>
    static string[] Split(string arg)
    {
        // In quoted form, splitting on the quote in "'A B' 'C D'" yields "A B", " " and "C D".
        // Trimming and dropping the empty piece leaves ["A B", "C D"]. Otherwise only the first
        // space splits, so "A B C" gives ["A", "B C"].
        if (arg.StartsWith("'")) return arg.Split('\'', StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).Where(s => s.Length > 0).ToArray();
        return arg.Split(' ', 2);
    }
}
