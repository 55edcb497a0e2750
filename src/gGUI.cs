using UnityEngine;
using System;

/// <summary>
/// Base for the percentage-laid-out IMGUI elements. The rect is relative to the parent gGUI, or to
/// the screen when there is no parent gGUI. Children follow parent changes on the next OnGUI pass.
/// </summary>
public class gGUI : MonoBehaviour {

    protected Rect realRect; //Retângulo que será realmente usado para desenhar, após o cálculo com as porcentagens
    public bool isActive; //Ativa ou desativa a GUI na hierarquia
    public bool setChildrenActiveState; //Zera os filhos, ignorando seus parâmetros de activesState
    protected bool wasActive; //Guarda os dados da checagem em OnGUI, para definir BecameActive/Inactive
    protected bool mouseIsOver; //Guarda os dados de mouseIsOver
    public Rect percentRect; //Retângulo com porcentagens
    public int depth; //Profunidade
    protected Rect oldPercentRect; //Retângulo com as porcentagens da checagem em OnGUI, para Resize
    protected Rect parentRect; //Retângulo of parent's realRect, para o cálculo com porcentagens
    public ROTATIONPIVOT rotationPivot; //Ponto de rotação
    public float angle; //Ângulo de rotação
    public GUIContent content; //Textura, Texto, Tooltip
    public Color color;
    public bool useCustomStyle;
    public GUIStyle customStyle;
    protected Transform parent;

    //Events
    public event Action BecameActiveEvent;
    public event Action BecameInactiveEvent;
    public event Action ResizeEvent;
    public event Action MouseEnteredEvent;
    public event Action MouseLeftEvent;
    public event Action MouseClickEvent;
    public event Action MouseHoldEvent;
    public event Action MouseClickOverEvent;

    //Funções que podem ser usadas/modificadas
    protected virtual void GUIAction() { }
    protected virtual void OnMouseEntered() { }
    protected virtual void OnMouseOver() { }
    protected virtual void OnMouseLeft() { }
    protected virtual void OnMouseClicked() { }
    protected virtual void OnMouseHold() { }
    protected virtual void OnMouseClickOver() { }
    protected virtual void OnBecameActive() { }
    protected virtual void OnBecameInactive() { }
    protected virtual void OnWasResized() { }

    //Funções Unity e do GUI

    void OnEnable()
    {
        color = Color.white;
        mouseIsOver = false;

        // Reads the parent's realRect, so the parent must have laid out first for a child to start
        // correctly. OnGUI corrects any mismatch later.
        if (transform.parent == null || !transform.parent.GetComponent<gGUI>()) //caso o parent não tenha essa classe, o retângulo será do tamanho da tela
        {
            parentRect = new Rect(0f, 0f, Screen.width, Screen.height);
        }
        else
        {
            parentRect = transform.parent.gameObject.GetComponent<gGUI>().realRect;
        }

        oldPercentRect = percentRect;

        // Converts percentages to pixels. For example, x 10 and width 50 in an 800 px parent at x
        // 0 give x 80 and width 400.
        realRect = new Rect(percentRect.x * (parentRect.width / 100) + parentRect.x, //calculando as porcentagens
                          percentRect.y * (parentRect.height / 100) + parentRect.y,
                          percentRect.width * (parentRect.width / 100),
                          percentRect.height * (parentRect.height / 100));
    }

    void OnGUI()
    {
        // GUI.color and GUI.depth are global IMGUI state. Each element sets its own before
        // drawing.
        if (GUI.color != color)
        {
            GUI.color = color;
        }

        if (GUI.depth != depth)
        {
            GUI.depth = depth;
        }

        //Rotação
        switch (rotationPivot)
        {
            // Rotation changes the GUI matrix for everything drawn after this, around the chosen
            // corner or center of realRect.
            case ROTATIONPIVOT.TopLeft: GUIUtility.RotateAroundPivot(angle, new Vector2(realRect.x, realRect.y));
                break;
            case ROTATIONPIVOT.TopCenter: GUIUtility.RotateAroundPivot(angle, new Vector2(realRect.center.x, realRect.y));
                break;
            case ROTATIONPIVOT.TopRight: GUIUtility.RotateAroundPivot(angle, new Vector2(realRect.x + realRect.width, realRect.y));
                break;
            case ROTATIONPIVOT.MiddleLeft: GUIUtility.RotateAroundPivot(angle, new Vector2(realRect.x, realRect.center.y));
                break;
            case ROTATIONPIVOT.MiddleCenter: GUIUtility.RotateAroundPivot(angle, realRect.center);
                break;
            case ROTATIONPIVOT.MiddleRight: GUIUtility.RotateAroundPivot(angle, new Vector2(realRect.x + realRect.width, realRect.center.y));
                break;
            case ROTATIONPIVOT.DownLeft: GUIUtility.RotateAroundPivot(angle, new Vector2(realRect.x, realRect.y + realRect.height));
                break;
            case ROTATIONPIVOT.DownCenter: GUIUtility.RotateAroundPivot(angle, new Vector2(realRect.center.x, realRect.y + realRect.height));
                break;
            case ROTATIONPIVOT.DownRight: GUIUtility.RotateAroundPivot(angle, new Vector2(realRect.x + realRect.width, realRect.y + realRect.height));
                break;
            default: break;
        }

        //Métodos extras que serão chamados automaticamente
        if (wasActive != isActive)
        {
            if (isActive) { BecameActive(); }
            else { BecameInactive(); }
        }

        if (transform.parent == null || !transform.parent.GetComponent<gGUI>()) //caso o parent não tenha essa classe, o retângulo será do tamanho da tela
        {
            // Re-lays out when the screen size changes. A rect relative to the screen keeps x and
            // y at 0.
            if (parentRect.width != Screen.width || parentRect.height != Screen.height)
            {
                parentRect.width = Screen.width;
                parentRect.height = Screen.height;
                ResizeRect();
            }
        }
        else if (parentRect != transform.parent.gameObject.GetComponent<gGUI>().realRect)
        {
            parentRect = transform.parent.gameObject.GetComponent<gGUI>().realRect;
            ResizeRect();
        }

        // Picks up percentRect edits made from the inspector or from SetPositionByCenter.
        if (oldPercentRect != percentRect)
        {
            oldPercentRect = percentRect;
            ResizeRect();
        }

        if (isActive)
        {

            //Todas as ações que devem acontecer apenas quando a GUI for desenhada/ativada
            if (mouseIsOver != realRect.Contains(InvertY(Input.mousePosition))) //Detecta se o mouse está sobre o retângulo e verifica se houve mudança
            {
                if (!mouseIsOver)
                {
                    OnMouseEntered();
                    if (MouseEnteredEvent != null) MouseEnteredEvent();
                }
                else
                {
                    OnMouseLeft();
                    if (MouseLeftEvent != null) MouseLeftEvent();
                }

                // Toggles instead of assigning, because the check above already proved the state
                // changed.
                mouseIsOver = !mouseIsOver;
            }

            if (mouseIsOver && Event.current.type == EventType.Repaint)
            {
                OnMouseOver();

                // Mouse events fire only while the pointer is over the rect and the element is
                // active, once a frame: in its repaint, not in each of its OnGUI events.
                if (Input.GetMouseButtonDown(0))
                {
                    OnMouseClicked();
                    if (MouseClickEvent != null) MouseClickEvent();
                }

                if (Input.GetMouseButton(0))
                {
                    OnMouseHold();
                    if (MouseHoldEvent != null) MouseHoldEvent();
                }

                if (Input.GetMouseButtonUp(0))
                {
                    OnMouseClickOver();
                    if (MouseClickOverEvent != null) MouseClickOverEvent();
                }
            }

            GUIAction();
        }

        wasActive = isActive;
    }

    //Funções que rodarão automaticamente dependendo de um evento

    void ResizeRect()
    {
        realRect.Set(percentRect.x * (parentRect.width / 100) + parentRect.x, //Recalcula as porcentagens
                          percentRect.y * (parentRect.height / 100) + parentRect.y,
                          percentRect.width * (parentRect.width / 100),
                          percentRect.height * (parentRect.height / 100));

        OnWasResized();
        if (ResizeEvent != null) ResizeEvent();
    }

    void BecameActive()
    {
        // Syncs the hover state on activation. Only the virtual method runs here, not
        // MouseEnteredEvent.
        if (mouseIsOver != realRect.Contains(InvertY(Input.mousePosition)))
        {
            if (!mouseIsOver) { OnMouseEntered(); }
            mouseIsOver = !mouseIsOver;
        }

        // Every child reached by BroadcastMessage needs a SetActive(bool) receiver, or Unity logs
        // an error.
        if (setChildrenActiveState) { BroadcastMessage("SetActive", true); } //Manda a mensagem "Setactive" para todos os filhos

        OnBecameActive();
        if (BecameActiveEvent != null) BecameActiveEvent();
    }

    void BecameInactive()
    {
        // An inactive element never counts as hovered. The next activation then re-detects entry.
        mouseIsOver = false; //Garante que o mouse nao esta sobre

        if (setChildrenActiveState) { BroadcastMessage("SetActive", false); } //Manda a mensagem "Setactive" para todos os filhos

        OnBecameInactive();
        if (BecameInactiveEvent != null) BecameInactiveEvent();
    }

    //Funções extras que serão úteis

    public void SetActive(bool setting)
    {
        isActive = setting;
    }

    public void SetContent(GUIContent contentToSet)
    {
        content = contentToSet;
    }

    public void SetFirstBranchActive(bool setting) //Seta os estados dos filhos diretos
    {
        foreach (Transform child in transform)
        {
            // Every direct child must have a gGUI component.
            child.gameObject.GetComponent<gGUI>().isActive = setting;
        }
    }

    public void SetFirstBranchActive(bool setting, string nameException) //Seta os estados dos filhos diretos, mas ignora um nominalmente
    {
        foreach (Transform child in transform)
        {
            if (child.gameObject.name != nameException)
            {
                child.gameObject.GetComponent<gGUI>().isActive = setting;
            }
        }
    }

    public void SendMessageToChildren(string message)
    {
        foreach (Transform child in transform)
        {
            child.SendMessage(message);
        }
    }

    public void ActivateSelfButIgnoreChildren() //Ativa esse objeto e desativa seus filhos
    {
        isActive = true;

        foreach (Transform child in transform)
        {
            child.gameObject.GetComponent<gGUI>().isActive = false;
        }
    }

    public void SetPositionByCenter(Vector2 newCenter)
    {
        // newCenter is in percent units, the same as percentRect.
        percentRect.x = newCenter.x - (percentRect.width / 2);
        percentRect.y = newCenter.y - (percentRect.height / 2);
    }

    public static Vector2 InvertY(Vector2 pivot)
    {
        // Example: with a screen height of 600, mouse y 100 becomes 500 in GUI space.
        float newY = Screen.height - pivot.y;
        return new Vector2(pivot.x, newY);
    }
}

//Enumerações

public enum ROTATIONPIVOT
{
    TopLeft,
    TopCenter,
    TopRight,
    MiddleLeft,
    MiddleCenter,
    MiddleRight,
    DownLeft,
    DownCenter,
    DownRight
}
