using UnityEngine;

/// <summary>
/// Hands NGUI's click on this object to its listeners.
/// </summary>
public class NGUIClick : MonoBehaviour {

    public delegate void OnClickHandler(GameObject go, object obj);

    public OnClickHandler onClick;

    public void ClearListener() {
        onClick = null;
    }

    void OnClick() {
        if (onClick != null) {
            onClick(gameObject, null);
        }
    }
}
