// Stand-in for NGUI's UIPanel: the group of widgets a window is drawn from, with its own alpha.
using UnityEngine;

public class UIPanel : UIRect
{
    float mAlpha = 1f;

    public override float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }
}
