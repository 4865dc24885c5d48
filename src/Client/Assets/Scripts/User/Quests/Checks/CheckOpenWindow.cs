/*
 * Reports whether a window is open, or, when a shop section is configured, whether the shop window
 * is open with that section active; both services are looked up when the observable is built.
 */
using System;
using UniRx;
using UnityEngine;

namespace Quests {
    [CreateAssetMenu(menuName = "Quests/Check/OpenWindow")]
    class CheckOpenWindow : QuestCheck {
        [SerializeField] WindowType Type;
        [SerializeField] ShopWidget.ShopSection ShopSectionType;

        public override IObservable<bool> OnCheckChanged(string id) {
            var windowService = ServiceLocator.Instance.GetService<IWindowService>();
            // just window status if not shop
            if(ShopSectionType == ShopWidget.ShopSection.None)
                return windowService.GetWindowStatus(Type);
            
            // shop is open and the specified shop section is active
            var shopController = ServiceLocator.Instance.GetService<ShopWidget.IShopController>();
            // Emits only after both sources have produced a value, then again on each change of
            // either; Type plays no part here, only the shop window status is read.
            return Observable
            .CombineLatest(
                windowService.GetWindowStatus(WindowType.Shop),
                shopController.CurrentShopSection,
                (isShopOpen, section) => {
                    bool isSectionOpen = section == ShopSectionType;
                    return isShopOpen && isSectionOpen;
                }
            );
        }
    }
}
