// Stand-in for Unity's UnityEngine.Resources: files under EngineLoop.ResourcesRoot become TextAssets, a .prefab file (scene list format) a prefab; a path with no file gives a blank placeholder asset of the requested type.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly List<ResourceRequest> requests = new List<ResourceRequest>();

        internal static void Reset()
        {
            cache.Clear();
            requests.Clear();
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string file = FindFile(path);
            if (file != null && file.EndsWith(".prefab")) return LoadPrefab(path, file, systemTypeInstance);
            bool text = file != null && systemTypeInstance.IsAssignableFrom(typeof(TextAsset));
            string key = path + "|" + (text ? "text" : systemTypeInstance == typeof(Object) ? typeof(GameObject).FullName : systemTypeInstance.FullName);
            Object asset;
            if (cache.TryGetValue(key, out asset) && !Object.IsNull(asset)) return asset;
            asset = text ? new TextAsset(Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file)) : Placeholder(path, systemTypeInstance);
            if (asset != null) cache[key] = asset;
            return asset;
        }

        // A .prefab file gives a prefab built from its script list (SceneLoader.BuildPrefab), a placeholder like the blank ones.
        static Object LoadPrefab(string path, string file, Type type)
        {
            Object asset;
            if (!cache.TryGetValue(path + "|prefab", out asset) || Object.IsNull(asset))
            {
                asset = SceneLoader.BuildPrefab(file);
                cache[path + "|prefab"] = asset;
            }
            GameObject prefab = (GameObject)asset;
            if (type == typeof(Object) || type == typeof(GameObject)) return prefab;
            return typeof(Component).IsAssignableFrom(type) ? prefab.GetComponent(type) : null;
        }

        // Unity's resource paths ignore case: each part is matched exactly first, then ignoring case.
        static string FindFile(string path)
        {
            string dir = EngineLoop.ResourcesRoot;
            string[] parts = path.Replace('\\', '/').Split('/');
            for (int i = 0; i < parts.Length; i++)
            {
                if (!Directory.Exists(dir) || parts[i].Length == 0) return null;
                string[] entries = i < parts.Length - 1 ? Directory.GetDirectories(dir) : Directory.GetFiles(dir);
                Array.Sort(entries, StringComparer.Ordinal);
                string match = null;
                foreach (string e in entries)
                {
                    string name = i < parts.Length - 1 ? Path.GetFileName(e) : Path.GetFileNameWithoutExtension(e);
                    if (e.EndsWith(".meta")) continue;
                    if (name == parts[i]) { match = e; break; }
                    if (match == null && string.Equals(name, parts[i], StringComparison.OrdinalIgnoreCase)) match = e;
                }
                if (match == null) return null;
                dir = match;
            }
            return dir;
        }

        internal static Object Placeholder(string path, Type type)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(TextAsset) || type.IsAbstract) return null;
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject prefab = new GameObject(name, false);
                prefab.placeholder = true;
                return type == typeof(Object) || type == typeof(GameObject) ? (Object)prefab : prefab.GetComponent(type);
            }
            if (!typeof(Object).IsAssignableFrom(type)) return null;
            Object asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }

        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            ResourceRequest request = new ResourceRequest();
            // Loads at once; Unity may finish on a later frame, but here only AdvanceRequests
            // marks it done.
            request.m_Asset = Load(path, type);
            requests.Add(request);
            return request;
        }

        internal static void AdvanceRequests()
        {
            foreach (ResourceRequest r in requests)
            {
                r.m_Progress = 1f;
                r.m_IsDone = true;
            }
            requests.Clear();
        }

        /// <summary>
        /// Frees nothing and is done at once, unlike Unity.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation op = new AsyncOperation();
            op.m_Progress = 1f;
            op.m_IsDone = true;
            return op;
        }
    }
}
