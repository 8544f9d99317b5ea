/*
 * Runs the game from standard input. It points saved prefs at a file, resets the engine, registers
 * the scenes and loads the first one, named by the first argument or Intro by default. It then
 * reads one command per line and passes it to Run. The loop stops when input ends, when quit is
 * typed or when the engine requests a quit. Prefs are saved on every path except a failed first
 * load.
 */
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The example host: does the engine's part for the game's scenes and plays them with a player's
/// mouse and keyboard typed as commands, one a line, on standard input.
/// </summary>
public static class Program
{
    /// <summary>
    /// Each input step advances the engine by this fixed frame, so one second of waiting runs 60
    /// frames.
    /// </summary>
    private const float FrameLength = 1f / 60f;

    public static int Main(string[] args)
    {
        // Without GAME_SAVES, prefs go to game.prefs relative to the working directory.
        PlayerPrefs.FilePath = Environment.GetEnvironmentVariable("GAME_SAVES") ?? "game.prefs";
        Engine.Reset();
        Scenes.Register();
        string first = args.Length > 0 ? args[0] : "Intro";
        if (!Engine.LoadFirstScene(first))
        {
            Console.WriteLine($"no scene {first}");
            return 1;
        }

        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            // Splits into at most two parts, the command and the rest of the line, so "move 10 20"
            // gives "move" and "10 20"; a blank line gives no words and is skipped.
            string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            Console.WriteLine("> " + line.Trim());
            if (words[0] == "quit") break;
            string error = Run(words[0], words.Length > 1 ? words[1] : "");
            if (error != null) Console.WriteLine("? " + error);
        }
        PlayerPrefs.Save();
        return 0;
    }

    /// <summary>
    /// Carries out one command; returns a short error, or null.
    /// </summary>
    private static string Run(string command, string argument)
    {
        // Every input command except show and wait acts and then runs exactly one frame, so its
        // effect happens before the next line is read.
        switch (command)
        {
            case "point":
                GameObject target = Engine.FindActive(argument);
                if (target == null) return $"no active object {argument}";
                Vector3 point = Engine.ScreenPointOf(target);
                Engine.MoveMouse(point.x, point.y);
                Engine.RunFrame(FrameLength);
                return null;
            case "move":
                string[] xy = argument.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                // The invariant culture makes "1.5" parse the same under any locale.
                if (xy.Length != 2 || !float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
                    || !float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y)) return "move X Y";
                Engine.MoveMouse(x, y);
                Engine.RunFrame(FrameLength);
                return null;
            case "click":
            case "rclick":
                Engine.PressMouse(command == "click" ? 0 : 1);
                Engine.RunFrame(FrameLength);
                return null;
            case "key":
                // This Enum.TryParse overload is case-sensitive and also accepts numeric strings.
                if (!Enum.TryParse(argument, out KeyCode key)) return $"no key {argument}";
                Engine.PressKey(key);
                Engine.RunFrame(FrameLength);
                return null;
            case "wait":
                if (!float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) return "wait SECONDS";
                // The frame count is seconds over frame length, rounded: 0.5 gives 30 frames, 0.01
                // gives 0.6, which rounds to 1, and zero or negative runs none. A quit request
                // ends the loop early.
                for (int frame = 0; frame < Math.Round(seconds / FrameLength) && !Engine.QuitRequested; frame++) Engine.RunFrame(FrameLength);
                return null;
            case "show":
                Console.Write(Engine.DescribeVisible());
                return null;
            default:
                return $"unknown command {command}";
        }
    }
}
