using UnityEngine;

/// <summary>
/// Tweens the relative size of the UIStretch on the same object.
/// </summary>
public class TweenStretch : UITweener
{
	public Vector2 from;
	public Vector2 to;

	private UIStretch mStretch;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		if (mStretch == null) mStretch = GetComponent<UIStretch>();
		mStretch.relativeSize = from * (1f - factor) + to * factor;
	}
}
