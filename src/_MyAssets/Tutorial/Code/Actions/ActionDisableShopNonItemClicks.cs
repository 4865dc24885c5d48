/*
 * Copies the serialized flag onto the located shop controller, blocking shop clicks that are not
 * on items when true and lifting the block when false.
 */
using System;
using ShopWidget;
using UnityEngine;

namespace Quests
{
    [CreateAssetMenu(menuName = "Quests/Action/DisableShopNonItemClicks")]
    public class ActionDisableShopNonItemClicks : QuestAction
    {
        [Tooltip("Disables non-item clicks in the shop if true, reenables them if false")]
        [SerializeField]
        bool ShouldDisable;

        public override void Execute(Quest quest)
        {
            Singleton<ServiceLocator>.Instance
                .GetService<IShopController>()
                .BlockNonItemClicks = ShouldDisable;
        }
    }
}
