// Stand-in for NGUI's UISprite: a widget that shows a named sprite of an atlas, possibly partly filled.
using UnityEngine;

public class UISprite : UIWidget
{
    public enum Type { Simple, Sliced, Tiled, Filled, Advanced }

    public enum FillDirection { Horizontal, Vertical, Radial90, Radial180, Radial360 }

    public string spriteName;
    public Type type = Type.Simple;
    public FillDirection fillDirection = FillDirection.Radial360;

    float mFillAmount = 1f;

    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Mathf.Clamp01(value); }
    }
}
