/*
 * Caches Resources.Load results by name until ClearOnLoad empties the cache.
 */
using System;
using System.Collections.Generic;
using jalriNor.Unity;

public class ResourceHelper : SingletonScript<ResourceHelper>
{
	Dictionary<string, UnityEngine.Object> cache = new Dictionary<string, UnityEngine.Object>();
    public UnityEngine.Object Load(string name)
    {
        UnityEngine.Object obj;
        cache.TryGetValue(name, out obj);
        // A cached null fails this test, so missing resources are retried on each call.
        if (obj != null) return obj;
        obj = UnityEngine.Resources.Load(name);
        cache[name] = obj;
		return obj;
    }
	
    public void ClearOnLoad()
    {
		cache.Clear();
    }
}
