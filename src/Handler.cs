using System;
using System.Collections;
using UnityEngine;
using jalriNor.Async;

/// <summary>
/// Hosts coroutines and delayed calls on one long-lived object, so they outlive the screens and
/// scenes that start them.
/// </summary>
public class Handler : jalriNor.Unity.SingletonScript<Handler>
{
    public class Message
    {
    }

    protected override void Awake()
    {
        IsDontDestroy = true;
        base.Awake();
    }

    public CoroutineTask StartCoroutineWrapper(IEnumerator coroutine)
    {
        return new CoroutineTask(coroutine);
    }

    /// <summary>
    /// Calls back after delay seconds of game time (stands still while Time.timeScale is 0).
    /// </summary>
    public void ExecDelay(float delay, Action callback)
    {
        StartCoroutine(ExecDelayC(delay, callback));
    }

    /// <summary>
    /// Calls back after delay seconds of real time, whatever Time.timeScale is.
    /// </summary>
    public void ExecRealTimeDelay(float delay, Action callback)
    {
        StartCoroutine(ExecRealTimeDelayC(delay, callback));
    }

    public void HandleDelay(Action<Message> callback, float delay)
    {
        ExecDelay(delay, () => callback(new Message()));
    }

    private IEnumerator ExecDelayC(float delay, Action callback)
    {
        yield return new WaitForSeconds(delay);
        callback();
    }

    private IEnumerator ExecRealTimeDelayC(float delay, Action callback)
    {
        float end = Time.realtimeSinceStartup + delay;
        while (Time.realtimeSinceStartup < end)
            yield return null;
        callback();
    }
}
