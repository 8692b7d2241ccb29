/*
 * Gives each subclass T one instance, held in a static field per closed generic type: Singleton
 * finds or builds the holder object and its component on first read, and Awake records whichever
 * instance wakes first.
 */
using UnityEngine;

/// <summary>
/// Finds or creates "_" + type name and its component on first use.
/// </summary>
public class TUSingleton<T> : MonoBehaviour where T : TUSingleton<T>
{
    private static T _singleton;

    public static T Singleton
    {
        get
        {
            if (_singleton == null)
            {
                GameObject go = GameObject.Find("_" + typeof(T).Name);
                if (go == null)
                    go = new GameObject("_" + typeof(T).Name);
                _singleton = go.GetComponent<T>();
                if (_singleton == null)
                    _singleton = go.AddComponent<T>();
            }
            return _singleton;
        }
    }

    public virtual void Awake()
    {
        if (_singleton == null)
            _singleton = this as T;
    }
}
