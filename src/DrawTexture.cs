/*
 * Draws the content's image stretched over the element's computed rect.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DrawTexture : gGUI {

    protected override void GUIAction()
    {
        GUI.DrawTexture(realRect, content.image);
    }
}
