// Stand-in for UnityEngine's Bounds (Unity is not available here).
using System;
using Newtonsoft.Json;

namespace UnityEngine
{
    // Axis-aligned box. Serialized as {"center":..,"size":..}.
    [Serializable]
    public struct Bounds
    {
        public Vector3 center;
        public Vector3 size;

        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }

        [JsonIgnore] public Vector3 extents { get => size * 0.5f; set => size = value * 2f; }
        [JsonIgnore] public Vector3 min => center - extents;
        [JsonIgnore] public Vector3 max => center + extents;

        public override string ToString() => "Center: " + center + ", Extents: " + extents;
    }
}
