// Stand-in for NGUI's UIWidget: a rectangle of the UI with a colour and a size.
using UnityEngine;

public class UIWidget : UIRect
{
    public Color color = Color.white;
    public bool autoResizeBoxCollider = false;

    int mWidth = 100;
    int mHeight = 100;

    public override float alpha
    {
        get { return color.a; }
        set { color.a = value; }
    }

    /// <summary>
    /// Only the stored size changes here, while NGUI's widget also marks itself changed so that it
    /// is redrawn.
    /// </summary>
    public int width
    {
        get { return mWidth; }
        set
        {
            mWidth = Mathf.Max(value, 2);
            if (autoResizeBoxCollider) ResizeCollider();
        }
    }

    public int height
    {
        get { return mHeight; }
        set
        {
            mHeight = Mathf.Max(value, 2);
            if (autoResizeBoxCollider) ResizeCollider();
        }
    }

    public void ResizeCollider()
    {
        NGUITools.UpdateWidgetCollider(gameObject);
    }
}
