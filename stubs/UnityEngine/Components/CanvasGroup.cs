// Stand-in for UnityEngine's CanvasGroup (Unity is not available here): alpha and raycast/interaction flags for a UI subtree.
namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        [SerializeField] private float m_Alpha = 1f;
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private bool m_BlocksRaycasts = true;
        [SerializeField] private bool m_IgnoreParentGroups;

        public float alpha { get => m_Alpha; set => m_Alpha = Mathf.Clamp01(value); }
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public bool blocksRaycasts { get => m_BlocksRaycasts; set => m_BlocksRaycasts = value; }
        public bool ignoreParentGroups { get => m_IgnoreParentGroups; set => m_IgnoreParentGroups = value; }

        // Whether every enabled group on the object and its parents (up to one that ignores its parents) lets rays hit it.
        internal static bool BlocksRaycasts(GameObject go) => AllGroups(go, g => g.blocksRaycasts);

        // Whether every enabled group on the object and its parents (up to one that ignores its parents) allows interaction.
        internal static bool Interactable(GameObject go) => AllGroups(go, g => g.interactable);

        private static bool AllGroups(GameObject go, System.Func<CanvasGroup, bool> test)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                bool stop = false;
                foreach (CanvasGroup g in t.gameObject.GetComponents<CanvasGroup>())
                {
                    if (!g.enabled) continue;
                    if (!test(g)) return false;
                    stop |= g.ignoreParentGroups;
                }
                if (stop) break;
            }
            return true;
        }
    }
}
