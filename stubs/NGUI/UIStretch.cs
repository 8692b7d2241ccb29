// Stand-in for NGUI's (legacy) UIStretch: sizes its widget (or scale) to a fraction of the screen or of a container.
using UnityEngine;

public class UIStretch : MonoBehaviour
{
    /// <summary>
    /// NGUI's UIStretch also has FillKeepingRatio and FitInternalKeepingRatio, which this stub
    /// lacks.
    /// </summary>
    public enum Style { None, Horizontal, Vertical, Both, BasedOnHeight }

    public Style style = Style.None;
    public bool runOnlyOnce = true;
    public Vector2 relativeSize = Vector2.one;

    GameObject mContainer;

    public GameObject container
    {
        get { return mContainer; }
        set { mContainer = value; }
    }

    void Start()
    {
        Update();
    }

    void Update()
    {
        float w = Screen.width, h = Screen.height;
        if (mContainer != null)
        {
            UIWidget cw = NGUITools.Existing<UIWidget>(mContainer);
            // A container with no widget stops sizing here, while NGUI's UIStretch also measures
            // panels.
            if (cw == null) return;
            w = cw.width;
            h = cw.height;
        }
        if (style != Style.None)
        {
            UIWidget widget = NGUITools.Existing<UIWidget>(gameObject);
            Vector2 size = widget != null ? new Vector2(widget.width, widget.height) : new Vector2(transform.localScale.x, transform.localScale.y);
            if (style == Style.BasedOnHeight)
            {
                size.x = relativeSize.x * h;
                size.y = relativeSize.y * h;
            }
            else
            {
                if (style != Style.Vertical) size.x = relativeSize.x * w;
                if (style != Style.Horizontal) size.y = relativeSize.y * h;
            }
            if (widget != null)
            {
                widget.width = Mathf.RoundToInt(size.x);
                widget.height = Mathf.RoundToInt(size.y);
            }
            else transform.localScale = new Vector3(size.x, size.y, transform.localScale.z);
        }
        if (runOnlyOnce) enabled = false;
    }
}
