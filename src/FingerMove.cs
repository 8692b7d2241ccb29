using UnityEngine;

/// <summary>
/// The tutorial's pointing finger: it slides again and again from where a hint puts it, in real
/// time, so a paused game still shows it.
/// </summary>
public class FingerMove : MonoBehaviour
{
	public float duration = 1f;
	public float distance = 200f;

	private Vector3 origin;
	private Vector3 start;
	private Vector3 move;
	private float elapsed;

	void Awake()
	{
		origin = transform.localPosition;
	}

	/// <summary>
	/// A swipe to the right, as when turning the view.
	/// </summary>
	public void SetRotate()
	{
		Play(origin, Vector3.right * distance);
	}

	public void SetLeftRotate()
	{
		Play(origin, Vector3.left * distance);
	}

	/// <summary>
	/// A push up from the joystick's place.
	/// </summary>
	public void SetMove()
	{
		Play(origin, Vector3.up * distance);
	}

	/// <summary>
	/// Taps on the target: the finger sits on it and bobs a little.
	/// </summary>
	public void SetClick(Transform target)
	{
		transform.position = target.position;
		Play(transform.localPosition, Vector3.down * distance * 0.1f);
	}

	public void Hide()
	{
		gameObject.SetActiveRecursively(false);
	}

	private void Play(Vector3 from, Vector3 offset)
	{
		start = from;
		move = offset;
		elapsed = 0f;
		transform.localPosition = start;
		gameObject.SetActiveRecursively(true);
	}

	void Update()
	{
		elapsed = (elapsed + RealTime.deltaTime) % duration;
		transform.localPosition = start + move * (elapsed / duration);
	}
}
