// Stand-in for the game engine (not the engine itself): input, screen, time, the application and
// the log, with the members the scripts in src/ call. The host sets keys, axes and the mouse
// through Engine, and may set Screen's size.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        Space,
        Escape,
        UpArrow,
        RightArrow,
        DownArrow,
        LeftArrow,
        R,
        H
    }

    public static class Input
    {
        /// <summary>Pixels from the bottom left corner.</summary>
        public static Vector3 mousePosition;
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static readonly bool[] mouseHeld = new bool[3];
        internal static readonly bool[] mouseDown = new bool[3];
        internal static readonly bool[] mouseUp = new bool[3];

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return up.Contains(key);
        }

        public static bool anyKeyDown { get { return down.Count > 0 || mouseDown.Any(b => b); } }

        public static float GetAxis(string axisName)
        {
            axes.TryGetValue(axisName, out float value);
            return value;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return mouseDown[button];
        }

        public static bool GetMouseButton(int button)
        {
            return mouseHeld[button];
        }

        public static bool GetMouseButtonUp(int button)
        {
            return mouseUp[button];
        }

        // A frame's GUI events: a layout pass, one for each kind of mouse button change, then the
        // repaint.
        internal static IEnumerable<EventType> GuiEvents()
        {
            yield return EventType.Layout;
            if (mouseDown.Any(b => b))
                yield return EventType.MouseDown;
            if (mouseUp.Any(b => b))
                yield return EventType.MouseUp;
            yield return EventType.Repaint;
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            Array.Clear(mouseDown);
            Array.Clear(mouseUp);
        }

        internal static void Clear()
        {
            EndFrame();
            held.Clear();
            axes.Clear();
            Array.Clear(mouseHeld);
        }
    }

    public static class Screen
    {
        public static int width = 800;
        public static int height = 600;
    }

    public static class Time
    {
        /// <summary>The frame's seconds times timeScale.</summary>
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1f;
    }

    public static class Application
    {
        public static int loadedLevel { get; internal set; }

        /// <summary>The host's registered level is built again at the end of the frame.</summary>
        public static void LoadLevel(int index)
        {
            Engine.levelToLoad = index;
        }

        public static void Quit()
        {
            Engine.HasQuit = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Engine.Line("log " + message);
        }
    }
}
