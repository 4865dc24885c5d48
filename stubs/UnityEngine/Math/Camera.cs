// Stand-in for UnityEngine's Camera (Unity is not available here): projection math against its Transform and the Screen.
using System;

namespace UnityEngine
{
    // Looks along its Transform's forward (+z); the transform's scale is ignored, as Unity does for views.
    public class Camera : Behaviour
    {
        [SerializeField] private bool m_Orthographic;
        [SerializeField] private float m_OrthographicSize = 5f;
        [SerializeField] private float m_FieldOfView = 60f;
        [SerializeField] private float m_NearClipPlane = 0.3f;
        [SerializeField] private float m_FarClipPlane = 1000f;
        [SerializeField] private Rect m_NormalizedViewPortRect = new Rect(0f, 0f, 1f, 1f);
        private float? _aspect;

        // The first enabled camera tagged "MainCamera" among the active objects.
        public static Camera main
        {
            get
            {
                foreach (Camera cam in FindObjectsOfType<Camera>())
                    if (cam.enabled && cam.CompareTag("MainCamera")) return cam;
                return null;
            }
        }

        public bool orthographic { get => m_Orthographic; set => m_Orthographic = value; }
        public float orthographicSize { get => m_OrthographicSize; set => m_OrthographicSize = value; }
        // Vertical field of view in degrees.
        public float fieldOfView { get => m_FieldOfView; set => m_FieldOfView = value; }
        public float nearClipPlane { get => m_NearClipPlane; set => m_NearClipPlane = value; }
        public float farClipPlane { get => m_FarClipPlane; set => m_FarClipPlane = value; }
        // Viewport on the screen in normalized coordinates.
        public Rect rect { get => m_NormalizedViewPortRect; set => m_NormalizedViewPortRect = value; }
        // Width / height of the viewport in pixels unless set explicitly.
        public float aspect { get => _aspect ?? PixelWidth / PixelHeight; set => _aspect = value; }
        public RenderTexture targetTexture { get; set; }

        private float PixelWidth => Math.Max(1f, rect.width * Screen.width);
        private float PixelHeight => Math.Max(1f, rect.height * Screen.height);

        // Half the view's height and width at distance 1 (perspective) or at any distance (orthographic).
        private float HalfHeight(float depth) =>
            orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * 0.5 * Math.PI / 180.0) * depth;

        // Screen pixels (x, y) and z = depth in front of the camera in world units.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
            float halfH = HalfHeight(local.z);
            float halfW = halfH * aspect;
            float ndcX = halfW == 0f ? 0f : local.x / halfW;
            float ndcY = halfH == 0f ? 0f : local.y / halfH;
            return new Vector3(
                rect.x * Screen.width + (ndcX + 1f) * 0.5f * PixelWidth,
                rect.y * Screen.height + (ndcY + 1f) * 0.5f * PixelHeight,
                local.z);
        }

        // position.z is the depth in front of the camera in world units.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float ndcX = (position.x - rect.x * Screen.width) / PixelWidth * 2f - 1f;
            float ndcY = (position.y - rect.y * Screen.height) / PixelHeight * 2f - 1f;
            float halfH = HalfHeight(position.z);
            var local = new Vector3(ndcX * halfH * aspect, ndcY * halfH, position.z);
            Transform t = transform;
            return t.position + t.rotation * local;
        }

        // From the near plane through the screen point (along forward when orthographic).
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 direction = orthographic ? transform.forward : origin - transform.position;
            return new Ray(origin, direction);
        }
    }
}
