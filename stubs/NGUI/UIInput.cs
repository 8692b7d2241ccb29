// Stand-in for NGUI's UIInput: a text field holding what was typed; onSelect runs when it gets the focus.
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public EventDelegate.Callback onSelect;

    string mValue = "";

    public string value
    {
        get { return mValue; }
        set { mValue = value ?? ""; }
    }

    void OnSelect(bool isSelected)
    {
        if (isSelected && onSelect != null)
            onSelect();
    }
}
