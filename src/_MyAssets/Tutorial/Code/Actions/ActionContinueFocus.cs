/*
 * Resumes the tutorial focus with the configured text through the located focus service,
 * optionally enabling the targeted UI button if one exists.
 */
using System;
using UnityEngine;
using Tutorial;

namespace Quests
{
    [CreateAssetMenu(menuName = "Quests/Action/ContinueFocus")]
    public class ActionContinueFocus : QuestAction
    {
        [Multiline(2)]
        [SerializeField]
        string Text;

        [SerializeField]
        bool EnableTargetUiButtonIfItExists;

        public override void Execute(Quest quest)
        {
            Singleton<ServiceLocator>.Instance
                .GetService<IFocusService>()
                .ContinueFocus(Text, true, EnableTargetUiButtonIfItExists);
        }
    }
}
