// Stand-in for Unity's UnityEngine.LayerMask: built-in layer names keep their numbers, other names get one on first use.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };
        static readonly Dictionary<string, int> layers = new Dictionary<string, int>();
        static int nextLayer = 8;

        int m_Mask;

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            for (int i = 0; i < names.Length; i++)
                if (names[i] == layerName) return i;
            int layer;
            if (!layers.TryGetValue(layerName, out layer))
            {
                if (nextLayer > 31) return -1;
                layer = nextLayer++;
                layers[layerName] = layer;
            }
            return layer;
        }

        public static string LayerToName(int layer)
        {
            if (layer >= 0 && layer < names.Length && names[layer] != null) return names[layer];
            foreach (KeyValuePair<string, int> p in layers)
                if (p.Value == layer) return p.Key;
            return "";
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int l = NameToLayer(n);
                if (l >= 0) mask |= 1 << l;
            }
            return mask;
        }
    }
}
