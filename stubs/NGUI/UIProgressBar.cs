// Stand-in for NGUI's UIProgressBar: a value from 0 to 1 shown by its foreground widget; runs onChange with current set.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
    public static UIProgressBar current;

    public UIWidget foregroundWidget;
    public UIWidget backgroundWidget;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    float mValue = 1f;

    public float value
    {
        get { return mValue; }
        set
        {
            float val = Mathf.Clamp01(value);
            if (mValue == val) return;
            mValue = val;
            ForceUpdate();
            if (current == null && gameObject.activeInHierarchy && enabled)
            {
                current = this;
                try { EventDelegate.Execute(onChange); }
                finally { current = null; }
            }
        }
    }

    /// <summary>
    /// A foreground that is not filled is only shown or hidden here, while NGUI's bar also resizes
    /// its drawn region to the value.
    /// </summary>
    public void ForceUpdate()
    {
        if (foregroundWidget == null) return;
        UISprite sprite = foregroundWidget as UISprite;
        if (sprite != null && sprite.type == UISprite.Type.Filled)
            sprite.fillAmount = mValue;
        else
            foregroundWidget.enabled = mValue > 0.001f;
    }
}
