// Stand-in for NGUI's NGUITools: the helpers the game calls.
using UnityEngine;

/// <summary>
/// Helpers the game calls; unlike NGUI, which places the collider by the widget's pivot,
/// UpdateWidgetCollider here centres the box at zero.
/// </summary>
public static class NGUITools
{
    public static T AddMissingComponent<T>(this GameObject go) where T : Component
    {
        T comp = go.GetComponent<T>();
        if (comp == null)
            comp = go.AddComponent<T>();
        return comp;
    }

    public static void UpdateWidgetCollider(GameObject go)
    {
        if (go == null)
            return;
        BoxCollider box = go.GetComponent<BoxCollider>();
        UIWidget w = Existing<UIWidget>(go);
        if (box == null || w == null)
            return;
        box.center = Vector3.zero;
        box.size = new Vector3(w.width, w.height, 0f);
    }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
        {
            T comp = Existing<T>(t.gameObject);
            if (comp != null)
                return comp;
        }
        return null;
    }

    // The component go already has: unlike GetComponent, this never adds one to a placeholder.
    internal static T Existing<T>(GameObject go) where T : Component
    {
        T[] all = go.GetComponents<T>();
        return all.Length > 0 ? all[0] : null;
    }
}
