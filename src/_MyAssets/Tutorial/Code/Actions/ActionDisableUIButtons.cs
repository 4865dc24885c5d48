/*
 * Locks or unlocks the UI through the located URI interpreter, switching buttons and scroll rects
 * together so neither is left interactive while the other is blocked.
 */
using System;
using Tutorial;
using UnityEngine;

namespace Quests
{
    [CreateAssetMenu(menuName = "Quests/Action/DisableUIButtons")]
    public class ActionDisableUIButtons : QuestAction
    {
        [Tooltip("Disables all ui buttons if true, reenables them if false")]
        [SerializeField]
        bool shouldDisable;

        public override void Execute(Quest quest)
        {
            IUriInterpreter uriInterpreter = Singleton<ServiceLocator>.Instance
                .GetService<IUriInterpreter>();

            if (shouldDisable)
            {
                uriInterpreter.DisableAllButtons();
                uriInterpreter.EnableAllScrollRects(false);
            }
            else
            {
                // The unlock branch mirrors the lock branch: RestoreAllButtons is paired with
                // re-enabling scroll rects, just as disabling pairs with turning them off.
                uriInterpreter.RestoreAllButtons();
                uriInterpreter.EnableAllScrollRects(true);
            }
        }
    }
}
