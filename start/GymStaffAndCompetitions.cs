/*
 * Builds four groups. The first is the headhunter button, fee dialog and candidate window, with
 * its staff card prefab. The second is the panel for a selected staff member, with contract
 * extension, training style and regular assignment sections. The third is the tournament and
 * results windows with their card prefabs. The fourth is three minigame roots placed away from the
 * origin. Local helpers keep repeated shapes in one place: Box makes a bare RectTransform child,
 * Stars a row of five star labels, RegularCard a regular's card, and Minigame<T> a root with an
 * orthographic camera and hint and points labels.
 */
using System;
using System.Collections.Generic;
using CompetitionResultsWindow;
using EntitySelection;
using HeadhunterWidget;
using Minigames;
using TournamentWindow;
using UnityEngine;
using UnityEngine.UI;
using static SceneBuilder;

public static partial class Scenes
{
    // The gym scene's staff, headhunter, competitions and minigames (issues 12, 13).
    private static void GymStaffAndCompetitions(Transform hud)
    {
        // The cast to RectTransform holds because the child is created with a RectTransform
        // component.
        RectTransform Box(Transform parent, string name) => (RectTransform)SceneBuilder.Child(parent, name, typeof(RectTransform)).transform;
        // Makes five labels, Star1 to Star5, each showing an asterisk under one Stars box. Both
        // the staff card and the selection totem use it.
        Transform Stars(Transform parent) { var p = Box(parent, "Stars"); for (int i = 1; i <= 5; i++) Label(p, "Star" + i, "*"); return p; }
        // The index here is the slot index in every three-element contract array below. For
        // example, index 1 is Week for the headhunter buttons, costs and badges and for the
        // extension prices and buttons.
        string[] lengths = { "Day", "Week", "Month" };
        // Mid grey, handed to the regular cards, the competition view and the placement view.
        var gray = new Color(0.5f, 0.5f, 0.5f);

        // The headhunter: the HUD button opens the fee dialog; paying opens the window of candidates.
        var headhunterButton = Ui<Button>(hud, "HeadhunterButton");
        OpenButton(headhunterButton, WindowType.HeadhunterDialog);
        SceneBuilder.Uri(headhunterButton, "headhunter");
        var headhunter = Widget<HeadhunterViewPresenter>(hud, "Headhunter", typeof(HeadhunterInstaller), "HeadhunterViewPresenter");
        Transform hhWindow = Window(headhunter, false, "X");
        var free = Ui<FreeContractViewPresenter>(hhWindow, "FreeContracts");
        SceneBuilder.Set(headhunter, "FreeContractViewPresenter", free);
        // The free contract presenter is given to both the headhunter presenter and its installer,
        // so both hold the same object.
        SceneBuilder.Set(headhunter.GetComponent<HeadhunterInstaller>(), "FreeContractViewPresenter", free);
        // Each tuple pairs a field prefix with an object name. For example, (Daily, Day) sets
        // DailyContract to the Day box and DailyContractNumbText to that box's Count label.
        foreach (var (field, name) in new[] { ("Daily", "Day"), ("Weekly", "Week"), ("Monthly", "Month") })
        {
            RectTransform contract = Box(free.transform, name);
            SceneBuilder.Set(free, field + "Contract", contract.gameObject);
            SceneBuilder.Set(free, field + "ContractNumbText", Label(contract, "Count"));
        }
        SceneBuilder.Set(headhunter, "HeadhunterPageButton", Ui<Button>(hhWindow, "Page"));
        var scroller = Ui<ScrollRect>(hhWindow, "Scroller");
        SceneBuilder.Set(headhunter, "ItemScroller", scroller);
        // Items is a Button inside the scroller. The same object is given as ItemContainerButton
        // and, cast to RectTransform, as ItemContainer.
        var items = Ui<Button>(scroller.transform, "Items");
        SceneBuilder.Set(headhunter, "ItemContainerButton", items);
        SceneBuilder.Set(headhunter, "ItemContainer", (RectTransform)items.transform);
        // The open dialog is a child of the headhunter root rather than of the window that Window
        // returns.
        RectTransform openDialog = Box(headhunter.transform, "OpenDialog");
        SceneBuilder.Set(headhunter, "ConfirmOpenDialog", openDialog.gameObject);
        SceneBuilder.Set(headhunter, "ConfirmOpenText", Label(openDialog, "Cost"));
        var ok = LabelledButton(openDialog, "OK", "OPEN");
        SceneBuilder.Set(headhunter, "ConfirmOpenOKButton", ok);
        // GetComponentInChildren finds the label that LabelledButton put under OK, so the
        // presenter holds that text as well as the button.
        SceneBuilder.Set(headhunter, "ConfirmOpenOKButtonText", ok.GetComponentInChildren<Text>());
        SceneBuilder.Set(headhunter, "ConfirmOpenCancelButton", LabelledButton(openDialog, "Cancel", "CANCEL"));
        using (Engine.BuildAssets())
        {
            // The staff card is parentless and goes to the headhunter as ItemPrefab.
            var item = SceneBuilder.Child(null, "StaffItem", typeof(RectTransform), typeof(StaffItemViewPresenter)).GetComponent<StaffItemViewPresenter>();
            SceneBuilder.Set(item, "NameText", Label(item.transform, "Name"));
            SceneBuilder.Set(item, "JobTitleText", Label(item.transform, "Job"));
            SceneBuilder.Set(item, "StarsPanel", Stars(item.transform));
            SceneBuilder.Set(item, "DescriptionText", Label(item.transform, "Description"));
            SceneBuilder.Set(item, "Portrait", Ui<Image>(item.transform, "Portrait"));
            var hire = LabelledButton(item.transform, "Hire", "HIRE");
            SceneBuilder.Set(item, "HireButton", hire);
            SceneBuilder.Set(item, "HireButtonText", hire.GetComponentInChildren<Text>());
            RectTransform options = Box(item.transform, "Options");
            SceneBuilder.Set(item, "Options", options.gameObject);
            var buttons = new Button[3];
            var costs = new Text[3];
            var badges = new GameObject[3];
            // Each length gets one contract button, with a Cost label and a FREE badge as its
            // children. The three arrays are filled at the same index.
            for (int i = 0; i < 3; i++)
            {
                buttons[i] = Ui<Button>(options, lengths[i]);
                costs[i] = Label(buttons[i].transform, "Cost");
                badges[i] = Label(buttons[i].transform, "Free", "FREE").gameObject;
            }
            SceneBuilder.Set(item, "ContractButtons", buttons);
            SceneBuilder.Set(item, "ContractCostTexts", costs);
            SceneBuilder.Set(item, "FreeContractBadges", badges);
            SceneBuilder.Set(item, "RemainingTimeText", Label(item.transform, "TimeLeft"));
            SceneBuilder.Set(headhunter, "ItemPrefab", item.gameObject);
        }

        // The staff selection panel, shown when a staff member in the gym is selected.
        var staff = Widget<StaffViewPresenter>(hud, "StaffSelection", typeof(StaffSelectionInstaller), "StaffViewPresenter");
        // Totem is the selection panel's Base, and every section below is its child.
        RectTransform totem = Box(staff.transform, "Totem");
        SceneBuilder.Set(staff, "Base", totem.gameObject);
        SceneBuilder.Set(staff, "Name", Label(totem, "Name"));
        SceneBuilder.Set(staff, "StaffPosition", Label(totem, "Position"));
        SceneBuilder.Set(staff, "Portrait", Ui<Image>(totem, "Portrait"));
        SceneBuilder.Set(staff, "StarsPanel", Stars(totem));
        SceneBuilder.Set(staff, "TimeLeft", Label(totem, "TimeLeft"));
        SceneBuilder.Set(staff, "ContractExtensionPanelOpenButton", LabelledButton(totem, "Extend", "EXTEND"));
        RectTransform extensions = Box(totem, "Extensions");
        SceneBuilder.Set(staff, "UnderTotemContractExtensions", extensions);
        var prices = new Text[3];
        var extend = new Button[3];
        var confirm = new Button[3];
        // Each length gets a price button with a Price label and a separate confirm button named
        // after the length plus Confirm, for example DayConfirm. The confirm buttons sit under
        // Extensions beside the price buttons, not inside them.
        for (int i = 0; i < 3; i++)
        {
            extend[i] = Ui<Button>(extensions, lengths[i]);
            prices[i] = Label(extend[i].transform, "Price");
            confirm[i] = LabelledButton(extensions, lengths[i] + "Confirm", "OK");
        }
        SceneBuilder.Set(staff, "ContractExtensionsPrices", prices);
        SceneBuilder.Set(staff, "ContractExtensionsButtons", extend);
        SceneBuilder.Set(staff, "ContractExtensionsConfirmButtons", confirm);
        SceneBuilder.Set(staff, "TraingStyleOpenButton", LabelledButton(totem, "TrainingStyle", "STYLE"));
        RectTransform styles = Box(totem, "TrainingStyles");
        SceneBuilder.Set(staff, "UnderTotemTraingStyle", styles);
        var styleButtons = new Button[3];
        var checkMarks = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            // The names come from casting 0, 1 and 2 to TrainingStyle. The object name is the
            // member's name and the label is its upper-cased form. A value with no member would
            // show as its number.
            styleButtons[i] = LabelledButton(styles, ((TrainingStyle)i).ToString(), ((TrainingStyle)i).ToString().ToUpper());
            checkMarks[i] = Label(styleButtons[i].transform, "Check", "✓").gameObject;
        }
        SceneBuilder.Set(staff, "TraingStyleButtons", styleButtons);
        SceneBuilder.Set(staff, "TrainingStyleCheckMarks", checkMarks);
        SceneBuilder.Set(staff, "AssignmentOpenButton", LabelledButton(totem, "Assign", "ASSIGN"));
        RectTransform assignment = Box(totem, "Assignment");
        SceneBuilder.Set(staff, "AssignmentUnderTotem", assignment);
        // AssignmentContent is the Regulars box, one level below Assignment.
        SceneBuilder.Set(staff, "AssignmentContent", Box(assignment, "Regulars"));
        using (Engine.BuildAssets())
        {
            // The prefab keeps its Button on the same object as its presenter. Its check mark is a
            // label showing ✓.
            var regularButton = SceneBuilder.Child(null, "Regular", typeof(RectTransform), typeof(RegularButtonViewPresenter), typeof(Button)).GetComponent<RegularButtonViewPresenter>();
            SceneBuilder.Set(regularButton, "Button", regularButton.GetComponent<Button>());
            SceneBuilder.Set(regularButton, "Portrait", Ui<Image>(regularButton.transform, "Portrait"));
            SceneBuilder.Set(regularButton, "Name", Label(regularButton.transform, "Name"));
            SceneBuilder.Set(regularButton, "CheckMark", Label(regularButton.transform, "Check", "✓").gameObject);
            SceneBuilder.Set(staff, "RegularCustomerButtonView", regularButton.gameObject);
        }

        // The tournament window: the open competitions, the regulars who can enter, join / play and buying attempts.
        RegularCustomerViewPresenter RegularCard(Transform parent, string name)
        {
            // The card's Button and Base image are on the card object itself, while Background and
            // Portrait are child images.
            var card = SceneBuilder.Child(parent, name, typeof(RectTransform), typeof(RegularCustomerViewPresenter), typeof(Button), typeof(Image)).GetComponent<RegularCustomerViewPresenter>();
            SceneBuilder.Set(card, "Button", card.GetComponent<Button>());
            SceneBuilder.Set(card, "Base", card.GetComponent<Image>());
            SceneBuilder.Set(card, "Background", Ui<Image>(card.transform, "Background"));
            SceneBuilder.Set(card, "Portrait", Ui<Image>(card.transform, "Portrait"));
            // Replace strips Text from the field name to get the label name. NameText is therefore
            // filled by a label named Name, while Strength, Speed and Beauty keep their names.
            foreach (string field in new[] { "NameText", "Strength", "Speed", "Beauty" }) SceneBuilder.Set(card, field, Label(card.transform, field.Replace("Text", "")));
            GameObject injured = Label(card.transform, "Injured", "INJURED").gameObject;
            // The injured label starts inactive.
            injured.SetActive(false);
            SceneBuilder.Set(card, "InjuredIcon", injured);
            SceneBuilder.Set(card, "GrayColor", gray);
            return card;
        }
        var tournamentButton = Ui<Button>(hud, "TournamentButton");
        OpenButton(tournamentButton, WindowType.Tournament);
        SceneBuilder.Uri(tournamentButton, "tournament");
        // The tournament installer is resolved by name through reflection. Assembly.GetType
        // returns null if that name isn't in the assembly holding TournamentWindowViewPresenter.
        var tournament = Widget<TournamentWindowViewPresenter>(hud, "Tournament", typeof(TournamentWindowViewPresenter).Assembly.GetType("TournamentWindow.TournamentWindowInstaller"), "TournamentWindowViewPresenter");
        Transform tWindow = Window(tournament, false, "X");
        SceneBuilder.Set(tournament, "AvailableTournaments", Label(tWindow, "Available"));
        SceneBuilder.Set(tournament, "CompetitionsContent", Box(tWindow, "Competitions"));
        SceneBuilder.Set(tournament, "RegularCustomersContent", Box(tWindow, "Regulars"));
        // RegularCard is called twice: here for the selected regular inside the window, and in the
        // asset scope below with a null parent for the RegularCustomerView prefab.
        SceneBuilder.Set(tournament, "SelectedRegular", RegularCard(tWindow, "SelectedRegular"));
        SceneBuilder.Set(tournament, "SelectedCustomerPortrait", Ui<Image>(tWindow, "SelectedPortrait"));
        SceneBuilder.Set(tournament, "SelectedCustomerPlayAttempts", Label(tWindow, "PlayAttempts"));
        SceneBuilder.Set(tournament, "SelectedCustomerButton", LabelledButton(tWindow, "JoinPlay", "JOIN"));
        var buy = Ui<Button>(tWindow, "BuyAttempt");
        SceneBuilder.Set(tournament, "BuyAttemptsButton", buy);
        SceneBuilder.Set(tournament, "BuyAttemptsButtonPrice", Label(buy.transform, "Price"));
        // Both currency labels are children of the buy button. The presenter gets their
        // GameObjects as the soft and hard currency icons.
        SceneBuilder.Set(tournament, "BuyAttemptSoftCurrencyIcon", Label(buy.transform, "Coins", "COINS").gameObject);
        SceneBuilder.Set(tournament, "BuyAttemptHardCurrencyIcon", Label(buy.transform, "Gems", "GEMS").gameObject);
        using (Engine.BuildAssets())
        {
            SceneBuilder.Set(tournament, "RegularCustomerView", RegularCard(null, "Regular").gameObject);
            var competition = SceneBuilder.Child(null, "Competition", typeof(RectTransform), typeof(CompetitionViewPresenter), typeof(Button), typeof(Image)).GetComponent<CompetitionViewPresenter>();
            SceneBuilder.Set(competition, "Button", competition.GetComponent<Button>());
            SceneBuilder.Set(competition, "Base", competition.GetComponent<Image>());
            // Icon fields are the stat name plus Icon, for example StrengthIcon. Text fields are
            // the name plus Text, for example TimeRemainingText on a label named TimeRemaining.
            foreach (string icon in new[] { "Strength", "Speed", "Beauty" }) SceneBuilder.Set(competition, icon + "Icon", Ui<Image>(competition.transform, icon + "Icon").gameObject);
            foreach (string field in new[] { "StatName", "Type", "TimeRemaining", "EquipmentName" }) SceneBuilder.Set(competition, field + "Text", Label(competition.transform, field));
            SceneBuilder.Set(competition, "Tick", Label(competition.transform, "Joined", "JOINED").gameObject);
            // Locked is a child box that holds the locked message label.
            RectTransform locked = Box(competition.transform, "Locked");
            SceneBuilder.Set(competition, "LockedPanel", locked.gameObject);
            SceneBuilder.Set(competition, "LockedMessage", Label(locked, "Message"));
            SceneBuilder.Set(competition, "GrayColor", gray);
            SceneBuilder.Set(tournament, "CompetitionView", competition.gameObject);
        }

        // The results window: the placements of an ended competition, with the medals.
        var results = Widget<CompetitionResultsWindowViewPresenter>(hud, "CompetitionResults", typeof(CompetitionResultsWindowInstaller), "CompetitionResultsWindowViewPresenter");
        Transform rWindow = Window(results, true, "X");
        SceneBuilder.Set(results, "ResultsContent", Box(rWindow, "Placements"));
        // BannerAnimators is a two-element array of Animators, added as window children Banner1
        // and Banner2.
        SceneBuilder.Set(results, "BannerAnimators", new[] { SceneBuilder.Add<Animator>(rWindow, "Banner1"), SceneBuilder.Add<Animator>(rWindow, "Banner2") });
        using (Engine.BuildAssets())
        {
            var placement = SceneBuilder.Child(null, "Placement", typeof(RectTransform), typeof(CompetitionPlacementViewPresenter), typeof(Image)).GetComponent<CompetitionPlacementViewPresenter>();
            SceneBuilder.Set(placement, "Background", placement.GetComponent<Image>());
            // Each field name also serves as its label's object name.
            foreach (string field in new[] { "Placement", "DisplayName", "RegularName", "Result" }) SceneBuilder.Set(placement, field, Label(placement.transform, field));
            // Medal fields add MedalIcon to the medal name, for example GoldMedalIcon for the
            // GoldMedal image.
            foreach (string medal in new[] { "Gold", "Silver", "Bronze" }) SceneBuilder.Set(placement, medal + "MedalIcon", Ui<Image>(placement.transform, medal + "Medal"));
            SceneBuilder.Set(placement, "NormalColor", gray);
            SceneBuilder.Set(results, "CompetitionPlacementView", placement.gameObject);
        }

        // The minigames: each a scene object far from the gym (its settings' room offset), with its own camera and texts.
        T Minigame<T>(Vector3 position) where T : Minigame
        {
            // The root is named after the type, for example MinigameStrength, and placed at the
            // given world position.
            var game = new GameObject(typeof(T).Name).AddComponent<T>();
            game.transform.position = position;
            var camera = SceneBuilder.Add<Camera>(game.transform, "Camera");
            camera.orthographic = true;
            // A Unity camera looks along its local +Z, so at z -10 it faces the minigame root's
            // origin. Being orthographic, that distance doesn't change the apparent size of what
            // it sees.
            camera.transform.localPosition = new Vector3(0f, 0f, -10f);
            SceneBuilder.Set(game, "HintText", Label(game.transform, "Hint"));
            SceneBuilder.Set(game, "PointsPopUp", Label(game.transform, "Points"));
            return game;
        }

        // The three roots sit at (100,0,0), (100,0,100) and (0,0,100), each at least 100 units
        // from the others and from the origin.
        var strength = Minigame<MinigameStrength>(new Vector3(100f, 0f, 0f));
        SceneBuilder.Set(strength, "TopText", Label(strength.transform, "Tries"));
        SceneBuilder.Set(strength, "StartGameButton", Label(strength.transform, "TapToStart", "TAP TO START").gameObject);
        SceneBuilder.Set(strength, "Pointer", Box(strength.transform, "Pointer"));
        // Check points are added in bottom/top pairs: centre 350 to 400, middle 300 to 450, end 0
        // to 600. The list order is the pair order, so inserting a point shifts every later index.
        var checkPoints = new List<Transform>();
        foreach (var (name, y) in new[] { ("BotCenter", 350f), ("TopCenter", 400f), ("BotMiddle", 300f), ("TopMiddle", 450f), ("BotEnd", 0f), ("TopEnd", 600f) })
        {
            checkPoints.Add(SceneBuilder.Child(strength.transform, name).transform);
            // The point just added is the list's last element, so its local height is set through
            // Count - 1.
            checkPoints[checkPoints.Count - 1].localPosition = new Vector3(0f, y, 0f);
        }
        SceneBuilder.Set(strength, "CheckPoints", checkPoints);

        var speed = Minigame<MinigameSpeed>(new Vector3(100f, 0f, 100f));
        // GetComponentInChildren returns the camera that Minigame added. The root has no camera of
        // its own, and that one is the only camera under it.
        SceneBuilder.Set(speed, "MinigameCamera", speed.GetComponentInChildren<Camera>());
        SceneBuilder.Set(speed, "StartButton", Label(speed.transform, "TapToStart", "TAP TO START").gameObject);
        SceneBuilder.Set(speed, "Line1", SceneBuilder.Add<LineRenderer>(speed.transform, "Line1"));
        SceneBuilder.Set(speed, "Line2", SceneBuilder.Add<LineRenderer>(speed.transform, "Line2"));
        // Floaty is nested under a Floaties holder and carries a SphereCollider beside its
        // FloatyClickModule.
        var floaty = SceneBuilder.Child(SceneBuilder.Child(speed.transform, "Floaties").transform, "Floaty", typeof(SphereCollider), typeof(FloatyClickModule)).GetComponent<FloatyClickModule>();
        SceneBuilder.FillBlanks(floaty);
        SceneBuilder.Set(speed, "Floaty", floaty);
        SceneBuilder.Set(speed, "LineCollidersParent", SceneBuilder.Child(speed.transform, "LineColliders").transform);
        var spawns = new List<Transform>();
        for (int i = 0; i < 3; i++)
        {
            spawns.Add(SceneBuilder.Child(speed.transform, "LineSpawn" + (i + 1)).transform);
            // Spawns sit at x -4, with y 2, 0 and -2 for i 0, 1 and 2, so they are 2 units apart
            // from top to bottom.
            spawns[i].localPosition = new Vector3(-4f, 2f - 2f * i, 0f);
        }
        SceneBuilder.Set(speed, "LineSpawnPositions", spawns);
        // The LineCollider prefab pairs a BoxCollider with SegmentCollider and is built parentless
        // in the asset scope.
        using (Engine.BuildAssets())
            SceneBuilder.Set(speed, "LineColliderPrefab", SceneBuilder.Child(null, "LineCollider", typeof(BoxCollider), typeof(SegmentCollider)));

        var beauty = Minigame<MinigameBeauty>(new Vector3(0f, 0f, 100f));
        SceneBuilder.Set(beauty, "TopText", Label(beauty.transform, "Tries"));
        SceneBuilder.Set(beauty, "Grid", SceneBuilder.Child(beauty.transform, "Grid").transform);
        var draggables = new List<DraggableJewel>();
        // Three draggable jewels, Jewel1 to Jewel3, each with a sprite, a box collider and a
        // DraggableJewel.
        for (int i = 1; i <= 3; i++) draggables.Add(SceneBuilder.Child(beauty.transform, "Jewel" + i, typeof(SpriteRenderer), typeof(BoxCollider), typeof(DraggableJewel)).GetComponent<DraggableJewel>());
        SceneBuilder.Set(beauty, "DraggableJewels", draggables);
        SceneBuilder.Set(beauty, "DraggableSprite", SceneBuilder.Add<SpriteRenderer>(beauty.transform, "Dragged"));
        // Four colours: red, green, blue written as (0, 0, 1), and yellow.
        SceneBuilder.Set(beauty, "JewelColors", new[] { Color.red, Color.green, new Color(0f, 0f, 1f), Color.yellow });
        // The jewel prefab uses ReplaceableJewel rather than the DraggableJewel of the three scene
        // jewels.
        using (Engine.BuildAssets())
            SceneBuilder.Set(beauty, "JewelPrefab", SceneBuilder.Child(null, "Jewel", typeof(SpriteRenderer), typeof(BoxCollider), typeof(ReplaceableJewel)).GetComponent<ReplaceableJewel>());
    }
}
