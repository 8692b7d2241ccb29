using UnityEngine;

/// <summary>
/// Base for scripts that run at real speed whatever Time.timeScale is: deltaTime is the real time
/// since the previous frame.
/// </summary>
public class TimeScaleIndependentUpdate : MonoBehaviour
{
	protected float deltaTime;
	private float lastTime = -1f;

	void OnEnable()
	{
		lastTime = -1f;
	}

	protected virtual void Update()
	{
		float now = Time.realtimeSinceStartup;
		deltaTime = lastTime < 0f ? 0f : now - lastTime;
		lastTime = now;
	}
}
