using UnityEngine;

/// <summary>
/// Settings held on a prefab: the prefab named after T is instantiated once, on first use, and
/// kept across scene loads.
/// </summary>
public class PrefabSingleton<T> : MonoBehaviour where T : Component
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = (GameObject)Object.Instantiate(Resources.Load(typeof(T).Name, typeof(GameObject)));
                go.name = typeof(T).Name;
                DontDestroyOnLoad(go);
                _instance = go.GetComponent<T>();
                if (_instance == null)
                    _instance = go.AddComponent<T>();
            }
            return _instance;
        }
    }
}
