/*
 * Builds the gym scene's customer side in code: the VisitDirector, the drawer of hired regulars,
 * the regular shop, the selected regular's panel, and the panels for a selected machine, furniture
 * or decoration. Each builder creates named children under the HUD and adds the view presenter and
 * installer components. Set then stores each child in the presenter field it belongs to. The using
 * static import lets Child, Set, Ui, LabelledButton, Uri and Gate be called unqualified. Prefab
 * cards and slots are built inside Engine.BuildAssets with no parent and handed to their presenter
 * as its prefab field.
 */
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
            // The panel's child name comes from the type name: EquipmentViewPresenter becomes
            // EquipmentPanel.
            var panel = Child(entities.transform, type.Name.Replace("ViewPresenter", "Panel"), typeof(RectTransform), type).GetComponent(type);
            Set(entities.GetComponent<EntitySelectionInstaller>(), type.Name, panel);
            Set(panel, "Name", Ui<Text>(panel.transform, "Name"));
            // Decorations get radius, type and bonus texts; continue skips the usage fields and
            // the upgrade button below.
            if (panel is DecorationViewPresenter)
            {
                foreach (string field in new[] { "DecorationRadius", "DecorationType", "DecorationBonus" })
                    Set(panel, field, Ui<Text>(panel.transform, field.Replace("Decoration", "")));
                continue;
            }
            // Furniture adds its flavour and retention texts, then falls through to the fields it
            // shares with equipment.
            if (panel is FurnitureViewPresenter)
            {
                Set(panel, "FurnitureFlavour", Ui<Text>(panel.transform, "Flavour"));
                Set(panel, "Retention", Ui<Text>(panel.transform, "Retention"));
            }
            // From here, field and child names differ: TimeUsage is filled from TimePerUse and
            // CoinReward from CoinsPerUse.
            Set(panel, "TimeUsage", Ui<Text>(panel.transform, "TimePerUse"));
            Set(panel, "CoinReward", Ui<Text>(panel.transform, "CoinsPerUse"));
            Set(panel, "StaminaIcon", Ui<Image>(panel.transform, "StaminaIcon"));
            Set(panel, "StaminaText", Ui<Text>(panel.transform, "Stamina"));
            Set(panel, "Stat", Ui<Text>(panel.transform, "Stat"));
            Set(panel, "UpgradeButton", LabelledButton(panel.transform, "Upgrade", "UPGRADE"));
        }
    }

    // The HUD button that slides out the drawer of hired regulars (one portrait slot each) and the button to the regular shop.
    private static void RegularsDrawer(Transform hud)
    {
        var go = Child(hud, "Regulars", typeof(RectTransform), typeof(RegularCustomerSelectionButtonViewPresenter), typeof(RegularCustomerSelectionButtonInstaller));
        var view = go.GetComponent<RegularCustomerSelectionButtonViewPresenter>();
        Set(go.GetComponent<RegularCustomerSelectionButtonInstaller>(), "ViewPresenter", view);
        var open = LabelledButton(go.transform, "Open", "REGULARS");
        Set(view, "RegularButton", open);
        Uri(open, "regular_select_button");
        Gate(go.transform, open.gameObject, Tutorial.ProgressLevel.Step3); // after its installer, whose controller it updates
        var drawer = Child(go.transform, "Drawer", typeof(RectTransform)).transform;
        Set(view, "DrawerTransform", drawer);
        // The viewport's Slots row lays the regular slots out horizontally.
        var viewport = Child(drawer, "Viewport", typeof(RectTransform)).transform;
        Set(view, "Viewport", viewport);
        Set(view, "RegularSlotsScrollContent", Child(viewport, "Slots", typeof(RectTransform), typeof(HorizontalLayoutGroup)).transform);
        var hire = LabelledButton(drawer, "Hire", "+");
        // The plus button fills BuyMoreSlotsButton and is tagged with the regular_shop Uri.
        Set(view, "BuyMoreSlotsButton", hire);
        Uri(hire, "regular_shop");
        using (Engine.BuildAssets())
        {
            // The slot prefab's root is itself the button, so the presenter's Button field points
            // at the slot's own component.
            var slot = Child(null, "Slot", typeof(RectTransform), typeof(Button), typeof(RegularSlotViewPresenter)).GetComponent<RegularSlotViewPresenter>();
            Set(slot, "Button", slot.GetComponent<Button>());
            Set(slot, "Portrait", Ui<Image>(slot.transform, "Portrait"));
            Set(slot, "Name", Ui<Text>(slot.transform, "Name"));
            var injured = Ui<Text>(slot.transform, "Injured");
            injured.text = "INJURED";
            // The presenter holds the marker's game object, not its Text.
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
        // The window is hidden at build time and stored as the presenter's Base.
        window.SetActive(false);
        Set(view, "Base", window);
        Set(view, "BackgroundCloseButton", Ui<Button>(window.transform, "Background"));
        Set(view, "CloseButton", LabelledButton(window.transform, "Close", "X"));
        var items = Ui<ScrollRect>(window.transform, "Items");
        Set(view, "ItemScroller", items);
        // Cards are laid out in a row inside the scroll view's Content.
        Set(view, "ItemContainer", Child(items.transform, "Content", typeof(RectTransform), typeof(HorizontalLayoutGroup)).transform);
        using (Engine.BuildAssets())
        {
            var card = Child(null, "Regular", typeof(RectTransform), typeof(RegularItemViewPresenter)).GetComponent<RegularItemViewPresenter>();
            Set(card, "DisplayName", Ui<Text>(card.transform, "Name"));
            Set(card, "Icon", Ui<Image>(card.transform, "Portrait"));
            var stars = Child(card.transform, "Stars", typeof(RectTransform)).transform;
            // Five star images, all named Star, go under StarsPanel; the presenter gets only the
            // panel.
            for (int i = 0; i < 5; i++) Ui<Image>(stars, "Star");
            Set(card, "StarsPanel", stars);
            var vip = Ui<Text>(card.transform, "VIP");
            vip.text = "VIP";
            // VipBadge, CostPanel and LockPanel each hold a game object rather than a component.
            Set(card, "VipBadge", vip.gameObject);
            var cost = Child(card.transform, "Price", typeof(RectTransform));
            Set(card, "CostPanel", cost);
            Set(card, "CostIcon", Ui<Image>(cost.transform, "Icon"));
            Set(card, "Cost", Ui<Text>(cost.transform, "Amount"));
            var locked = Child(card.transform, "Lock", typeof(RectTransform));
            Set(card, "LockPanel", locked);
            Set(card, "LockText", Ui<Text>(locked.transform, "Text"));
            var button = Ui<Button>(card.transform, "HireRetire");
            // One button serves both hire and retire; its label text is a separate field.
            Set(card, "AttractRetireButton", button);
            Set(card, "AttractRetireText", Ui<Text>(button.transform, "Text"));
            Set(view, "ItemPrefab", card.gameObject);
        }
    }

    // The selected regular's panel: portrait and name, stats with XP bars, injury with its countdown and gem speed-up,
    // and the command queue with a cancel button per command.
    private static void RegularSelection(Transform hud)
    {
        // The installer type is looked up by name in the presenter's assembly rather than
        // referenced directly.
        Type installerType = typeof(RegularCustomerSelectionWidgetViewPresenter).Assembly.GetType("RegularCustomerSelectionWidget.RegularCustomerSelectionWidgetInstaller");
        var go = Child(hud, "RegularSelection", typeof(RectTransform), typeof(RegularCustomerSelectionWidgetViewPresenter), installerType);
        var installer = go.GetComponent(installerType);
        var view = go.GetComponent<RegularCustomerSelectionWidgetViewPresenter>();
        Set(installer, "RegularCustomerSelectionWidgetViewPresenter", view);
        // This needs a Level child with an XPLevelWidgetInstaller already under the HUD; if Find
        // returns null, the GetComponent call throws.
        Set(installer, "XPLevelWidgetInstaller", hud.Find("Level").GetComponent<XPLevelWidget.XPLevelWidgetInstaller>());
        var panel = Ui<CanvasGroup>(go.transform, "Panel");
        Set(view, "Base", panel);

        var info = Ui<BaseInfoViewPresenter>(panel.transform, "Info");
        Set(installer, "StatsPanelViewPresenter", info);
        Set(info, "Portrait", Ui<Image>(info.transform, "Portrait"));
        Set(info, "Name", Ui<Text>(info.transform, "Name"));
        Set(info, "ViewBioButton", LabelledButton(info.transform, "Bio", "BIO"));
        Set(info, "CloseButton", LabelledButton(info.transform, "Close", "X"));

        var stats = Ui<InfoPanelViewPresenter>(panel.transform, "Stats");
        Set(installer, "InfoPanelViewPresenter", stats);
        // Each stat gets three fields; for Speed these are SpeedStat, SpeedXP and SpeedBar, filled
        // from children named Speed, SpeedXP and SpeedBar.
        foreach (string stat in new[] { "Strength", "Speed", "Beauty" })
        {
            Set(stats, stat + "Stat", Ui<Text>(stats.transform, stat));
            Set(stats, stat + "XP", Ui<Text>(stats.transform, stat + "XP"));
            Set(stats, stat + "Bar", Ui<Image>(stats.transform, stat + "Bar"));
        }
        var injury = Child(stats.transform, "Injury", typeof(RectTransform));
        // The injury panel is hidden at build time, along with its icon, label, countdown and
        // speed-up button.
        injury.SetActive(false);
        Set(stats, "InjuryPanel", injury);
        Set(stats, "InjuryIcon", Ui<Image>(injury.transform, "Icon"));
        Set(stats, "InjuryLabel", Ui<Text>(injury.transform, "Label"));
        Set(stats, "InjuryNumber", Ui<Text>(injury.transform, "Countdown"));
        Set(stats, "SpeedupButton", LabelledButton(injury.transform, "SpeedUp", "HEAL NOW"));

        var queue = Ui<QueueViewPresenter>(panel.transform, "Queue");
        Set(installer, "QueueViewPresenter", queue);
        var commands = Child(queue.transform, "Commands", typeof(RectTransform)).transform;
        Set(queue, "Panel", commands);
        // Five fixed command slots, Command1 to Command5; the queue presenter gets only their
        // Commands parent.
        for (int i = 0; i < 5; i++)
        {
            var command = Ui<CommandViewPresenter>(commands, "Command" + (i + 1));
            // The Name field is filled from a child called Time.
            Set(command, "Name", Ui<Text>(command.transform, "Time"));
            Set(command, "EmptyIcon", Ui<Image>(command.transform, "Empty"));
            Set(command, "Image", Ui<Image>(command.transform, "Icon"));
            var cancel = LabelledButton(command.transform, "Cancel", "X");
            // Each cancel button starts hidden.
            cancel.gameObject.SetActive(false);
            Set(command, "CancelCommandButton", cancel);
        }
    }
}
