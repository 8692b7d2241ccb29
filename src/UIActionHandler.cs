/*
 * Singleton relay for UI input: HandlePressed and HandleAction pass their arguments on to
 * whichever handlers are subscribed, and do nothing when none are.
 */
using UnityEngine;
using jalriNor.Devs;
using jalriNor.Unity;

public class UIActionHandler : SingletonScript<UIActionHandler>
{
    public delegate void OnPressed(GameObject go, bool pressed);
    public event OnPressed onPressed;
    
    public delegate bool OnHandleAction(jalriNor.UI.UIAction uiAction, string actionValue, jalriNor.UI.UIEvent uiEvent);
    public event OnHandleAction onHandleAction;

    public void HandlePressed(GameObject go, bool pressed)
    {
        if (onPressed != null)
            onPressed(go, pressed);
    }

    public void HandleAction(jalriNor.UI.UIAction uiAction, string actionValue, jalriNor.UI.UIEvent uiEvent)
    {
        bool handled = false;
        // With several subscribers the multicast call runs each in turn and returns the last one's
        // result.
        if (onHandleAction != null)
            handled = onHandleAction(uiAction, actionValue, uiEvent);
    }
}
