using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The device's side of the start: typed commands become frames, taps and text, and `show` reads the screen.
public static class Host
{
    public const float Frame = 1f / 30f;

    public static string Execute(string line)
    {
        string[] parts = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (parts[0])
            {
                case "wait":
                    Engine.Run(float.Parse(parts[1], CultureInfo.InvariantCulture), Frame);
                    return "";
                case "tap":
                    return Tap(parts[1]);
                case "type":
                    return Type(parts[1], parts.Length > 2 ? parts[2] : "");
                case "show":
                    return Show();
                default:
                    return "unknown command: " + parts[0];
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
        {
            return "usage: wait N | tap PATH | type PATH TEXT | show | quit";
        }
    }

    public static GameObject Find(string path)
    {
        GameObject go = GameObject.Find(path.Contains("/") ? path : "/" + path);
        return go;
    }

    public static string Tap(string path)
    {
        GameObject go = Find(path);
        if (go == null) return "nothing at " + path;
        var button = go.GetComponent<Button>();
        if (button == null) return "no button at " + path;
        EventSystem.PointerOverUI = true;
        button.Press();
        Engine.Step(Frame);
        EventSystem.PointerOverUI = false;
        return "";
    }

    public static string Type(string path, string text)
    {
        GameObject go = Find(path);
        var field = go != null ? go.GetComponent<InputField>() : null;
        if (field == null) return "no input field at " + path;
        field.text = text;
        field.onEndEdit.Invoke(text);
        Engine.Step(Frame);
        return "";
    }

    public static string Show()
    {
        var sb = new StringBuilder("scene " + Engine.ActiveScene + "\n");
        foreach (GameObject root in Engine.SceneRoots.Where(r => r.activeInHierarchy)) Show(root.transform, root.name, sb);
        return sb.ToString().TrimEnd();
    }

    private static void Show(Transform t, string path, StringBuilder sb)
    {
        var text = t.GetComponent<Text>();
        var input = t.GetComponent<InputField>();
        var button = t.GetComponent<Button>();
        if (input != null) sb.AppendLine(path + " [input] " + input.text);
        else if (text != null && !string.IsNullOrEmpty(text.text) && t.GetComponentInParent<InputField>() == null) sb.AppendLine(path + ": " + text.text);
        if (button != null) sb.AppendLine(path + (button.interactable ? " [button]" : " [button, disabled]"));
        foreach (Transform child in t)
            if (child.gameObject.activeSelf) Show(child, path + "/" + child.name, sb);
    }
}
