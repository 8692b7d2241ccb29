/*
 * Counts elapsed time toward a duration and reports when it is reached, either repeating or
 * deactivating after the first time.
 */
using UnityEngine;

public class TimeAcc
{
	public float duration;

	private float acc;

	private bool oneShot;

	public bool active;

	public TimeAcc(float duration, bool oneShot)
	{
		this.duration = duration;
		this.oneShot = oneShot;
		this.active = true;
		this.acc = 0f;
	}

	public bool Update(float delta)
	{
		if (this.active)
		{
			this.acc += delta;
			if (this.acc >= this.duration)
			{
				// Overshoot is dropped: with duration 1 and deltas of 0.6, it fires at 1.2 and 2.4
				// seconds.
				this.acc = 0f;
				if (this.oneShot)
				{
					this.active = false;
				}
				return true;
			}
		}
		return false;
	}

	public bool Update()
	{
		return this.Update(Time.deltaTime);
	}

	public void Reset()
	{
		this.active = true;
		this.acc = 0f;
	}

	public void Reset(float duration)
	{
		this.duration = duration;
		this.Reset();
	}
}
