using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the example's level on the engine stand-in as the example does: keys, axes, clicks and
/// frames of 1/30 s, keeping every line the frames showed.
/// </summary>
static class Play
{
    public const float Frame = 1f / 30f;
    public static readonly List<string> Lines = new List<string>();

    public static Character Hero { get { return GameObject.Find("Hero").GetComponent<Character>(); } }
    public static DungeonMaster Master { get { return GameObject.Find("DungeonMaster").GetComponent<DungeonMaster>(); } }
    public static Transform Room { get { return Master.rooms[0].transform; } }

    public static void Start()
    {
        Engine.Level(0, Level.Build);
        Engine.Start(0);
        Lines.Clear();
        Step();
    }

    /// <summary>From the menu's Start button through the intro, Space by Space.</summary>
    public static void Intro()
    {
        Start();
        Click("Start");
        for (int i = 0; i < 6 && !Hero.canMove; i++)
            Key(KeyCode.Space);
    }

    /// <summary>After the intro, the hero touches BeginGame; only the named foes stay in the room.</summary>
    public static void Enter(params string[] foes)
    {
        Intro();
        foreach (string foe in new[] { "Sleepy", "Frustration", "Hunger", "Lonely" }.Except(foes))
            Room.FindChild(foe).gameObject.SetActive(false);
        Put(0f, 3f);
        Step();
        Step();
    }

    public static void Step()
    {
        Lines.AddRange(Engine.Step(Frame));
    }

    public static void Wait(float seconds)
    {
        for (float t = 0f; t < seconds - Frame / 2f; t += Frame)
            Step();
    }

    public static void Key(KeyCode key)
    {
        Engine.Press(key);
        Step();
        Engine.Release(key);
        Step();
    }

    /// <summary>Clicks the middle of the button with this text, as the last frames drew it.</summary>
    public static void Click(string text)
    {
        Match m = Regex.Match(Lines.Last(l => l.StartsWith("gui button \"" + text + "\"")),
                              @"\(([-\d.]+), ([-\d.]+), ([\d.]+), ([\d.]+)\)");
        float[] r = Enumerable.Range(1, 4).Select(i => float.Parse(m.Groups[i].Value, CultureInfo.InvariantCulture)).ToArray();
        Engine.Mouse(r[0] + r[2] / 2f, Screen.height - (r[1] + r[3] / 2f));
        Engine.MouseButton(0, true);
        Step();
        Engine.MouseButton(0, false);
        Step();
    }

    public static void Put(float x, float z)
    {
        Hero.transform.position = new Vector3(x, 0f, z);
    }

    public static List<GameObject> All(string name)
    {
        return Engine.Objects.Where(g => g.name == name).ToList();
    }

    public static T Spawn<T>(GameObject prefab, float x, float z, float yaw) where T : Component
    {
        GameObject g = (GameObject)Object.Instantiate(prefab, new Vector3(x, 0f, z), Quaternion.identity);
        g.transform.eulerAngles = new Vector3(0f, yaw, 0f);
        return g.GetComponent<T>();
    }
}
