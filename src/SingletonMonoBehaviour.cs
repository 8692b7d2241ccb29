using UnityEngine;

/// <summary>
/// A scene object that registers itself as the one instance in Awake. Instance is null until an
/// instance has woken, and again once that instance is destroyed; it never creates one.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : class
{
    protected static T _instance;

    public static T Instance
    {
        get
        {
            if ((_instance as Object) == null)
                return null;
            return _instance;
        }
    }

    protected virtual void Awake()
    {
        _instance = this as T;
    }
}
