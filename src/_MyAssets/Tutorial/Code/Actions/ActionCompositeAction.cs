/*
 * Bundles several quest actions into one asset and runs them in array order, each against the same
 * quest.
 */
using System;
using UnityEngine;

namespace Quests {
    [CreateAssetMenu(menuName = "Quests/Action/CompositeAction")]
    public class ActionCompositeAction : QuestAction
    {
        [SerializeField]
        private QuestAction[] QuestActions;

        public override void Execute(Quest quest)
        {
            for (int i = 0, len = QuestActions.Length; i < len; i++)
            {
                QuestActions[i].Execute(quest);
            }
        }
    }
}
