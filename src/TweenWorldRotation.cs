using UnityEngine;

/// <summary>
/// Tweens the object's world rotation between two sets of Euler angles.
/// </summary>
public class TweenWorldRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.rotation = Quaternion.Slerp(Quaternion.Euler(from), Quaternion.Euler(to), factor);
	}

	/// <summary>
	/// Starts a tween from the current world rotation to the Euler angles euler.
	/// </summary>
	public static TweenWorldRotation Begin(GameObject go, float duration, Vector3 euler)
	{
		TweenWorldRotation comp = UITweener.Begin<TweenWorldRotation>(go, duration);
		comp.from = go.transform.eulerAngles;
		comp.to = euler;
		return comp;
	}
}
