/*
 * An editor-made asset that holds a quest's name and GUID, its start and complete checks, and the
 * actions for each, plus an empty marker attribute.
 */
using UnityEngine;

namespace Quests {
    [CreateAssetMenu(menuName = "Quests/Quest")]
    public class Quest : ScriptableObject {
        public string Name;
        public string GUID;
        [Tooltip("The quest starts once this holds, right away if empty")]
        public QuestCheck StartCheck;
        public QuestCheck CompleteCheck;
        public QuestAction[] StartActions;
        public QuestAction[] CompleteActions;
    }

    public class QuestGUIDAttribute : PropertyAttribute {
    }
}
