/*
 * Copies the serialized flag onto the located entity placer service, so cancelling a purchased
 * object is turned off when true and allowed again when false.
 */
using System;
using UnityEngine;

namespace Quests
{
    [CreateAssetMenu(menuName = "Quests/Action/DisableEntityPlacerDeleteButton")]
    public class ActionDisableEntityPlacerDeleteButton : QuestAction
    {
        [Tooltip("Disables the delete button of entity placer for bought items, reenables it if false")]
        [SerializeField]
        bool ShouldDisable;

        public override void Execute(Quest quest)
        {
            Singleton<ServiceLocator>.Instance
                .GetService<IEntityPlacerService>()
                .DisableCancelOnPurchasedObject = ShouldDisable;
        }
    }
}
