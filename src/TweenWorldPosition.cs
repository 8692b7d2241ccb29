using UnityEngine;

/// <summary>
/// Tweens the object's world position.
/// </summary>
public class TweenWorldPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.position = from * (1f - factor) + to * factor;
	}

	/// <summary>
	/// Starts a tween from the current world position to pos.
	/// </summary>
	public static TweenWorldPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenWorldPosition comp = UITweener.Begin<TweenWorldPosition>(go, duration);
		comp.from = go.transform.position;
		comp.to = pos;
		return comp;
	}
}
