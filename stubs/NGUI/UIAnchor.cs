// Stand-in for NGUI's (legacy) UIAnchor: places its object at a side of the screen or of a container, plus an offset in fractions of that size.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
    public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }

    public Side side = Side.Center;
    public bool runOnlyOnce = true;
    public Vector2 relativeOffset = Vector2.zero;

    Camera mCamera;
    GameObject mContainer;

    public GameObject container
    {
        get { return mContainer; }
        set { mContainer = value; }
    }

    void Start()
    {
        if (mCamera == null)
        {
            UICamera cam = NGUITools.FindInParents<UICamera>(gameObject);
            if (cam != null) mCamera = cam.cachedCamera;
        }
        Update();
    }

    public void Update()
    {
        // Only a UI object is placed on the screen: with no container and no UI camera, NGUI leaves a scene object where it is.
        if (mContainer == null && mCamera == null && NGUITools.FindInParents<UIRect>(gameObject) == null) return;
        Rect rect;
        Transform space = null;
        if (mContainer != null)
        {
            UIWidget w = NGUITools.Existing<UIWidget>(mContainer);
            Vector3 c = mContainer.transform.localPosition;
            float cw = w != null ? w.width : 0f, ch = w != null ? w.height : 0f;
            rect = new Rect(c.x - cw * 0.5f, c.y - ch * 0.5f, cw, ch);
            space = mContainer.transform.parent;
        }
        else rect = new Rect(0f, 0f, Screen.width, Screen.height);

        Vector3 v = new Vector3(rect.center.x, rect.center.y, 0f);
        if (side == Side.Right || side == Side.TopRight || side == Side.BottomRight) v.x = rect.xMax;
        else if (side == Side.Left || side == Side.TopLeft || side == Side.BottomLeft) v.x = rect.xMin;
        if (side == Side.Top || side == Side.TopRight || side == Side.TopLeft) v.y = rect.yMax;
        else if (side == Side.Bottom || side == Side.BottomRight || side == Side.BottomLeft) v.y = rect.yMin;
        v.x += relativeOffset.x * rect.width;
        v.y += relativeOffset.y * rect.height;

        if (mContainer != null)
        {
            v.z = transform.position.z;
            transform.position = space != null ? space.TransformPoint(v) : v;
        }
        else if (mCamera != null)
        {
            v.z = mCamera.WorldToScreenPoint(transform.position).z;
            transform.position = mCamera.ScreenToWorldPoint(v);
        }
        else transform.localPosition = new Vector3(v.x - Screen.width * 0.5f, v.y - Screen.height * 0.5f, transform.localPosition.z);

        if (runOnlyOnce) enabled = false;
    }

    // Applies the offset at once, whether or not the anchor still runs every frame.
    public void rePosition()
    {
        Update();
    }
}
