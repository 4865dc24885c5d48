/*
 * Builds the shop. First comes a HUD button that opens the Shop window and carries a notification
 * dot. Then comes the shop object, whose installer and presenter share one GameObject. The window
 * starts inactive and holds a title, the unlock text, two close buttons, five section tabs and a
 * horizontal item row inside a ScrollRect. Dot builds the exclamation-marked Image used on the
 * button, on four of the tabs and on each item card. ShopItemPrefab builds the card that the
 * presenter receives as ItemPrefab.
 */
using ShopWidget;
using UnityEngine;
using UnityEngine.UI;
using static SceneBuilder;

public static partial class Scenes
{
    // The gym scene's input and the shop (issues 8, 9): the HUD's shop button with its dot, and the shop window with its
    // five tabs (the manager office is the Manager tab) over a row of item cards. The camera input is the Main Camera's.
    private static void GymInputAndShop(Transform hud)
    {
        // OpenButton opens the shop window, and the drawer is given the same WindowType.Shop
        // together with its own dot.
        var shopButton = Add<Button>(hud, "ShopButton");
        OpenButton(shopButton, WindowType.Shop);
        Uri(shopButton, "shop");
        var drawer = shopButton.gameObject.AddComponent<DotNotificationDrawer>();
        Set(drawer, "NotificationDot", Dot(shopButton.transform));
        Set(drawer, "WindowsType", WindowType.Shop);

        var shop = Child(hud, "Shop", typeof(RectTransform), typeof(ShopInstaller), typeof(ShopViewPresenter));
        var view = shop.GetComponent<ShopViewPresenter>();
        var window = Child(shop.transform, "Window", typeof(RectTransform));
        window.SetActive(false);
        Set(view, "Base", window);
        Set(view, "SectionTitle", Add<Text>(window.transform, "Title"));
        Set(view, "UnlocksText", Add<Text>(window.transform, "Unlocked"));
        Set(view, "BackgroundCloseButton", Add<Button>(window.transform, "Background"));
        Set(view, "CloseButton", Add<Button>(window.transform, "Close"));

        var tabs = Child(window.transform, "Tabs", typeof(RectTransform)).transform;
        // There are five buttons but only four dots: the i < 4 check leaves Rooms, the last tab,
        // without a dot. As a result dots[i] lines up with the first four tabs only.
        var buttons = new Button[5];
        var dots = new Image[4];
        string[] names = { "Equipment", "Furniture", "Decoration", "Manager", "Rooms" };
        for (int i = 0; i < 5; i++)
        {
            var tab = Child(tabs, names[i], typeof(RectTransform), typeof(Image), typeof(Button), typeof(ShopSectionViewPresenter)).GetComponent<ShopSectionViewPresenter>();
            // The displayed title is upper-cased, for example EQUIPMENT. Uri gets the lower-cased
            // name, and the installer field is Section plus the name as written, for example
            // SectionEquipment.
            Add<Text>(tab.transform, "Title").text = names[i].ToUpper();
            // Find returns the Title text added on the line above.
            Set(tab, "SectionTitle", tab.transform.Find("Title").GetComponent<Text>());
            Set(tab, "SectionBackground", tab.GetComponent<Image>());
            Set(tab, "SectionButton", buttons[i] = tab.GetComponent<Button>());
            Uri(tab, names[i].ToLower());
            FillBlanks(tab);
            if (i < 4) dots[i] = Dot(tab.transform);
            Set(shop.GetComponent<ShopInstaller>(), "Section" + names[i], tab);
        }
        Set(view, "SectionButtons", buttons);
        Set(view, "SectionHighlightDots", dots);
        Set(shop.GetComponent<ShopInstaller>(), "ShopViewPresenter", view);

        var items = Child(window.transform, "Items", typeof(RectTransform), typeof(ScrollRect));
        ((RectTransform)items.transform).sizeDelta = new Vector2(1280f, 300f);
        var content = Child(items.transform, "Content", typeof(RectTransform), typeof(HorizontalLayoutGroup));
        content.GetComponent<HorizontalLayoutGroup>().spacing = 20f;
        Set(view, "ItemScroller", items.GetComponent<ScrollRect>());
        // The ScrollRect's own transform serves as ViewPort, and the same content transform is
        // given as both ItemContainer and Content.
        Set(view, "ViewPort", items.transform);
        Set(view, "ItemContainer", content.transform);
        Set(view, "Content", content.transform);
        Set(view, "ContentLayoutGroup", content.GetComponent<HorizontalLayoutGroup>());
        Set(view, "ItemPrefab", ShopItemPrefab());
        FillBlanks(view);
    }

    // A dot on a button or card: the game shows or hides it (a red or grey dot); the mark makes it readable on `show`.
    private static Image Dot(Transform parent)
    {
        var dot = Add<Image>(parent, "Dot");
        // The mark is a Text child of the dot, so hiding the dot hides the mark too.
        Add<Text>(dot.transform, "Mark").text = "!";
        return dot;
    }

    // The card of one item: its name, icon, price, properties, buy button, lock and dot.
    private static GameObject ShopItemPrefab()
    {
        using (Engine.BuildAssets())
        {
            // The card is built with no parent inside BuildAssets. It is returned from within the
            // scope, so the scope closes only after the whole card, including its property prefab,
            // is built.
            var card = Child(null, "ShopItem", typeof(RectTransform), typeof(ShopItemViewPresenter));
            ((RectTransform)card.transform).sizeDelta = new Vector2(140f, 300f);
            var presenter = card.GetComponent<ShopItemViewPresenter>();
            var content = Child(card.transform, "Content", typeof(RectTransform)).transform;
            Set(presenter, "Content", content.gameObject);
            // ItemDisplayName is assigned directly, unlike the fields set through Set.
            presenter.ItemDisplayName = Add<Text>(content, "Name");
            Set(presenter, "ItemPriceText", Add<Text>(content, "Price"));
            Set(presenter, "PurchaseButton", Add<Button>(content, "Buy"));
            var lockPanel = Child(content, "Lock", typeof(RectTransform));
            Set(presenter, "LockPanel", lockPanel);
            Set(presenter, "LockText", Add<Text>(lockPanel.transform, "Text"));
            Set(presenter, "PropertiesContainer", Child(content, "Properties", typeof(RectTransform)).transform);
            Set(presenter, "HighlightDot", Dot(content));
            // The property row is its own parentless object, not a child of the card or of
            // Properties. The presenter receives it as PropertyPrefab.
            var property = Child(null, "Property", typeof(RectTransform), typeof(ShopPropertyViewPresenter));
            Set(property.GetComponent<ShopPropertyViewPresenter>(), "PropertyText", Add<Text>(property.transform, "Text"));
            FillBlanks(property.GetComponent<ShopPropertyViewPresenter>());
            Set(presenter, "PropertyPrefab", property);
            FillBlanks(presenter);
            return card;
        }
    }
}
