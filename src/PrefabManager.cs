/*
 * Caches prefabs loaded from Resources by name, so repeated lookups for the same name skip the
 * load; Clear empties the cache.
 */
using System.Collections.Generic;
using UnityEngine;
using jalriNor.Devs;
using jalriNor.Unity;

public class PrefabManager : SingletonScript<PrefabManager>
{
    Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

    public GameObject Get(string name)
    {
        // An empty name is only logged, and the lookup still runs.
        if (name == null || name.Length == 0)
        {
            jalriNor.Devs.Logger.D("PrefabManager name is empty");
        }

        GameObject prefab;
        prefabs.TryGetValue(name, out prefab);
        // A name whose cached value is null is loaded again on each call; the ContainsKey check
        // keeps Add from throwing for a key already present.
        if (prefab == null)
        {
            prefab = Resources.Load(name) as GameObject;
            if (!prefabs.ContainsKey(name))
            {
                prefabs.Add(name, prefab);
            }
        }
        return prefab;
    }

    public void Clear()
    {
        prefabs.Clear();
    }
}
