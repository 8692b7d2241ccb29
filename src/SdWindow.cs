/*
 * A window base class that shows or closes its object and exposes the alpha of the UIPanel it
 * requires.
 */
using UnityEngine;

/**
 * 窗口基类
 * */

[RequireComponent(typeof(UIPanel))]
public class SdWindow : MonoBehaviour
{
    [SerializeField]
    bool showAnimation = false;

    UIPanel panel;

    public float alpha
    {
        get {
            return panel.alpha;
        }

        set
        {
            panel.alpha = value;
        }
    }


	public virtual void Awake () {
        panel = GetComponent<UIPanel>();
	}

    public virtual void Close()
    {
        gameObject.SetActiveRecursively(false);
    }

    public virtual void Show()
    {
        // Showing a window that is already active does nothing, so it keeps its current alpha;
        // otherwise alpha is reset to 1.
        if (gameObject.active) return;

        gameObject.active = true;
        alpha = 1;
        gameObject.SetActiveRecursively(true);
    }

    public bool IsShow()
    {
        return this.gameObject.active;
    }

}
