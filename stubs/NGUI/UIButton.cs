// Stand-in for NGUI's UIButton: runs its onClick list when clicked and tints its widget by state.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public enum State { Normal, Hover, Pressed, Disabled }

    public static UIButton current;

    public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
    public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
    public Color disabledColor = Color.grey;
    public List<EventDelegate> onClick = new List<EventDelegate>();

    bool mInitDone;
    Color mDefaultColor;
    UIWidget mWidget;

    public Color defaultColor
    {
        get { Init(); return mDefaultColor; }
        set { Init(); mDefaultColor = value; }
    }

    /// <summary>
    /// Only a 3D collider counts here; NGUI's UIButton also treats the button as enabled through an
    /// enabled Collider2D.
    /// </summary>
    public bool isEnabled
    {
        get
        {
            if (!enabled) return false;
            Collider col = NGUITools.Existing<Collider>(gameObject);
            return col != null && col.enabled;
        }
        set
        {
            if (isEnabled == value) return;
            Collider col = NGUITools.Existing<Collider>(gameObject);
            if (col != null)
            {
                col.enabled = value;
                SetState(value ? State.Normal : State.Disabled);
            }
            else enabled = value;
        }
    }

    void Init()
    {
        if (mInitDone) return;
        mInitDone = true;
        mWidget = NGUITools.Existing<UIWidget>(gameObject);
        mDefaultColor = mWidget != null ? mWidget.color : Color.white;
    }

    /// <summary>
    /// Colours are set at once here, while NGUI's UIButton fades its tween target to them over its
    /// duration.
    /// </summary>
    public void SetState(State state)
    {
        Init();
        if (mWidget == null) return;
        switch (state)
        {
            case State.Hover: mWidget.color = hover; break;
            case State.Pressed: mWidget.color = pressed; break;
            case State.Disabled: mWidget.color = disabledColor; break;
            default: mWidget.color = mDefaultColor; break;
        }
    }

    void OnPress(bool isPressed)
    {
        if (isEnabled) SetState(isPressed ? State.Pressed : State.Normal);
    }

    void OnClick()
    {
        if (current == null && isEnabled)
        {
            current = this;
            try { EventDelegate.Execute(onClick); }
            finally { current = null; }
        }
    }
}
