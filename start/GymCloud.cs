/*
 * Builds the gym scene's cloud-related HUD objects in code: a save object with its back-button
 * prompt, the gem counter with its shop button, the account window, and the gem shop with a card
 * prefab. Each part is a named child of the HUD. Its view presenter and installer fields are
 * filled through SceneBuilder.Set, mostly by the local Field helper.
 */
using System;
using AccountLoginWidget;
using CurrencyWidget;
using HardCurrencyShop;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // The gym scene's saves, the account window and the gem shop.
    private static void GymCloud(Transform hud)
    {
        // The save object also carries SaveOnFocusLost and ResetOnDisconnect; only the
        // SaveDialogOnBackButton is kept for wiring.
        var saves = new GameObject("Saves", typeof(SaveOnFocusLost), typeof(ResetOnDisconnect)).AddComponent<SaveDialogOnBackButton>();
        GameObject prompt = SceneBuilder.Child(hud, "SavePrompt");
        SceneBuilder.Add<Text>(prompt.transform, "Message").text = "Saving... Press back again to quit";
        // The prompt starts hidden; the save component gets it through its SavePrompt field.
        prompt.SetActive(false);
        SceneBuilder.Set(saves, "SavePrompt", prompt);

        // The gem counter; its button opens the gem shop.
        GameObject gems = SceneBuilder.Child(hud, "Gems");
        var counter = gems.AddComponent<HardCurrencyViewPresenter>();
        // The field is ToggleButton, but the child is named GemShopButton.
        var shopButton = Field<Button>(counter, gems.transform, "ToggleButton", "GemShopButton");
        Field<Text>(counter, gems.transform, "CurrencyText");
        // The installer is found by its assembly-qualified name in the Game assembly instead of by
        // a compile-time type.
        SceneBuilder.Set(gems.AddComponent(Type.GetType("CurrencyWidget.HardCurrencyInstaller, Game")), "ViewPresenter", counter);
        SceneBuilder.OpenButton(shopButton, WindowType.GemShop);
        SceneBuilder.Uri(shopButton, "gem_shop");

        // The account window (opened from the settings window).
        GameObject account = SceneBuilder.Child(hud, "AccountWindow");
        var accountView = account.AddComponent<AccountLoginWidgetViewPresenter>();
        SceneBuilder.Set(account.AddComponent<AccountLoginWidgetInstaller>(), "ViewPresenter", accountView);
        Transform accountBase = Window(accountView, account.transform);
        Transform info = Field<GameObject>(accountView, accountBase, "InfoPanel").transform;
        Field<Text>(accountView, info, "DisplayNameText");
        Field<GameObject>(accountView, info, "LoggedWithFacebookIcon");
        // The Warning field is a GameObject, so its Text is added separately.
        Field<GameObject>(accountView, info, "Warning").AddComponent<Text>().text = "Playing as a guest: register to keep your progress";
        Field<Button>(accountView, info, "LoginOptionsButton");
        Transform login = Field<GameObject>(accountView, accountBase, "LoginPanel").transform;
        // Names ending in Button become Buttons and the rest InputFields: RegisterButton gets a
        // Button, PasswordLogin an InputField.
        foreach (string field in new[] { "DisplayNameLogin", "UserNameRegister", "PasswordRegister", "RegisterButton", "UserNameLogin", "PasswordLogin", "LoginButton", "FacebookLoginButton" })
        {
            if (field.EndsWith("Button")) Field<Button>(accountView, login, field);
            else Field<InputField>(accountView, login, field);
        }

        // The gem shop window with its gem chest card.
        GameObject shop = SceneBuilder.Child(hud, "GemShop");
        var shopView = shop.AddComponent<HardCurrencyShopViewPresenter>();
        SceneBuilder.Set(shop.AddComponent<HardCurrencyShopInstaller>(), "HardCurrencyShopViewPresenter", shopView);
        Field<RectTransform>(shopView, Window(shopView, shop.transform), "ItemContainer", "Items");
        using (Engine.BuildAssets())
        {
            // Built with no parent inside the BuildAssets scope, then stored as the shop's
            // ItemPrefab rather than placed under the HUD.
            var card = new GameObject("GemChestCard").AddComponent<HardCurrencyItemViewPresenter>();
            SceneBuilder.Set(card, "BasePanel", card.gameObject);
            Field<Image>(card, card.transform, "ItemIcon");
            Field<Text>(card, card.transform, "ItemDisplayName");
            Field<Text>(card, card.transform, "ItemDescription");
            Field<Text>(card, card.transform, "CurrencyGainedText");
            // The bonus text sits inside the BonusCurrencyContainer; on the next line, the price
            // text sits inside the purchase button.
            Field<Text>(card, Field<GameObject>(card, card.transform, "BonusCurrencyContainer").transform, "BonusCurrencyText");
            Field<Text>(card, Field<Button>(card, card.transform, "ItemPurchaseButton").transform, "ItemPriceText");
            SceneBuilder.Set(shopView, "ItemPrefab", card.gameObject);
        }

        // A window's Base (shown and hidden by its view presenter) holding its close buttons.
        static Transform Window(Component view, Transform window)
        {
            // Both close buttons go inside Base, so they are hidden with it; callers add their
            // content to the returned Base.
            Transform windowBase = Field<GameObject>(view, window, "Base").transform;
            Field<Button>(view, windowBase, "BackgroundCloseButton");
            Field<Button>(view, windowBase, "CloseButton");
            return windowBase;
        }

        // A child named after the serialized field (or given name) that the field references.
        static T Field<T>(Component target, Transform parent, string field, string name = null) where T : class
        {
            // A GameObject field takes the child itself; any other type takes the component of
            // that type created on the child. The child's name falls back to the field name.
            object value = typeof(T) == typeof(GameObject)
                ? SceneBuilder.Child(parent, name ?? field)
                : (object)SceneBuilder.Child(parent, name ?? field, typeof(T)).GetComponent(typeof(T));
            SceneBuilder.Set(target, field, value);
            return (T)value;
        }
    }
}
