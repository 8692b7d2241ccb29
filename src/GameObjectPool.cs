/*
 * Scene-wide lookup cache for GameObjects by name. Instance finds or creates an object named
 * _GameObjectPool and its component on first use. Lookups scan the gameObjects list and fall back
 * to a scene-wide search whose result is appended to that list, so later lookups for the same name
 * hit the list.
 */
using System.Collections.Generic;
using jalriNor.Devs;
using jalriNor.Unity.GameObjects;
using UnityEngine;
using Logger = jalriNor.Devs.Logger;

public class GameObjectPool : MonoBehaviour
{
    private static GameObjectPool sGameObjectPool;
    public static GameObjectPool Instance
    {
        get
        {
            if (sGameObjectPool == null)
            {
                var gameObject = GameObjectExtensions.FindOrNew("_GameObjectPool");
                sGameObjectPool = gameObject.GetComponentOrNew<GameObjectPool>();
            }
            return sGameObjectPool;        
        }
    }

    public List<GameObject> gameObjects;

    void Awake()
    {
        // The newest awakened pool replaces any earlier static reference, and OnDestroy clears it
        // only if it still points here.
        sGameObjectPool = this;
        if (gameObjects == null)
            gameObjects = new List<GameObject>();
    }
    
    void OnDestroy()
    {
        if (sGameObjectPool == this)
            sGameObjectPool = null;
    }

    public T FindComponent<T>(string name) where T : Component
    {
        var gameObject = GameObjectExtensions.GetGameObject(name, gameObjects);
        // Returns the component already on the named object, or adds one.
        return gameObject.GetComponentOrNew<T>();
    }
    
    public Component FindComponent(string name, System.Type type)
    {
        var gameObject = GameObjectExtensions.GetGameObject(name, gameObjects);
        return gameObject.GetComponentOrNew(type);
    }

    public GameObject Find(string name)
    {
        return GameObjectExtensions.GetGameObject(name, gameObjects);
    }

    public void Add(GameObject go)
    {
        gameObjects.Add(go);
    }

    public void Remove(GameObject go)
    {
        gameObjects.Remove(go);
    }
}
