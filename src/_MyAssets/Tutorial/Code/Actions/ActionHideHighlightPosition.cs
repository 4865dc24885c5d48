/*
 * Hides the current highlight by calling the located highlight service; the asset has no settings
 * of its own.
 */
using System;
using UnityEngine;

namespace Quests
{
    [CreateAssetMenu(menuName = "Quests/Action/HideHighlightPosition")]
    public class ActionHideHighlightPosition : QuestAction
    {
        public override void Execute(Quest quest)
        {
            IHighlightService highlightService = Singleton<ServiceLocator>.Instance
                .GetService<IHighlightService>();

            highlightService.HideHighlight();
        }
    }
}
