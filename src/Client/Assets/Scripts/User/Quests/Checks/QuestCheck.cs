using UnityEngine;

namespace Quests {
    public abstract class QuestCheck : ScriptableObject {
        public abstract UniRx.IObservable<bool> OnCheckChanged(string id);
    }
}
