// Stand-in for UnityEngine's Gizmos (Unity is not available here): editor drawing, which does nothing here.
namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawWireCube(Vector3 center, Vector3 size) { }

        public static void DrawSphere(Vector3 center, float radius) { }

        public static void DrawRay(Ray r) { }
    }
}
