/*
 * Recycles prefab instances per resource path. SdGameObjectPool creates one SdPool per path the
 * first time it is asked for. Each SdPool hands out a queued free instance or instantiates a new
 * one through PrefabManager. Every handed-out object gets an SdPoolSupport component stamped with
 * its path and lifetime, and that component later calls Free to return it. Freed objects stay
 * active but are moved to y = -1000 and get their scale restored before being queued for reuse.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using jalriNor.Unity;
using jalriNor.Unity.GameObjects;

public class SdGameObjectPool : SingletonScript<SdGameObjectPool>
{
    /// <summary>
    /// The path is both the key here and the value stored on each object's SdPoolSupport, which it
    /// uses to find this pool again.
    /// </summary>
    private Dictionary<string, SdPool> pools = new Dictionary<string, SdPool>();

    public GameObject Obtain(string prefabPath, float duration)
    {
        SdPool pool = GetPool(prefabPath);
        return pool.Obtain(duration);
    }

    public GameObject Obtain(string prefabPath, Vector3 position, Quaternion rotation, float duration)
    {
        SdPool pool = GetPool(prefabPath);
        return pool.Obtain(position, rotation, duration);
    }

    private SdPool GetPool(string prefabPath)
    {
        SdPool pool;
        pools.TryGetValue(prefabPath, out pool);

        if (pool == null)
        {
            pool = new SdPool(prefabPath, PrefabManager.Instance);
            pools.Add(prefabPath, pool);
        }
        return pool;
    }

    public void Free(string prefabPath, GameObject obj)
    {
        SdPool pool;
        pools.TryGetValue(prefabPath, out pool);
        if (pool == null)
        {
            // An object whose path has no pool, for example after Clear, is left where it is and
            // is not queued.
            return;
        }
        pool.Free(obj);
    }

    public void Clear()
    {
        pools.Clear();
    }
}


public class SdPool
{
    private Queue<GameObject> freeObjects = new Queue<GameObject>();
    private string prefabPath;
    private PrefabManager prefabManager;
    /// <summary>
    /// Scale of the most recently instantiated object, reapplied on Free to undo scale changes made
    /// while the object was in use.
    /// </summary>
    private Vector3 originScale;

    public SdPool(string prefabPath, PrefabManager prefabManager)
    {
        this.prefabPath = prefabPath;
        this.prefabManager = prefabManager;
    }

    private GameObject NewObject(float duration)
    {
        var prefab = prefabManager.Get(prefabPath);
        GameObject o = Object.Instantiate(prefab) as GameObject;
        originScale = o.transform.localScale;

        return SupportPool(o, duration);
    }

    private GameObject NewObject(Vector3 position, Quaternion rotation, float duration)
    {
        var prefab = prefabManager.Get(prefabPath);
        GameObject o = Object.Instantiate(prefab, position, rotation) as GameObject;
        originScale = o.transform.localScale;

        return SupportPool(o, duration);
    }

    private GameObject SupportPool(GameObject o, float duration)
    {
        var poolSupport = o.GetComponentOrNew<SdPoolSupport>();
        poolSupport.prefabPath = prefabPath;
        poolSupport.duration = duration;
        // Reset clears the elapsed time and the freed flag, so a reused object starts a fresh
        // lifetime.
        poolSupport.Reset();

        return o;
    }

    public GameObject Obtain(float duration)
    {
        return freeObjects.Count == 0 ? NewObject(duration) : SupportPool(freeObjects.Dequeue(), duration);
    }

    public GameObject Obtain(Vector3 position, Quaternion rotation, float duration)
    {
        if (freeObjects.Count == 0)
        {
            return NewObject(position, rotation, duration);
        }

        var o = freeObjects.Dequeue();
        // Reused objects must be placed again here, because Free left them at y = -1000.
        o.transform.position = position;
        o.transform.rotation = rotation;
        return SupportPool(o, duration);
    }

    public void Free(GameObject obj)
    {
        var pos = obj.transform.position;
        pos.y = -1000;
        obj.transform.position = pos;

        obj.transform.localScale = originScale;

        var uiAnchor = obj.GetComponent<UIAnchor>();
        if (uiAnchor != null)
        {
            uiAnchor.relativeOffset.x = -20;
        }

        freeObjects.Enqueue(obj);
    }

    public int FreeSize()
    {
        return freeObjects.Count;
    }
}
