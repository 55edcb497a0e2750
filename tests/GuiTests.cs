/*
 * Tests for the gGUI elements, each run against an empty level 1 that Empty starts. Make builds an
 * element on a new GameObject, optionally under a parent, and Frame advances the engine one 1/30 s
 * step, returning the lines that frame drew. The tests cover percentage layout, active state,
 * mouse events, rotation pivots, custom styles, textures and button effects. The expected
 * rectangles assume an 800×600 screen.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class GuiTests
{
    /// <summary>
    /// The rect is in percent of the parent, or of the screen when there is no parent. The element
    /// starts active and shows its GameObject name as its text.
    /// </summary>
    static T Make<T>(string name, gGUI parent, float x, float y, float width, float height) where T : gGUI
    {
        GameObject g = new GameObject(name);
        if (parent != null)
            g.transform.parent = parent.transform;
        T gui = g.AddComponent<T>();
        gui.percentRect = new Rect(x, y, width, height);
        gui.content = new GUIContent { text = name };
        gui.isActive = true;
        return gui;
    }

    static List<string> Frame()
    {
        return Engine.Step(1f / 30f);
    }

    /// <summary>
    /// Registers level 1 with a builder that adds nothing, then starts it, so only the elements a
    /// test makes are drawn.
    /// </summary>
    static void Empty()
    {
        Engine.Level(1, () => { });
        Engine.Start(1);
    }

    [Fact]
    public void LayoutIsInPercentOfTheParentAndFollowsTheScreenAndTheParent()
    {
        Empty();
        Box panel = Make<Box>("Panel", null, 10f, 10f, 50f, 50f);
        Box child = Make<Box>("Child", panel, 10f, 10f, 50f, 50f);
        int resized = 0;
        child.ResizeEvent += () => resized++;
        // On 800×600 the panel is 10% and 50% of the screen, giving (80, 60, 400, 300). The child
        // takes 10% of that panel, so 80+40 = 120 and 60+30 = 90, with size 200×150.
        Assert.Equal(new[] { "gui box \"Panel\" (80, 60, 400, 300)", "gui box \"Child\" (120, 90, 200, 150)" }, Frame());
        Screen.width = 1000;
        try
        {
            // With a 1000-wide screen the panel becomes x 100, width 500, so the child's x is
            // 100+50 = 150 and its width is 250.
            Assert.Contains("gui box \"Child\" (150, 90, 250, 150)", Frame());
        }
        finally
        {
            // Screen.width is restored in finally, so the 800-wide size holds for later frames
            // even when the assertion fails.
            Screen.width = 800;
        }
        Assert.Equal(1, resized);
        panel.SetPositionByCenter(new Vector2(50f, 50f));
        // Centering the panel at 50% gives 400−200 = 200 and 300−150 = 150, and the child follows
        // to (240, 180).
        Assert.Equal(new[] { "gui box \"Panel\" (200, 150, 400, 300)", "gui box \"Child\" (240, 180, 200, 150)" }, Frame());
        Assert.Equal(2, resized);
    }

    [Fact]
    public void OnlyActiveElementsDrawAndTheStatePassesDown()
    {
        Empty();
        Box panel = Make<Box>("Panel", null, 0f, 0f, 100f, 100f);
        Box a = Make<Box>("A", panel, 0f, 0f, 50f, 50f), b = Make<Box>("B", panel, 50f, 50f, 50f, 50f);
        panel.isActive = a.isActive = b.isActive = false;
        // With this flag set, SetActive also sets both children, so three boxes draw.
        panel.setChildrenActiveState = true;
        string log = "";
        panel.BecameActiveEvent += () => log += "+";
        panel.BecameInactiveEvent += () => log += "-";
        Assert.Empty(Frame());
        panel.SetActive(true);
        Assert.Equal(3, Frame().Count);
        panel.SetActive(false);
        Assert.Empty(Frame());
        Assert.True(log == "+-" && !a.isActive && !b.isActive);

        // With "B" given, A becomes active while B stays inactive.
        panel.SetFirstBranchActive(true, "B");
        Assert.True(a.isActive && !b.isActive);
        panel.SetFirstBranchActive(false);
        panel.SendMessageToChildren("ActivateSelfButIgnoreChildren");
        Assert.True(a.isActive && b.isActive);
        panel.ActivateSelfButIgnoreChildren();
        Assert.True(panel.isActive && !a.isActive && !b.isActive);
        panel.SetContent(new GUIContent { text = "New" });
        Assert.Contains("gui box \"New\" (0, 0, 800, 600)", Frame());
    }

    [Fact]
    public void MouseEventsFireOverAnActiveElementOnly()
    {
        Empty();
        Box panel = Make<Box>("Panel", null, 10f, 10f, 50f, 50f);
        string log = "";
        panel.MouseEnteredEvent += () => log += "entered ";
        panel.MouseLeftEvent += () => log += "left ";
        panel.MouseClickEvent += () => log += "clicked ";
        panel.MouseHoldEvent += () => log += "held ";
        panel.MouseClickOverEvent += () => log += "released ";
        // Mouse coordinates count y from the bottom. (10, 10) lies outside the panel, while (200,
        // 300) is at GUI y 300, inside (80, 60, 400, 300).
        Engine.Mouse(10f, 10f);
        Frame();
        Engine.Mouse(200f, 300f);
        Frame();
        Engine.MouseButton(0, true);
        Frame();
        Engine.MouseButton(0, false);
        Frame();
        // Moving back outside the panel fires the left event, ending the logged sequence.
        Engine.Mouse(10f, 10f);
        Frame();
        Assert.Equal("entered clicked held released left ", log);
        panel.isActive = false;
        Engine.Mouse(200f, 300f);
        Engine.MouseButton(0, true);
        Frame();
        Assert.Equal("entered clicked held released left ", log);
    }

    [Fact]
    public void ElementsRotateAroundTheirPivotDrawInTheirStyleAndButtonsSendTheirEffect()
    {
        Empty();
        Box box = Make<Box>("Box", null, 10f, 10f, 50f, 50f);
        box.angle = 30f;
        float[] xs = { 80f, 280f, 480f }, ys = { 60f, 210f, 360f };
        // Pivot i selects x from i % 3 and y from i / 3, i.e. left, middle or right edge and top,
        // middle or bottom edge. For example, i = 5 gives (480, 210).
        for (int i = 0; i < 9; i++)
        {
            box.rotationPivot = (ROTATIONPIVOT)i;
            Assert.Equal("gui box \"Box\" (80, 60, 400, 300) rotated 30 around (" + xs[i % 3] + ", " + ys[i / 3] + ")", Frame()[0]);
        }
        box.angle = 0f;
        box.useCustomStyle = true;
        box.customStyle = new GUIStyle { name = "Fancy" };
        DrawTexture picture = Make<DrawTexture>("Picture", null, 0f, 0f, 50f, 100f);
        picture.content.image = new Texture { name = "heart" };
        Box target = Make<Box>("Target", null, 0f, 0f, 10f, 10f);
        target.isActive = false;
        Button button = Make<Button>("Go", null, 50f, 50f, 50f, 50f);
        button.target = target.gameObject;
        button.effect = "ActivateSelfButIgnoreChildren";
        // The picture, at 50%×100%, fills (0, 0, 400, 600). The button at 50% offset fills the
        // bottom-right quarter.
        Assert.Equal(new[] { "gui box \"Box\" style Fancy (80, 60, 400, 300)", "gui texture heart (0, 0, 400, 600)",
                             "gui button \"Go\" (400, 300, 400, 300)" }, Frame());
        // (600, 100) is at GUI y 500, inside the button. Pressing and then releasing runs its
        // effect on the target.
        Engine.Mouse(600f, 100f);
        Engine.MouseButton(0, true);
        Frame();
        Engine.MouseButton(0, false);
        Frame();
        Assert.True(target.isActive);
    }
}
