/*
 * Builds the gym HUD's economy pieces under the given HUD transform: the coin, crown, XP-level and
 * customer-limit counters, the buttons that open the settings and ascension windows, the time
 * controller panel, the settings, ascension, dialog and confirmation windows, and a VFX service at
 * the scene root. Each piece is a GameObject tree whose children are handed to presenter fields by
 * name through SceneBuilder.Set, so those strings name fields on the receiving component. The coin
 * icon, crown icon and XP bar are kept in locals because the VFX service, built last, takes them
 * as the targets its trails fly to.
 */
using System;
using AscensionWidget;
using CrownsWidget;
using CurrencyWidget;
using DialogBox;
using MaxCustomersWidget;
using SettingsWidget;
using StaminaWidget;
using UnityEngine;
using UnityEngine.UI;
using XPLevelWidget;
using static SceneBuilder;

public static partial class Scenes
{
    // The gym scene's coins, gems, crowns, XP, dialogs, settings window, sound, ascension, time controller, effects (issues 6, 16).
    private static void GymEconomy(Transform hud)
    {
        // A row of stamina pips (one Image each) that the crowns and ascension widgets fill.
        StaminaWidgetInstaller Stamina(Transform parent, string name)
        {
            // The installer and presenter share one GameObject, and the loop adds six Image
            // children named Pip1 to Pip6. Crowns and both ascension rows use this helper, so all
            // three rows have the same six pips.
            var go = SceneBuilder.Child(parent, name, typeof(RectTransform), typeof(StaminaWidgetViewPresenter), typeof(StaminaWidgetInstaller));
            for (int i = 1; i <= 6; i++) Ui<Image>(go.transform, "Pip" + i);
            return go.GetComponent<StaminaWidgetInstaller>();
        }

        // HUD counters.
        var coins = Widget<CurrencyViewPresenter>(hud, "Coins", typeof(CurrencyViewPresenter).Assembly.GetType("CurrencyWidget.CurrencyInstaller"), "ViewPresenter");
        // The icon's RectTransform is kept so the VFX service can use it as CoinTarget at the end.
        RectTransform coinIcon = Ui<Image>(coins.transform, "Icon").rectTransform;
        SceneBuilder.Set(coins, "CurrencyText", Label(coins.transform, "Amount"));

        var crowns = Widget<CrownsWidgetViewPresenter>(hud, "Crowns", typeof(CrownsWidgetInstaller), "ViewPresenter");
        // Kept for the VFX service's CrownTarget, in the same way as the coin icon.
        RectTransform crownIcon = Ui<Image>(crowns.transform, "Icon").rectTransform;
        SceneBuilder.Set(crowns, "Crowns", Label(crowns.transform, "Amount"));
        // The crowns widget has its own stamina row, CustomerStamina. It is separate from the two
        // rows in the ascension window.
        SceneBuilder.Set(crowns, "StaminaWidgetInstaller", Stamina(crowns.transform, "CustomerStamina"));

        var level = Widget<XPLevelWidgetViewPresenter>(hud, "Level", typeof(XPLevelWidgetInstaller), "ViewPresenter");
        SceneBuilder.Set(level, "Portrait", Ui<Image>(level.transform, "Portrait"));
        SceneBuilder.Set(level, "LevelText", Label(level.transform, "Level"));
        // Kept as a local because it does two jobs: it is the ExperienceBar, and its RectTransform
        // later becomes the VFX XpTarget.
        var xpBar = Ui<Image>(level.transform, "XPBar");
        SceneBuilder.Set(level, "ExperienceBar", xpBar);
        SceneBuilder.Set(level, "ExperienceText", Label(level.transform, "XP"));

        var maxCustomers = Widget<MaxCustomersWidgetViewPresenter>(hud, "MaxCustomers", typeof(MaxCustomersWidgetInstaller), "ViewPresenter");
        SceneBuilder.Set(maxCustomers, "MaxCustomersText", Label(maxCustomers.transform, "Amount"));

        // HUD buttons that open their windows.
        foreach (WindowType type in new[] { WindowType.Settings, WindowType.Ascension })
        {
            // Each button object carries both a Button and an OpenWindowButton, and the
            // OpenWindowButton is given that Button and the window type. The object name and the
            // Uri string both come from the enum: WindowType.Settings gives SettingsButton and
            // settings.
            var open = SceneBuilder.Child(hud, type + "Button", typeof(RectTransform), typeof(Button), typeof(OpenWindowButton));
            SceneBuilder.Set(open.GetComponent<OpenWindowButton>(), "Button", open.GetComponent<Button>());
            SceneBuilder.Set(open.GetComponent<OpenWindowButton>(), "windowType", type);
            Uri(open.transform, type.ToString().ToLower());
        }

        // The time controller panel: pause/play and the game speed; the scene binds the buttons to its public methods.
        var time = SceneBuilder.Child(hud, "TimeController", typeof(RectTransform), typeof(TimeController)).GetComponent<TimeController>();
        // Panel becomes the controller's Base, and every button and label below is a child of it.
        var panel = SceneBuilder.Child(time.transform, "Panel", typeof(RectTransform));
        SceneBuilder.Set(time, "Base", panel);
        var play = Ui<Button>(panel.transform, "Play");
        var pause = Ui<Button>(panel.transform, "Pause");
        // Play starts hidden while Pause is shown, so the first control the player sees is the one
        // that pauses.
        play.gameObject.SetActive(false);
        // Both buttons call the same handler, with false from Play and true from Pause. The
        // argument is therefore the pause state being requested.
        play.onClick.AddListener(() => time.OnPauseButtonClicked(false));
        pause.onClick.AddListener(() => time.OnPauseButtonClicked(true));
        // Slower and Faster are bound straight to the controller's method groups. Only the
        // TimeScale and TotalTime labels are handed to the controller as fields.
        Ui<Button>(panel.transform, "Slower").onClick.AddListener(time.DecreaseGameSpeed);
        Ui<Button>(panel.transform, "Faster").onClick.AddListener(time.IncreaseGameSpeed);
        SceneBuilder.Set(time, "PlayButton", play);
        SceneBuilder.Set(time, "PauseButton", pause);
        SceneBuilder.Set(time, "TimeScaleText", Label(panel.transform, "TimeScale"));
        SceneBuilder.Set(time, "TotalTimeText", Label(panel.transform, "TotalTime"));

        // The settings window.
        var settings = Widget<SettingsWidgetViewPresenter>(hud, "Settings", typeof(SettingsWidgetInstaller), "VolumeViewPresenter");
        // The sliders, account button and version labels are children of the transform that Window
        // returns, not of the widget root.
        Transform settingsWindow = Window(settings, false);
        SceneBuilder.Set(settings, "BgmSlider", Ui<Slider>(settingsWindow, "Music"));
        SceneBuilder.Set(settings, "SfxSlider", Ui<Slider>(settingsWindow, "Sound"));
        SceneBuilder.Set(settings, "LoginSettingsButton", Ui<Button>(settingsWindow, "Account"));
        SceneBuilder.Set(settings, "VersionText", Label(settingsWindow, "Version"));
        SceneBuilder.Set(settings, "VersionCodeText", Label(settingsWindow, "VersionCode"));

        // The ascension window.
        var ascension = Widget<AscensionWidgetViewPresenter>(hud, "Ascension", typeof(AscensionWidgetInstaller), "ViewPresenter");
        Transform ascensionWindow = Window(ascension, false);
        var ascend = Ui<Button>(ascensionWindow, "Ascend");
        SceneBuilder.Set(ascension, "AscendButton", ascend);
        // The cost label sits inside the Ascend button, so it moves with the button and is hidden
        // whenever the button is inactive.
        SceneBuilder.Set(ascension, "AscendButtonText", Label(ascend.transform, "Cost"));
        SceneBuilder.Set(ascension, "LevelNowText", Label(ascensionWindow, "LevelNow"));
        SceneBuilder.Set(ascension, "LevelNextText", Label(ascensionWindow, "LevelNext"));
        SceneBuilder.Set(ascension, "Hint", Label(ascensionWindow, "Hint"));
        // Two separate pip rows let the window show the current and the next stamina at the same
        // time.
        SceneBuilder.Set(ascension, "StaminaNowInstaller", Stamina(ascensionWindow, "StaminaNow"));
        SceneBuilder.Set(ascension, "StaminaNextInstaller", Stamina(ascensionWindow, "StaminaNext"));

        // The dialog box, with its content prefabs: a message box and the rewards list.
        var dialog = Widget<DialogBoxViewPresenter>(hud, "DialogBox", typeof(DialogBoxInstaller), "DialogBoxViewPresenter");
        Transform dialogWindow = Window(dialog, true);
        SceneBuilder.Set(dialog, "Title", Label(dialogWindow, "Title"));
        // Content is an empty RectTransform. The two content prefabs below are handed to the
        // dialog separately and are not placed under it.
        SceneBuilder.Set(dialog, "ContentContainer", SceneBuilder.Child(dialogWindow, "Content", typeof(RectTransform)).transform);
        // Objects made with a null parent inside this BuildAssets scope stay out of the HUD
        // hierarchy. They are passed to the dialog as prefab references.
        using (Engine.BuildAssets())
        {
            var message = SceneBuilder.Child(null, "MessageBox", typeof(RectTransform), typeof(MessageBoxViewPresenter)).GetComponent<MessageBoxViewPresenter>();
            SceneBuilder.Set(message, "Description", Label(message.transform, "Description"));
            SceneBuilder.Set(dialog, "MessageBoxPrefab", message.gameObject);

            // The single reward row is built first because the rewards prefab references it as
            // RewardsDisplayView. It is not a child of Rewards.
            var reward = SceneBuilder.Child(null, "Reward", typeof(RectTransform), typeof(RewardDisplayViewPresenter)).GetComponent<RewardDisplayViewPresenter>();
            SceneBuilder.Set(reward, "Icon", Ui<Image>(reward.transform, "Icon"));
            SceneBuilder.Set(reward, "Amount", Label(reward.transform, "Amount"));
            var rewards = SceneBuilder.Child(null, "Rewards", typeof(RectTransform), typeof(RewardsContentViewPresenter)).GetComponent<RewardsContentViewPresenter>();
            SceneBuilder.Set(rewards, "Description", Label(rewards.transform, "Description"));
            SceneBuilder.Set(rewards, "RewardsPanel", SceneBuilder.Child(rewards.transform, "List", typeof(RectTransform)).transform);
            SceneBuilder.Set(rewards, "RewardsDisplayView", reward.gameObject);
            SceneBuilder.Set(dialog, "RewardsContentPrefab", rewards.gameObject);
        }

        // The yes/no confirmation dialog.
        var confirm = Widget<ConfirmationDialogBoxViewPresenter>(hud, "ConfirmationDialog", typeof(ConfirmationDialogBoxInstaller), "ConfirmationDialogBoxViewPresenter");
        // The confirmation dialog builds its Window by hand instead of through Window. The window
        // is created inactive and set as Base, and its Title, Content, Yes and No children all sit
        // under it.
        GameObject confirmWindow = SceneBuilder.Child(confirm.transform, "Window", typeof(RectTransform));
        confirmWindow.SetActive(false);
        SceneBuilder.Set(confirm, "Base", confirmWindow);
        SceneBuilder.Set(confirm, "Title", Label(confirmWindow.transform, "Title"));
        SceneBuilder.Set(confirm, "Content", Label(confirmWindow.transform, "Content"));
        SceneBuilder.Set(confirm, "AcceptButton", Ui<Button>(confirmWindow.transform, "Yes"));
        SceneBuilder.Set(confirm, "DeclineButton", Ui<Button>(confirmWindow.transform, "No"));

        // Effects: the VFX camera, confetti and placement dust, the collect trails flying to the HUD counters.
        var vfx = new GameObject("VFX").AddComponent<VFXService>();
        SceneBuilder.Set(vfx, "VfxCamera", SceneBuilder.Add<Camera>(vfx.transform, "VFXCamera"));
        SceneBuilder.Set(vfx, "CoinTarget", coinIcon);
        SceneBuilder.Set(vfx, "CrownTarget", crownIcon);
        SceneBuilder.Set(vfx, "XpTarget", xpBar.rectTransform);
        // Each kind builds one container and one trail prefab, and the field names are composed
        // from the kind: Coin sets CoinTrailsContainer and CoinTrailPrefab. The three strings
        // therefore have to line up with the service's fields.
        foreach (string kind in new[] { "Coin", "Xp", "Crown" })
        {
            SceneBuilder.Set(vfx, kind + "TrailsContainer", SceneBuilder.Child(vfx.transform, kind + "Trails").transform);
            using (Engine.BuildAssets())
            {
                var trail = SceneBuilder.Child(null, kind + "Trail", typeof(ParticleSystem));
                // Each trail prefab gets a Head child that starts inactive.
                SceneBuilder.Child(trail.transform, "Head").SetActive(false);
                SceneBuilder.Set(vfx, kind + "TrailPrefab", trail);
            }
        }
        // Runs after every explicit Set on the service.
        SceneBuilder.FillBlanks(vfx);
    }
}
