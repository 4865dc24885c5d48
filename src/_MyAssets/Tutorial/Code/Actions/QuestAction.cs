/*
 * Base for quest actions stored as ScriptableObject assets; each subclass implements Execute for a
 * given quest.
 */
using UnityEngine;

namespace Quests
{
    public abstract class QuestAction : ScriptableObject
    {
        public abstract void Execute(Quest quest);
    }
}
