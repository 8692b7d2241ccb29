// Stand-in for NGUI's TweenColor: tweens the colour of the widget on its object.
using UnityEngine;

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    UIWidget mWidget;

    public Color value
    {
        get { return Target() != null ? mWidget.color : Color.white; }
        set { if (Target() != null) mWidget.color = value; }
    }

    UIWidget Target()
    {
        if (mWidget == null) mWidget = GetComponent<UIWidget>();
        return mWidget;
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Color.Lerp(from, to, factor);
    }
}
