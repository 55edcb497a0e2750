/*
 * Plays the level from standard input, one command per line. Each command becomes input changes on
 * Engine followed by one or more frames through Step. Step prints a frame's non-GUI lines at once
 * and overwrites the shared screen text with that frame's GUI lines. ShowScreen prints that text
 * only when it differs from what it printed last, so the GUI of intermediate frames is never
 * shown.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Does the engine's part: registers the level, builds it, and plays it from commands typed one a
/// line, at 30 frames a second. After each command it prints what its frames showed: sounds,
/// animator changes and logs as they come, then the GUI of its last frame if it has changed.
/// </summary>
public static class Program
{
    const float Frame = 1f / 30f;
    static string screen = "";
    static string shownScreen = "";

    public static void Main()
    {
        Engine.Level(0, Level.Build);
        Engine.Start(0);
        // One frame before any input runs OnEnable, Start and the first OnGUI, so the opening menu
        // is printed.
        Step();
        ShowScreen();
        string line;
        while (!Engine.HasQuit && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                continue;
            string argument = string.Join(" ", words.Skip(1));
            switch (words[0])
            {
                case "key":
                    // The press and release fall in separate frames, so one frame sees the key go
                    // down and the next sees it come up.
                    Engine.Press(Key(argument));
                    Step();
                    Engine.Release(Key(argument));
                    Step();
                    break;
                case "hold":
                    Engine.Press(Key(argument));
                    Step();
                    break;
                case "release":
                    Engine.Release(Key(argument));
                    Step();
                    break;
                case "axis":
                    Engine.Axis(words[1], Number(words[2]));
                    Step();
                    break;
                case "click":
                    // Y is typed from the top of the screen and flipped here, because Mouse takes
                    // y upward.
                    Engine.Mouse(Number(words[1]), Screen.height - Number(words[2]));
                    Engine.MouseButton(0, true);
                    Step();
                    Engine.MouseButton(0, false);
                    Step();
                    Step();
                    break;
                case "wait":
                    // The half-frame margin rounds to the nearest frame and absorbs float drift:
                    // wait 1 runs 30 frames, wait 0.1 runs 3, and wait 0 runs none.
                    for (float t = 0f; t < Number(argument) - Frame / 2f; t += Frame)
                        Step();
                    break;
                case "look":
                    foreach (GameObject g in Engine.Objects)
                    {
                        Vector3 p = g.transform.position;
                        Console.WriteLine("  " + g.name + " at " + Number(p.x) + " " + Number(p.y) + " " + Number(p.z) +
                                          " yaw " + Number(g.transform.eulerAngles.y));
                    }
                    break;
                default:
                    Console.WriteLine("commands: key K, hold K, release K, axis Horizontal|Vertical V, click X Y, wait S, look");
                    break;
            }
            ShowScreen();
        }
    }

    static void Step()
    {
        List<string> lines = Engine.Step(Frame);
        foreach (string line in lines.Where(l => !l.StartsWith("gui ")))
            Console.WriteLine(line);
        // The screen text is replaced each frame, with an empty string when the frame drew no GUI.
        screen = string.Join("\n", lines.Where(l => l.StartsWith("gui ")));
    }

    static void ShowScreen()
    {
        if (screen != shownScreen)
            Console.WriteLine(screen.Length == 0 ? "gui (nothing)" : screen);
        shownScreen = screen;
    }

    static KeyCode Key(string name)
    {
        // Names match without regard to case. An unknown name throws ArgumentException, which
        // nothing here catches.
        return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
    }

    static float Number(string text)
    {
        // Invariant culture makes 0.5 parse the same under any locale.
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    static string Number(float value)
    {
        return value.ToString("0.##", CultureInfo.InvariantCulture);
    }
}
