// Stand-in for the game engine's immediate-mode GUI (not the engine itself). OnGUI runs once for
// each event of a frame (Event.current). Nothing is rendered: each draw of the repaint becomes a
// line of the frame, with its rect in GUI pixels (y down) and the rotation in force. A button is
// clicked in the event of the frame the left mouse button is released inside its rect.
namespace UnityEngine
{
    public static class GUI
    {
        public static Color color = Color.white;
        public static int depth;
        internal static bool clickTaken;

        public static void Box(Rect position, GUIContent content)
        {
            Draw("box", position, content, null);
        }

        public static void Box(Rect position, GUIContent content, GUIStyle style)
        {
            Draw("box", position, content, style);
        }

        public static bool Button(Rect position, GUIContent content)
        {
            return Button(position, content, null);
        }

        public static bool Button(Rect position, GUIContent content, GUIStyle style)
        {
            Draw("button", position, content, style);
            Vector2 mouse = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
            // The first button that takes a click uses it up for the frame.
            bool clicked = !clickTaken && Event.current.type == EventType.MouseUp && Input.GetMouseButtonUp(0) &&
                           position.Contains(mouse);
            clickTaken |= clicked;
            return clicked;
        }

        public static void DrawTexture(Rect position, Texture image)
        {
            if (Event.current.type == EventType.Repaint)
                Engine.Line("gui texture " + (image == null ? "none" : image.name) + Where(position));
        }

        private static void Draw(string kind, Rect position, GUIContent content, GUIStyle style)
        {
            string image = content.image == null ? "" : " image " + content.image.name;
            string styled = style == null ? "" : " style " + style.name;
            if (Event.current.type == EventType.Repaint)
                Engine.Line("gui " + kind + " \"" + content.text + "\"" + image + styled + Where(position));
        }

        private static string Where(Rect r)
        {
            return " (" + Engine.F(r.x) + ", " + Engine.F(r.y) + ", " + Engine.F(r.width) + ", " +
                   Engine.F(r.height) + ")" + Engine.guiRotation;
        }
    }

    public enum EventType
    {
        MouseDown,
        MouseUp,
        Repaint,
        Layout
    }

    public class Event
    {
        public static readonly Event current = new Event();
        public EventType type { get; internal set; }
    }

    public static class GUIUtility
    {
        /// <summary>Holds for the rest of the OnGUI call that made it; a whole turn changes nothing.</summary>
        public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
        {
            if (angle % 360f == 0f)
                return;
            Engine.guiRotation += " rotated " + Engine.F(angle) + " around (" + Engine.F(pivotPoint.x) +
                                  ", " + Engine.F(pivotPoint.y) + ")";
        }
    }

    public class GUIContent
    {
        public string text = "";
        public Texture image;
    }

    public class GUIStyle
    {
        /// <summary>Host: the style's name, shown in the draw lines.</summary>
        public string name;
    }

    public class Texture : Object
    {
    }
}
