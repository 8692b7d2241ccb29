using UnityEngine;
using jalriNor;

public class FpsMonitor : MonoBehaviour
{
	private UILabel label;
	// It calculates frames/second over each updateInterval,
	// so the display does not keep changing wildly.
	//
	// It is also fairly accurate at very low FPS counts (<10).
	// We do this not by simply counting frames per interval, but
	// by accumulating FPS for each frame. This way we end up with
	// correct overall FPS even if the interval renders something like
	// 5.5 frames.

	float _accum; // FPS accumulated over the interval
	int _frames; // Frames drawn over the interval
	float _timeLeft; // Left time for current interval
	float _updateInterval = 1f;
	
	void Start()
	{
		label = base.GetComponent<UILabel>();
		_timeLeft = _updateInterval;
	}
	
	void Update()
	{
		_timeLeft -= Time.deltaTime;
		// Adds this frame's instantaneous rate. For example, deltaTime 0.02 at timeScale 1 adds
		// 50. With timeScale 0, the readout drops to 0.
		_accum += Time.timeScale/Time.deltaTime;
		++_frames;
		
		// Interval ended - update GUI text and start new interval
		if (_timeLeft <= 0.0)
		{
			float fps = _accum/_frames;
			label.text = string.Format("{0:F1}", fps);

			// Any overshoot past the interval is discarded, not carried into the next one.
			_timeLeft = _updateInterval;
			_accum = 0.0f;
			_frames = 0;
		}
	}
}
