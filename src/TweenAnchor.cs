using UnityEngine;

/// <summary>
/// Tweens the relative offset of the UIAnchor on the same object.
/// </summary>
public class TweenAnchor : UITweener
{
	public Vector2 from;
	public Vector2 to;

	private UIAnchor mAnchor;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		if (mAnchor == null) mAnchor = GetComponent<UIAnchor>();
		mAnchor.relativeOffset = from * (1f - factor) + to * factor;
	}
}
