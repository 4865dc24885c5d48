using UnityEngine;

namespace Minigames
{
    public class SegmentCollider : MonoBehaviour
    {
        public bool IsLine1;
    }
}
