using UnityEngine;

/// <summary>
/// Keeps a button's box collider on its widget when an anchor or a stretch resizes the widget.
/// </summary>
public class UIAnchorButton : MonoBehaviour
{
	private UIWidget widget;
	private int lastWidth;
	private int lastHeight;

	void Start()
	{
		widget = GetComponent<UIWidget>();
	}

	void LateUpdate()
	{
		if (widget == null || (widget.width == lastWidth && widget.height == lastHeight)) return;
		lastWidth = widget.width;
		lastHeight = widget.height;
		widget.ResizeCollider();
	}
}
