// Stand-in for Unity's UnityEngine.Resources: files under EngineLoop.ResourcesRoot become TextAssets; a path with no file gives a blank placeholder asset of the requested type.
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
            bool text = file != null && systemTypeInstance.IsAssignableFrom(typeof(TextAsset));
            string key = path + "|" + (text ? "text" : systemTypeInstance == typeof(Object) ? typeof(GameObject).FullName : systemTypeInstance.FullName);
            Object asset;
            if (cache.TryGetValue(key, out asset) && !Object.IsNull(asset)) return asset;
            asset = text ? new TextAsset(Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file)) : Placeholder(path, systemTypeInstance);
            if (asset != null) cache[key] = asset;
            return asset;
        }

        static string FindFile(string path)
        {
            string full = Path.Combine(EngineLoop.ResourcesRoot, path.Replace('\\', '/'));
            string dir = Path.GetDirectoryName(full), name = Path.GetFileName(full);
            if (!Directory.Exists(dir) || name.Length == 0) return null;
            string[] files = Directory.GetFiles(dir, name + ".*");
            Array.Sort(files, StringComparer.Ordinal);
            foreach (string f in files)
                if (Path.GetFileNameWithoutExtension(f) == name && !f.EndsWith(".meta")) return f;
            return null;
        }

        static Object Placeholder(string path, Type type)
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

        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            ResourceRequest request = new ResourceRequest();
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

        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation op = new AsyncOperation();
            op.m_Progress = 1f;
            op.m_IsDone = true;
            return op;
        }

        public static void UnloadAsset(Object assetToUnload) { }
    }
}
