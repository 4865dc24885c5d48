// Stand-in for UnityEngine.RectTransform (Unity is not available here): anchors, pivot and size as state; rect from sizeDelta.
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        /// <summary>
        /// rect comes from pivot and sizeDelta alone in this stub, unlike Unity, where the size
        /// also depends on the anchors and the parent's rect.
        /// </summary>
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);

        internal void CopyRect(RectTransform from)
        {
            anchorMin = from.anchorMin;
            anchorMax = from.anchorMax;
            pivot = from.pivot;
            sizeDelta = from.sizeDelta;
        }
    }
}
