/*
 * Builds two more scenes in code: the room editor and the internal support tool. Each scene's
 * objects are created, then their serialized fields are filled through SceneBuilder.Set by field
 * name, and buttons are wired straight to the components' handler methods. Private UnityEvent
 * fields are read by reflection so that one component's listeners can be attached to another's
 * event. Prefab templates for list entries, filters and files are built inside the
 * Engine.BuildAssets scope and handed to the panel and dialog that copy them. PrefabBinding then
 * wires each copied filter control to its handler when it wakes.
 */
using System.Reflection;
using RoomEditor;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    // The room editor tool's scene.
    public static void BuildRoomEditor()
    {
        new GameObject("Bootstrapper").AddComponent<RoomEditorBootstrapper>();
        new GameObject("EventSystem").AddComponent<EventSystem>();
        MainCamera();
        // The editor must exist before the workspace so that the workspace's events can take the
        // editor's methods as listeners.
        var editor = new GameObject("RoomEditor").AddComponent<RoomEditor.RoomEditor>();
        // The workspace takes clicks on the ground through a wide flat collider.
        var workspace = new GameObject("Workspace", typeof(BoxCollider)).AddComponent<Workspace>();
        workspace.GetComponent<BoxCollider>().size = new Vector3(100f, 0.01f, 100f);
        // Field returns the event object already held by the workspace, so the listener is added
        // to the workspace's own event. If that field is null, AddListener throws.
        Field<EntityAddEvent>(workspace, "EntityAddedEvent").AddListener(editor.OnEntityAdded);
        Field<EntityRemoveEvent>(workspace, "EntityRemoveEvent").AddListener(editor.OnEntityRemoved);

        var ui = new GameObject("UI", typeof(RectTransform)).transform;
        var menu = SceneBuilder.Child(ui, "Menu", typeof(RectTransform)).transform;
        SceneBuilder.Set(editor, "RoomNameText", SceneBuilder.Add<Text>(menu, "RoomName"));
        SceneBuilder.Set(editor, "RoomContainer", SceneBuilder.Child(editor.transform, "Room").transform);
        ButtonTo(menu, "New", editor.NewRoomButtonClicked);
        ButtonTo(menu, "Open", editor.OpenRoomButtonClicked);
        // Save is the only menu button the editor keeps a reference to. The other buttons only
        // call their handlers.
        SceneBuilder.Set(editor, "SaveButton", ButtonTo(menu, "Save", editor.SaveRoomButtonClicked));
        ButtonTo(menu, "SaveAs", editor.SaveAsRoomButtonClicked);

        var panel = SceneBuilder.Child(ui, "EntityPanel", typeof(RectTransform)).AddComponent<EntityPanel>();
        Field<EntitySelectionEvent>(panel, "SelectedEntityEvent").AddListener(workspace.OnEntitySelected);
        SceneBuilder.Add<InputField>(panel.transform, "Search").onValueChanged.AddListener(panel.OnSearchFieldChanged);
        SceneBuilder.Set(panel, "EntityFilters", SceneBuilder.Child(panel.transform, "Filters", typeof(RectTransform)).transform);
        SceneBuilder.Set(panel, "EntityList", SceneBuilder.Child(panel.transform, "Entities", typeof(RectTransform)).transform);
        var hide = SceneBuilder.Add<HideButton>(ui, "HidePanel");
        SceneBuilder.Add<Text>(hide.transform, "Text").text = "<<";
        SceneBuilder.Set(hide, "PanelToOpenClose", panel.transform);

        var dialog = SceneBuilder.Child(ui, "FileDialog", typeof(RectTransform)).AddComponent<FileDialog>();
        // Replace turns "TitleText" into a child named "Title". "DirectoryPath" contains no
        // "Text", so its child keeps that name.
        foreach (string f in new[] { "TitleText", "DirectoryPath" }) SceneBuilder.Set(dialog, f, SceneBuilder.Add<Text>(dialog.transform, f.Replace("Text", "")));
        SceneBuilder.Set(dialog, "FilesContainer", SceneBuilder.Child(dialog.transform, "Files", typeof(RectTransform)).transform);
        var fileName = SceneBuilder.Add<InputField>(dialog.transform, "FileName");
        // onEndEdit passes the typed text. The handler takes no arguments, so the lambda drops it.
        fileName.onEndEdit.AddListener(_ => dialog.OnFileNameInputFieldEndEdit());
        SceneBuilder.Set(dialog, "FileNameInputFiled", fileName);
        SceneBuilder.Set(dialog, "OKButton", ButtonTo(dialog.transform, "OK", dialog.OnOKClicked));
        ButtonTo(dialog.transform, "Cancel", dialog.OnCancelClicked);
        var confirm = SceneBuilder.Child(dialog.transform, "ConfirmDialog", typeof(RectTransform)).transform;
        SceneBuilder.Set(dialog, "ConfirmDialog", confirm.gameObject);
        SceneBuilder.Set(dialog, "ConfirmDialogText", SceneBuilder.Add<Text>(confirm, "Text"));
        ButtonTo(confirm, "Yes", dialog.OnConfirmDialogConfirmButtonClicked);
        ButtonTo(confirm, "No", dialog.OnConfirmDialogCancelButtonClicked);

        using (Engine.BuildAssets())
        {
            var entry = new GameObject("Entity", typeof(Image)).AddComponent<EntitySelectorEntityView>();
            SceneBuilder.FillBlanks(entry);
            SceneBuilder.Set(panel, "EntitySelectorEntityViewPrefab", entry.gameObject);

            // The filter's inspector bindings live in the prefab, so each copy wires its own button and toggle.
            var filter = new GameObject("Filter", typeof(Button)).AddComponent<EntityFilterToggle>();
            SceneBuilder.FillBlanks(filter);
            Bind(filter.gameObject, "OnButtonClicked");
            // The "Toggle" child has to exist already, so FillBlanks must run first. Otherwise
            // Find returns null and .gameObject throws.
            Bind(filter.transform.Find("Toggle").gameObject, "OnToggleChanged");
            SceneBuilder.Set(panel, "EntityFilterTogglePrefab", filter.gameObject);

            var file = new GameObject("File", typeof(Image)).AddComponent<AFileWidget>();
            SceneBuilder.FillBlanks(file);
            SceneBuilder.Set(dialog, "AFilePrefab", file.gameObject);
        }
    }

    // The internal support tool's scene: load any save by its upload id.
    public static void BuildInternal()
    {
        new GameObject("EventSystem").AddComponent<EventSystem>();
        var tool = new GameObject("Internal", typeof(RectTransform)).AddComponent<Internal.Internal>();
        SceneBuilder.Set(tool, "UploadIDInputField", SceneBuilder.Add<InputField>(tool.transform, "UploadID"));
        Button load = ButtonTo(tool.transform, "LoadSaveGame", tool.LoadGameButtonClicked);
        // The button starts non-interactable, so Host.Show lists it as "[button, disabled]".
        load.interactable = false;
        SceneBuilder.Set(tool, "LoadSaveGameButton", load);
    }

    private static Button ButtonTo(Transform parent, string name, UnityAction onClick)
    {
        // The object name and the label are the same, so a Host path such as UI/Menu/New reaches
        // the button by its caption.
        var button = SceneBuilder.LabelledButton(parent, name, name);
        button.onClick.AddListener(onClick);
        return button;
    }

    private static T Field<T>(Component target, string name)
    {
        // With only NonPublic and Instance flags, GetField finds only non-public fields. When the
        // name matches none, GetValue is called on null and throws. A field of another type makes
        // the cast throw.
        return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
    }

    private static void Bind(GameObject control, string method)
    {
        var binding = control.AddComponent<PrefabBinding>();
        // GetComponentInParent also searches the control itself. So the filter root binds to its
        // own EntityFilterToggle, and the Toggle child binds to that same parent component.
        binding.Target = control.GetComponentInParent<EntityFilterToggle>();
        binding.Method = method;
    }
}

// An inspector binding saved in a prefab: each copy calls the method of its own target when its button or toggle fires.
public class PrefabBinding : MonoBehaviour
{
    public MonoBehaviour Target;
    public string Method;

    private void Awake()
    {
        // GetMethod finds public methods only, and Invoke passes no arguments, so Method must name
        // a public, parameterless method on Target.
        UnityAction call = () => Target.GetType().GetMethod(Method).Invoke(Target, null);
        // A Button takes precedence. Any other bound object must carry a Toggle, whose bool value
        // is ignored.
        if (GetComponent<Button>() is Button button) button.onClick.AddListener(call);
        else GetComponent<Toggle>().onValueChanged.AddListener(_ => call());
    }
}
