// Stand-ins for UnityEngine's Renderer family (Unity is not available here): MeshRenderer, SkinnedMeshRenderer,
// SpriteRenderer and LineRenderer keep their materials, color and points, MeshFilter its mesh; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] private Material m_Material;
        private bool _ownsMaterial;

        public Material sharedMaterial
        {
            get => m_Material;
            set
            {
                m_Material = value;
                _ownsMaterial = false;
            }
        }

        // As in Unity: the first read gives this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (!_ownsMaterial)
                {
                    m_Material = m_Material != null ? new Material(m_Material) : new Material((Shader)null) { name = "Default-Material" };
                    m_Material.name += " (Instance)";
                    _ownsMaterial = true;
                }
                return m_Material;
            }
            set => sharedMaterial = value;
        }
    }

    public class MeshRenderer : Renderer { }

    public class MeshFilter : Component
    {
        [SerializeField] private Mesh m_Mesh;

        public Mesh sharedMesh { get => m_Mesh; set => m_Mesh = value; }
    }

    public class SkinnedMeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] private Color m_Color = Color.white;

        public Color color { get => m_Color; set => m_Color = value; }
    }

    public class LineRenderer : Renderer
    {
        [SerializeField] private List<Vector3> m_Positions = new List<Vector3>();
        [SerializeField] private float m_StartWidth = 1f;

        public float startWidth { get => m_StartWidth; set => m_StartWidth = value; }

        // Growing the count adds points at the origin; shrinking drops the last ones.
        public int positionCount
        {
            get => m_Positions.Count;
            set
            {
                while (m_Positions.Count < value) m_Positions.Add(Vector3.zero);
                if (m_Positions.Count > value) m_Positions.RemoveRange(value, m_Positions.Count - value);
            }
        }

        public void SetPosition(int index, Vector3 position) => m_Positions[index] = position;
    }
}
