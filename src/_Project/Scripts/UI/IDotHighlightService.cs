/*
 * Tracks notification dot states for shop sections and items. It holds a reactive state per
 * section, a per-item list and a stream of window and state pairs. Its calls mark items seen,
 * style a dot image and set one item's state.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine.UI;

public enum DotHighlightState
{
    Unavailable,
    PurchasedAndSeen,
    SeenNotPurchased,
    NotSeen
}

public interface IDotHighlightService : IService
{
    ReactiveProperty<DotHighlightState> EquipmentSectionState { get; }
    ReactiveProperty<DotHighlightState> FurnitureSectionState { get; }
    ReactiveProperty<DotHighlightState> DecorationSectionState { get; }
    ReactiveProperty<DotHighlightState> ManagerSectionState { get; }
    List<ShopDotHighlightData> ShopDotHighlightData { get; }
    IObservable<Tuple<WindowType, DotHighlightState>> OnWindowTypeStateChange();
    void ShopItemSeen(List<string> seenEntities, ShopWidget.ShopSection shopSection);
    void SetHighlight(Image notificationDot, DotHighlightState state);
    void UpdateShopHighlightStateOfSpecificItem(string itemName, DotHighlightState state);
}
