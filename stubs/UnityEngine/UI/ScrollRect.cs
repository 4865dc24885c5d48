// Stand-in for UnityEngine.UI's ScrollRect (Unity is not available here): its scroll velocity as state; nothing moves.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        public Vector2 velocity { get; set; }

        public void StopMovement() => velocity = Vector2.zero;
    }
}
