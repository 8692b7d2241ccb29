// Stand-in for NGUI's TweenWidth: tweens the width of the widget on its object.
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
public class TweenWidth : UITweener
{
    public int from = 100;
    public int to = 100;

    UIWidget mWidget;

    public int value
    {
        get { return Target().width; }
        set { Target().width = value; }
    }

    UIWidget Target()
    {
        if (mWidget == null) mWidget = GetComponent<UIWidget>();
        return mWidget;
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Mathf.RoundToInt(from * (1f - factor) + to * factor);
    }
}
