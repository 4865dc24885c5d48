using System;
using EntitySelection;
using RegularCustomerSelectionButton;
using RegularCustomerSelectionWidget;
using RegularShopWidget;
using UnityEngine;
using UnityEngine.UI;
using static SceneBuilder;

public static partial class Scenes
{
    // The gym scene's customers, regulars and the selection panels (issues 10, 11); the staff panel is the staff area's. The walk-in and regular customer
    // prefabs, with their comics bubble and speed-up button over the head, are in Resources/Prefabs/Customers.
    private static void GymCustomers(Transform hud)
    {
        new GameObject("VisitDirector").AddComponent<VisitDirector>();
        RegularsDrawer(hud);
        RegularShop(hud);
        RegularSelection(hud);

        // The panels of a selected machine, furniture or decoration.
        var entities = Child(hud, "EntitySelection", typeof(RectTransform), typeof(EntitySelectionInstaller));
        foreach (Type type in new[] { typeof(EquipmentViewPresenter), typeof(FurnitureViewPresenter), typeof(DecorationViewPresenter) })
        {
            var panel = Child(entities.transform, type.Name.Replace("ViewPresenter", "Panel"), typeof(RectTransform), type).GetComponent(type);
            Set(entities.GetComponent<EntitySelectionInstaller>(), type.Name, panel);
            Set(panel, "Name", UiPart<Text>(panel.transform, "Name"));
            if (panel is DecorationViewPresenter)
            {
                foreach (string field in new[] { "DecorationRadius", "DecorationType", "DecorationBonus" })
                    Set(panel, field, UiPart<Text>(panel.transform, field.Replace("Decoration", "")));
                continue;
            }
            if (panel is FurnitureViewPresenter)
            {
                Set(panel, "FurnitureFlavour", UiPart<Text>(panel.transform, "Flavour"));
                Set(panel, "Retention", UiPart<Text>(panel.transform, "Retention"));
            }
            Set(panel, "TimeUsage", UiPart<Text>(panel.transform, "TimePerUse"));
            Set(panel, "CoinReward", UiPart<Text>(panel.transform, "CoinsPerUse"));
            Set(panel, "StaminaIcon", UiPart<Image>(panel.transform, "StaminaIcon"));
            Set(panel, "StaminaText", UiPart<Text>(panel.transform, "Stamina"));
            Set(panel, "Stat", UiPart<Text>(panel.transform, "Stat"));
            Set(panel, "UpgradeButton", LabelledButton(panel.transform, "Upgrade", "UPGRADE"));
        }
    }

    private static T UiPart<T>(Transform parent, string name) where T : Component
    {
        return Child(parent, name, typeof(RectTransform), typeof(T)).GetComponent<T>();
    }

    private static Button LabelledButton(Transform parent, string name, string label)
    {
        var button = UiPart<Button>(parent, name);
        UiPart<Text>(button.transform, "Text").text = label;
        return button;
    }

    // The HUD button that slides out the drawer of hired regulars (one portrait slot each) and the button to the regular shop.
    private static void RegularsDrawer(Transform hud)
    {
        var go = Child(hud, "Regulars", typeof(RectTransform), typeof(RegularCustomerSelectionButtonViewPresenter), typeof(RegularCustomerSelectionButtonInstaller));
        var view = go.GetComponent<RegularCustomerSelectionButtonViewPresenter>();
        Set(go.GetComponent<RegularCustomerSelectionButtonInstaller>(), "ViewPresenter", view);
        Set(view, "RegularButton", LabelledButton(go.transform, "Open", "REGULARS"));
        var drawer = Child(go.transform, "Drawer", typeof(RectTransform)).transform;
        Set(view, "DrawerTransform", drawer);
        var viewport = Child(drawer, "Viewport", typeof(RectTransform)).transform;
        Set(view, "Viewport", viewport);
        Set(view, "RegularSlotsScrollContent", Child(viewport, "Slots", typeof(RectTransform), typeof(HorizontalLayoutGroup)).transform);
        Set(view, "BuyMoreSlotsButton", LabelledButton(drawer, "Hire", "+"));
        using (Engine.BuildAssets())
        {
            var slot = Child(null, "Slot", typeof(RectTransform), typeof(Button), typeof(RegularSlotViewPresenter)).GetComponent<RegularSlotViewPresenter>();
            Set(slot, "Button", slot.GetComponent<Button>());
            Set(slot, "Portrait", UiPart<Image>(slot.transform, "Portrait"));
            Set(slot, "Name", UiPart<Text>(slot.transform, "Name"));
            var injured = UiPart<Text>(slot.transform, "Injured");
            injured.text = "INJURED";
            Set(slot, "InjuredMarker", injured.gameObject);
            Set(view, "RegularSlotViewPrefab", slot.gameObject);
        }
    }

    // The regular shop window: a card for each hired regular and each candidate (name, stars, VIP, cost, level lock, hire/retire).
    private static void RegularShop(Transform hud)
    {
        var go = Child(hud, "RegularShop", typeof(RectTransform), typeof(RegularShopViewPresenter), typeof(RegularShopInstaller));
        var view = go.GetComponent<RegularShopViewPresenter>();
        Set(go.GetComponent<RegularShopInstaller>(), "RegularShopViewPresenter", view);
        var window = Child(go.transform, "Window", typeof(RectTransform));
        window.SetActive(false);
        Set(view, "Base", window);
        Set(view, "BackgroundCloseButton", UiPart<Button>(window.transform, "Background"));
        Set(view, "CloseButton", LabelledButton(window.transform, "Close", "X"));
        var items = UiPart<ScrollRect>(window.transform, "Items");
        Set(view, "ItemScroller", items);
        Set(view, "ItemContainer", Child(items.transform, "Content", typeof(RectTransform), typeof(HorizontalLayoutGroup)).transform);
        using (Engine.BuildAssets())
        {
            var card = Child(null, "Regular", typeof(RectTransform), typeof(RegularItemViewPresenter)).GetComponent<RegularItemViewPresenter>();
            Set(card, "DisplayName", UiPart<Text>(card.transform, "Name"));
            Set(card, "Icon", UiPart<Image>(card.transform, "Portrait"));
            var stars = Child(card.transform, "Stars", typeof(RectTransform)).transform;
            for (int i = 0; i < 5; i++) UiPart<Image>(stars, "Star");
            Set(card, "StarsPanel", stars);
            var vip = UiPart<Text>(card.transform, "VIP");
            vip.text = "VIP";
            Set(card, "VipBadge", vip.gameObject);
            var cost = Child(card.transform, "Price", typeof(RectTransform));
            Set(card, "CostPanel", cost);
            Set(card, "CostIcon", UiPart<Image>(cost.transform, "Icon"));
            Set(card, "Cost", UiPart<Text>(cost.transform, "Amount"));
            var locked = Child(card.transform, "Lock", typeof(RectTransform));
            Set(card, "LockPanel", locked);
            Set(card, "LockText", UiPart<Text>(locked.transform, "Text"));
            var button = UiPart<Button>(card.transform, "HireRetire");
            Set(card, "AttractRetireButton", button);
            Set(card, "AttractRetireText", UiPart<Text>(button.transform, "Text"));
            Set(view, "ItemPrefab", card.gameObject);
        }
    }

    // The selected regular's panel: portrait and name, stats with XP bars, injury with its countdown and gem speed-up,
    // and the command queue with a cancel button per command.
    private static void RegularSelection(Transform hud)
    {
        Type installerType = typeof(RegularCustomerSelectionWidgetViewPresenter).Assembly.GetType("RegularCustomerSelectionWidget.RegularCustomerSelectionWidgetInstaller");
        var go = Child(hud, "RegularSelection", typeof(RectTransform), typeof(RegularCustomerSelectionWidgetViewPresenter), installerType);
        var installer = go.GetComponent(installerType);
        var view = go.GetComponent<RegularCustomerSelectionWidgetViewPresenter>();
        Set(installer, "RegularCustomerSelectionWidgetViewPresenter", view);
        Set(installer, "XPLevelWidgetInstaller", hud.Find("Level").GetComponent<XPLevelWidget.XPLevelWidgetInstaller>());
        var panel = UiPart<CanvasGroup>(go.transform, "Panel");
        Set(view, "Base", panel);

        var info = UiPart<BaseInfoViewPresenter>(panel.transform, "Info");
        Set(installer, "StatsPanelViewPresenter", info);
        Set(info, "Portrait", UiPart<Image>(info.transform, "Portrait"));
        Set(info, "Name", UiPart<Text>(info.transform, "Name"));
        Set(info, "ViewBioButton", LabelledButton(info.transform, "Bio", "BIO"));
        Set(info, "CloseButton", LabelledButton(info.transform, "Close", "X"));

        var stats = UiPart<InfoPanelViewPresenter>(panel.transform, "Stats");
        Set(installer, "InfoPanelViewPresenter", stats);
        foreach (string stat in new[] { "Strength", "Speed", "Beauty" })
        {
            Set(stats, stat + "Stat", UiPart<Text>(stats.transform, stat));
            Set(stats, stat + "XP", UiPart<Text>(stats.transform, stat + "XP"));
            Set(stats, stat + "Bar", UiPart<Image>(stats.transform, stat + "Bar"));
        }
        var injury = Child(stats.transform, "Injury", typeof(RectTransform));
        injury.SetActive(false);
        Set(stats, "InjuryPanel", injury);
        Set(stats, "InjuryIcon", UiPart<Image>(injury.transform, "Icon"));
        Set(stats, "InjuryLabel", UiPart<Text>(injury.transform, "Label"));
        Set(stats, "InjuryNumber", UiPart<Text>(injury.transform, "Countdown"));
        Set(stats, "SpeedupButton", LabelledButton(injury.transform, "SpeedUp", "HEAL NOW"));

        var queue = UiPart<QueueViewPresenter>(panel.transform, "Queue");
        Set(installer, "QueueViewPresenter", queue);
        var commands = Child(queue.transform, "Commands", typeof(RectTransform)).transform;
        Set(queue, "Panel", commands);
        for (int i = 0; i < 5; i++)
        {
            var command = UiPart<CommandViewPresenter>(commands, "Command" + (i + 1));
            Set(command, "Name", UiPart<Text>(command.transform, "Time"));
            Set(command, "EmptyIcon", UiPart<Image>(command.transform, "Empty"));
            Set(command, "Image", UiPart<Image>(command.transform, "Icon"));
            var cancel = LabelledButton(command.transform, "Cancel", "X");
            cancel.gameObject.SetActive(false);
            Set(command, "CancelCommandButton", cancel);
        }
    }
}
