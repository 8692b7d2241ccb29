/*
 * Extension methods that restart a looping NGUI ping-pong tween on a GameObject, pulsing either
 * its UIStretch relative size or its local scale.
 */
using UnityEngine;

public static class TweenHelper
{
	public static void AddStretchScaleTween(this GameObject obj, float from = 1f, float to = 1.1f, float duration = 0.8f)
	{
		TweenStretch tweenStretch = NGUITools.AddMissingComponent<TweenStretch>(obj);
		UIStretch component = obj.GetComponent<UIStretch>();
		// Clearing runOnlyOnce keeps UIStretch reapplying the tweened size after its first update.
		component.runOnlyOnce = false;
		component.enabled = true;
		tweenStretch.duration = duration;
		tweenStretch.style = UITweener.Style.PingPong;
		tweenStretch.from = component.relativeSize * from;
		tweenStretch.to = component.relativeSize * to;
		tweenStretch.tweenFactor = 0f;
		tweenStretch.ResetToBeginning();
		tweenStretch.Play();
	}

	public static void AddScaleTween(this GameObject obj, float scaleFrom = 1f, float scaleTo = 1.05f, float duration = 1f)
	{
		UIStretch component = obj.GetComponent<UIStretch>();
		if (component != null)
		{
			// Stretching is limited to one run here, so that it can't keep resetting the scale
			// being tweened.
			component.runOnlyOnce = true;
		}
		TweenScale tweenScale = NGUITools.AddMissingComponent<TweenScale>(obj);
		tweenScale.style = UITweener.Style.PingPong;
		tweenScale.from = Vector3.one * scaleFrom;
		// The target is relative to the start: scaleFrom 2 with scaleTo 1.05 tweens between 2 and
		// 2.1.
		tweenScale.to = tweenScale.from * scaleTo;
		tweenScale.tweenFactor = 0f;
		tweenScale.enabled = true;
		tweenScale.duration = duration;
		tweenScale.ResetToBeginning();
		tweenScale.Play();
	}
}
