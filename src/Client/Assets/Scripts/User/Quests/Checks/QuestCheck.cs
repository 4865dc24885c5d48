/*
 * Base for quest conditions: each yields a boolean stream for a quest id.
 */
using System;
using UnityEngine;

namespace Quests {
    public abstract class QuestCheck : ScriptableObject {
        public abstract IObservable<bool> OnCheckChanged(string id);
    }
}
