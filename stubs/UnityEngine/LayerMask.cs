// Stand-in for Unity's UnityEngine.LayerMask: built-in layer names keep their numbers, other names get one on first use.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unknown names take the next free layer from 8 to 31; Unity answers -1 for any undefined
    /// name.
    /// </summary>
    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };
        static readonly Dictionary<string, int> layers = new Dictionary<string, int>();
        static int nextLayer = 8;

        int m_Mask;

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
    }
}
