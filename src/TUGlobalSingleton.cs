using UnityEngine;

/// <summary>
/// A TUSingleton that survives scene loads.
/// </summary>
public class TUGlobalSingleton<T> : TUSingleton<T> where T : TUGlobalSingleton<T>
{
    public override void Awake()
    {
        base.Awake();
        DontDestroyOnLoad(gameObject);
    }
}
