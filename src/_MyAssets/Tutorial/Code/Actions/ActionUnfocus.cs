/*
 * Ends the tutorial focus by calling Unfocus on the located focus service.
 */
using System;
using Tutorial;

namespace Quests
{
    [UnityEngine.CreateAssetMenu(menuName = "Quests/Action/Unfocus")]
    public class ActionUnfocus : QuestAction
    {
        public override void Execute(Quest quest)
        {
            Singleton<ServiceLocator>.Instance.GetService<IFocusService>().Unfocus();
        }
    }
}
