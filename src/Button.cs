/*
 * Draws a button in the element's computed rect and, on the frame it is clicked, sends the effect
 * message to target.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Button : gGUI {

    public GameObject target;
    public string effect;

    protected override void GUIAction()
    {
        if (useCustomStyle)
        {
            if (GUI.Button(realRect, content, customStyle))
            {
                // Both branches need target assigned; effect is the method name SendMessage looks
                // for on target's components.
                target.SendMessage(effect);
            }
        }
        else
        {
            if (GUI.Button(realRect, content))
            {
                target.SendMessage(effect);
            }
        }
    }
}
