/*
 * Draws a plain box showing the element's content in its computed rect, using customStyle when
 * useCustomStyle is set.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Box : gGUI {

    protected override void GUIAction()
    {
        if (useCustomStyle)
        {
            GUI.Box(realRect, content, customStyle);
        }
        else
        {
            GUI.Box(realRect, content);
        }
    }
}
