// Stand-in for NGUI's TweenAlpha: tweens the alpha of the widget or panel on its object.
using UnityEngine;

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    UIRect mRect;

    public float value
    {
        get { return Target() != null ? mRect.alpha : 1f; }
        set { if (Target() != null) mRect.alpha = value; }
    }

    UIRect Target()
    {
        if (mRect == null)
        {
            mRect = NGUITools.Existing<UIRect>(gameObject);
            if (mRect == null) mRect = GetComponent<UIWidget>();
        }
        return mRect;
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Mathf.Lerp(from, to, factor);
    }
}
