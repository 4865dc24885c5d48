/*
 * Builds the tutorial focus and the daily tasks. FocusService lives at the scene root with its own
 * camera and a Quad child. Its default focus is a zero-sized point on the HUD, and it drives the
 * HUD focus widget with its text box, two arrows and Next button. The tasks window starts inactive
 * and gets a task row prefab that itself references a reward prefab. It is opened by a HUD button
 * that Gate ties to ProgressLevel.Step1.
 */
using DialogBox;
using TasksWidget;
using Tutorial;
using UnityEngine;
using UnityEngine.UI;
using static SceneBuilder;

public static partial class Scenes
{
    // The gym scene's quests, daily tasks and the tutorial focus.
    private static void GymQuests(Transform hud)
    {
        // The tutorial focus: a camera greys the screen out through a quad, leaving a hole around the target the widget points at.
        var focus = Child(null, "FocusService", typeof(Camera), typeof(FocusService)).GetComponent<FocusService>();
        Set(focus, "Quad", Child(focus.transform, "Quad", typeof(MeshRenderer)));
        var centre = Child(hud, "FocusCentre", typeof(RectTransform));
        // Layer 5 is Unity's built-in UI layer. The zero sizeDelta makes the default focus a point
        // rather than an area.
        centre.layer = 5;
        ((RectTransform)centre.transform).sizeDelta = Vector2.zero;
        Set(focus, "DefaultFocusObject", centre);
        var widget = Add<FocusInterfaceViewPresenter>(hud, "Focus");
        var focusBase = Child(widget.transform, "Base", typeof(RectTransform));
        var textBox = Child(focusBase.transform, "TextBox", typeof(RectTransform)).transform;
        Set(widget, "Base", focusBase);
        Set(widget, "TextBox", textBox);
        Set(widget, "Text", Add<Text>(textBox, "Text"));
        Set(widget, "Arrow", Child(focusBase.transform, "Arrow", typeof(RectTransform)).transform);
        Set(widget, "DragArrow", Child(focusBase.transform, "DragArrow", typeof(RectTransform)).transform);
        Set(widget, "NextButton", LabelledButton(focusBase.transform, "Next", "Next"));
        Set(focus, "FocusWidget", widget);

        // The daily tasks window, opened from its HUD button once the tutorial's first step is done.
        GameObject taskItem, rewardItem;
        using (Engine.BuildAssets())
        {
            // Both prefabs are parentless. The reward is built first because the task row
            // references it as RewardInfoView.
            var reward = Add<RewardDisplayViewPresenter>(null, "Reward");
            FillBlanks(reward);
            rewardItem = reward.gameObject;
            var item = Add<TasksItemViewPresenter>(null, "Task");
            var claim = LabelledButton(item.transform, "Claim", "Claim");
            Set(item, "ClaimButton", claim);
            // Find relies on LabelledButton naming its label child Text. ClaimText is that label's
            // GameObject, separate from the Claimed text that reads Done.
            Set(item, "ClaimText", claim.transform.Find("Text").gameObject);
            var done = Add<Text>(item.transform, "Claimed");
            done.text = "Done";
            Set(item, "ClaimedCheckmark", done.gameObject);
            Set(item, "RewardInfoView", rewardItem);
            FillBlanks(item);
            taskItem = item.gameObject;
        }
        var tasks = Add<TasksWidgetViewPresenter>(hud, "Tasks");
        var tasksBase = Child(tasks.transform, "Base", typeof(RectTransform));
        tasksBase.SetActive(false);
        Set(tasks, "Base", tasksBase);
        Set(tasks, "DailyQuestsBase", Child(tasksBase.transform, "List", typeof(RectTransform)).transform);
        Set(tasks, "DailiesResetText", Add<Text>(tasksBase.transform, "Refresh"));
        Set(tasks, "CloseButton", LabelledButton(tasksBase.transform, "Close", "X"));
        Set(tasks, "BackgroundCloseButton", Add<Button>(tasksBase.transform, "Background"));
        Set(tasks, "QuestItemView", taskItem);
        // The installer is added only after the presenter exists, and it is pointed at that
        // presenter directly.
        Set(tasks.gameObject.AddComponent<TasksWidgetInstaller>(), "ViewPresenter", tasks);
        var tasksButton = LabelledButton(hud, "TasksButton", "Tasks");
        OpenButton(tasksButton, WindowType.PlayerTasks);
        Gate(hud, tasksButton.gameObject, ProgressLevel.Step1);
    }
}
