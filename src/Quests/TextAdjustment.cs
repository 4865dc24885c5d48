using UnityEngine;

namespace Quests {
    // rewrites a focus text or uri at run time
    public abstract class TextAdjustment : ScriptableObject {
        public abstract string AdjustText(string text);
    }
}
