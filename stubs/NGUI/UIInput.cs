// Stand-in for NGUI's UIInput: a text field holding what was typed.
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
}
