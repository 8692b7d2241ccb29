/*
 * Recycles enemy GameObjects. Free queues an object and moves it far out on the x axis instead of
 * deactivating it. Obtain reuses the oldest queued object at the requested pose, and it
 * instantiates one of the enemy prefabs only when the queue is empty.
 */
using System.Collections.Generic;
using UnityEngine;
using jalriNor.Unity;

public class EnemyPool : SingletonMonoBehaviour<EnemyPool>
{
    private Queue<GameObject> freeList = new Queue<GameObject>();

    protected override void Awake()
    {
        base.Awake();
        _instance = this;
    }

    public GameObject Obtain(Vector3 position, Quaternion rotation)
    {
        if (freeList.Count > 0)
        {
            var go = freeList.Dequeue();
            go.transform.position = position;
            go.transform.rotation = rotation;
            return go;
        }

        // The integer Random.Range excludes its maximum, so the index is 0 to 3, picking Enemy0
        // through Enemy3.
        var randomIndex = Random.Range(0, 4);
        var resource = SingletonScript<PrefabManager>.Instance.Get("Prefabs/Character/Enemy" + randomIndex);
        return Instantiate(resource, position, rotation) as GameObject;
    }

    public void Free(GameObject obj)
    {
        freeList.Enqueue(obj);
        var temp = obj.transform.position;
        temp.x = -10000;
        obj.transform.position = temp;
    }
}
