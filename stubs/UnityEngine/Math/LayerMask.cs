// Stand-in for UnityEngine's LayerMask (Unity is not available here).
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        // Unity's built-in layers; any other name gets the next free user layer (8..31) on first use.
        private static readonly Dictionary<string, int> Layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
        };

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            if (Layers.TryGetValue(layerName, out int layer)) return layer;
            int next = 8;
            foreach (int l in Layers.Values)
                if (l >= next) next = l + 1;
            if (next > 31) return -1;
            Layers[layerName] = next;
            return next;
        }
    }
}
