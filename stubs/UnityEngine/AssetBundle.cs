// Stand-in for Unity's UnityEngine.AssetBundle: a bundle file on disk (e.g. one the update downloaded).
// Its assets are not unpacked: a TextAsset is the file's bytes, any other asset a blank placeholder
// of the requested type named after the asset, as Resources gives for a path with no file.
using System;
using System.IO;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        byte[] m_Bytes;

        public static AssetBundle CreateFromFile(string path)
        {
            if (!File.Exists(path)) return null;
            AssetBundle bundle = new AssetBundle();
            bundle.name = Path.GetFileNameWithoutExtension(path);
            bundle.m_Bytes = File.ReadAllBytes(path);
            return bundle;
        }

        public Object Load(string name, Type type)
        {
            if (m_Bytes == null) return null;
            if (type == typeof(TextAsset)) return new TextAsset(name, m_Bytes);
            return Resources.Placeholder(name, type);
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            m_Bytes = null;
        }
    }
}
