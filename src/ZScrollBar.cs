using UnityEngine;

/// <summary>
/// Vertical zoom bar: a drag moves the value (0 at the bottom, 1 at the top) and the thumb with
/// it. customValue may correct each dragged value before it is kept.
/// </summary>
public class ZScrollBar : MonoBehaviour
{
	public delegate float CustomValue(float value, float lastValue);

	public CustomValue customValue;

	public Transform thumb;

	/// <summary>
	/// Drag distance, in pixels, from 0 to 1; also the thumb's run.
	/// </summary>
	public float length = 300f;

	private float mValue;

	public float value
	{
		get { return mValue; }
		set
		{
			mValue = Mathf.Clamp01(value);
			if (thumb != null)
			{
				Vector3 pos = thumb.localPosition;
				pos.y = (mValue - 0.5f) * length;
				thumb.localPosition = pos;
			}
		}
	}

	void OnDrag(Vector2 delta)
	{
		float last = mValue;
		float v = Mathf.Clamp01(mValue + delta.y / length);
		if (customValue != null)
		{
			v = customValue(v, last);
		}
		value = v;
	}
}
