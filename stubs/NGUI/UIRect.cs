// Stand-in for NGUI's UIRect: the common base of widgets and panels.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public abstract float alpha { get; set; }

    // The nearest rectangle above this one: on a placeholder the parent is taken to be a widget.
    public UIRect parent
    {
        get
        {
            Transform p = transform.parent;
            if (p == null)
                return null;
            UIRect rect = NGUITools.Existing<UIRect>(p.gameObject);
            if (rect == null)
                rect = p.GetComponent<UIWidget>();
            return rect != null ? rect : NGUITools.FindInParents<UIRect>(p.gameObject);
        }
    }
}
