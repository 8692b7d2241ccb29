// Stand-in for NGUI's UISlider: a progress bar that a drag along its background moves.
using UnityEngine;

public class UISlider : UIProgressBar
{
    void OnDrag(Vector2 delta)
    {
        UIWidget bg = backgroundWidget != null ? backgroundWidget : NGUITools.Existing<UIWidget>(gameObject);
        if (enabled && bg != null && bg.width > 0)
            value += delta.x / bg.width;
    }
}
