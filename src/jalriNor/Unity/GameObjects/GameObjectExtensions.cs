/*
 * Helpers for finding, creating and destroying GameObjects and components. Most follow a
 * find-or-create pattern: look something up, and add or create it only when the lookup gives null.
 * Lookups use either Unity's scene-wide GameObject.Find or Transform.Find relative to a parent,
 * and FindByPath combines both to resolve the slash-separated paths GetFullPath produces.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using jalriNor.Devs;
using Logger = jalriNor.Devs.Logger;

namespace jalriNor.Unity.GameObjects
{
    public static class GameObjectExtensions
    {
        public static Component GetComponentOrNew(this GameObject gameObject, string typeName)
        {
            var component = gameObject.GetComponent(typeName);
            if (component == null)
                component = gameObject.AddComponent(typeName);
            return component;
        }
        
        public static Component GetComponentOrNew(this GameObject gameObject, Type type)
        {
            var component = gameObject.GetComponent(type);
            if (component == null)
                component = gameObject.AddComponent(type);
            return component;
        }
        
        /// <summary>
        /// The path is relative to transform; a missing child is logged and gives null, while a
        /// found child lacking T gives null without a log.
        /// </summary>
        public static T FindComponent<T>(this Transform transform, string path) where T : Component
        {
            var childTrans = transform.Find(path);
            if (childTrans == null)
            {
                Logger.D("nullllllllllll!!!!!");
                return null;
            }

            return childTrans.GetComponent<T>();
        }

        /// <summary>
        /// NGUITools.AddMissingComponent returns the child's existing T or adds one.
        /// </summary>
        public static T AddComponentInChild<T>(this Transform transform, string path) where T : Component
        {
            var childTrans = transform.Find(path);
            if (childTrans != null)
            {
                return NGUITools.AddMissingComponent<T>(childTrans.gameObject);
            }
            Logger.D("AddComponentInChild null!!!");
            return null;
        }
        
        public static void RemoveComponent<T>(this GameObject gameObject) where T : Component
        {
            var component = gameObject.GetComponent<T>();
            // Unity's Destroy takes effect at the end of the frame, so GetComponent<T> can still
            // return the component until then.
            if (component != null)
                GameObject.Destroy(component);
        }

        public static T GetComponentOrNew<T>(this GameObject gameObject) where T : Component
        {
            var value = gameObject.GetComponent<T>();
            if (value == null)
                value = gameObject.AddComponent<T>();
            return value;
        }

        /// <summary>
        /// A non-null gameObject is returned as is; otherwise GameObject.Find, which sees only
        /// active objects, is tried before a new root object is created.
        /// </summary>
        public static GameObject FindOrNew(string name, GameObject gameObject)
        {
            if (gameObject == null)
                gameObject = GameObject.Find(name);

            if (gameObject == null)
                gameObject = new GameObject(name);

            return gameObject;
        }

        public static GameObject FindOrNew(string name, string path, GameObject parent)
        {
            GameObject gameObject = null;
            // The search uses path but a new child is named name, so a later call finds it again
            // only when path resolves to that name.
            if (parent.transform.Find(path) == null)
            {
                gameObject = new GameObject(name);
                gameObject.transform.parent = parent.transform;
            }
            else
            {
                gameObject = parent.transform.Find(path).gameObject;
            }

            return gameObject;
        }

        public static GameObject FindOrNew(string name)
        {
            return FindOrNew(name, null);
        }

        public static GameObject GetGameObject(string name, List<GameObject> list)
        {
            GameObject go = null;

            // Linear scan by exact name; destroyed or null entries compare equal to null and are
            // skipped, and an exception from one entry is logged without stopping the scan.
            foreach (var _go in list)
            {
                try
                {
                    if (_go == null || string.IsNullOrEmpty(_go.name))
                        continue;

                    if (_go.name.Equals(name))
                    {
                        go = _go;
                        return go;
                    }
                }
                catch (Exception e)
                {
                    Logger.E(e);
                }
            }

            // On a miss the scene search result is appended even when null. Example: list [A, B]
            // and name C absent from the scene give null and leave [A, B, null].
            if (go == null)
            {
                go = GameObject.Find(name);
                list.Add(go);
            }

            return go;
        }

        /// <summary>
        /// Walks up to the root, prefixing each parent name; a Button under Panel under UIRoot
        /// gives UIRoot/Panel/Button.
        /// </summary>
        public static string GetFullPath(this GameObject go)
        {
            var path = go.name;
            while (go.transform.parent != null)
            {
                go = go.transform.parent.gameObject;
                path = go.name + "/" + path;
            }
            return path;
        }

        public static GameObject FindByPath(string path)
        {
            var hierarchyNames = path.Split('/');
            var go = GameObject.Find(hierarchyNames[0]);
            if (go != null && hierarchyNames.Length > 1)
            {
                // Strips the first segment and its slash. Example: UIRoot/Panel/Button looks up
                // UIRoot by name, then Panel/Button under it; a missing child gives null.
                var childPath = path.Substring(hierarchyNames[0].Length + 1);
                var child = go.transform.Find(childPath);
                go = child != null ? child.gameObject : null;
            }
            return go;
        }

        public static void DestroyDelay(this GameObject go, float delay)
        {
            // The null check covers an object destroyed elsewhere before the delay ends.
            SingletonScript<Handler>.Instance.HandleDelay((Handler.Message message)=>
            {
                if (go != null)
                    GameObject.Destroy(go);
            }, delay);
        }
    }
}
