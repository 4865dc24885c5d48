// Stand-in for UnityEngine.AI's NavMesh building types (Unity is not available here): agents walk straight lines,
// so building a nav mesh does nothing; the types only hold what they are given.
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public class NavMeshObstacle : Behaviour
    {
        [SerializeField] private Vector3 m_Center;
        [SerializeField] private Vector3 m_Size = Vector3.one;
        [SerializeField] private bool m_Carve;

        public Vector3 center { get => m_Center; set => m_Center = value; }
        public Vector3 size { get => m_Size; set => m_Size = value; }
        public bool carving { get => m_Carve; set => m_Carve = value; }
    }

    public sealed class NavMeshData : Object { }

    public struct NavMeshBuildSettings { }

    public struct NavMeshBuildSource
    {
        public Object sourceObject { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public struct NavMeshDataInstance
    {
        internal NavMeshData data;

        public void Remove() => data = null;
    }

    public static class NavMesh
    {
        public static NavMeshBuildSettings GetSettingsByID(int agentTypeID) => new NavMeshBuildSettings();

        public static NavMeshDataInstance AddNavMeshData(NavMeshData data) => new NavMeshDataInstance { data = data };
    }

    public static class NavMeshBuilder
    {
        /// <summary>
        /// The arguments are ignored and success is always reported, where Unity bakes the sources
        /// into the data; the async form below is therefore already done when it is returned.
        /// </summary>
        public static bool UpdateNavMeshData(NavMeshData data, NavMeshBuildSettings buildSettings, List<NavMeshBuildSource> sources, Bounds localBounds) => true;

        public static AsyncOperation UpdateNavMeshDataAsync(NavMeshData data, NavMeshBuildSettings buildSettings, List<NavMeshBuildSource> sources, Bounds localBounds)
        {
            UpdateNavMeshData(data, buildSettings, sources, localBounds);
            return new AsyncOperation { isDone = true };
        }
    }
}
