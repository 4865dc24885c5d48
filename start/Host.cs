using System;
using System.Collections.Generic;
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
                    return Tap(parts[1], parts.Length > 2 ? float.Parse(parts[2], CultureInfo.InvariantCulture) : 0f);
                case "drag":
                case "pinch":
                    float[] p = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).Skip(1).Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
                    int fingers = parts[0] == "pinch" ? 2 : 1;
                    Vector2[] points = Enumerable.Range(0, 2 * fingers).Select(i => new Vector2(p[2 * i], p[2 * i + 1])).ToArray();
                    Drag(points.Take(fingers).ToArray(), points.Skip(fingers).ToArray());
                    return "";
                case "scroll":
                    Input.Scroll(float.Parse(parts[1], CultureInfo.InvariantCulture));
                    Engine.Step(Frame);
                    return "";
                case "type":
                    return Type(parts[1], parts.Length > 2 ? parts[2] : "");
                case "show":
                    return Show();
                case "press":
                    return Press(parts[1], parts.Length > 2 ? parts[2] : null);
                case "away":
                    Away(float.Parse(parts[1], CultureInfo.InvariantCulture));
                    return "";
                default:
                    return "unknown command: " + parts[0];
            }
        }
        // A command's own missing or malformed argument; the same exceptions from game code (run through the engine) are reported below.
        catch (Exception e) when ((e is IndexOutOfRangeException || e is FormatException) && !new System.Diagnostics.StackTrace(e).GetFrames().Any(f => f.GetMethod()?.DeclaringType?.Assembly == typeof(Engine).Assembly))
        {
            return "usage: wait N | tap PATH [HOLD SECONDS] | drag X1 Y1 X2 Y2 | pinch X1 Y1 X2 Y2 X3 Y3 X4 Y4 | scroll N | type PATH TEXT | show | press KEY [X Y] | away SECONDS | quit";
        }
        // As Unity does, a game exception is logged and the game goes on.
        catch (Exception e)
        {
            Engine.Report(e);
            return "";
        }
    }

    // A path from a root; NAME#N is the N-th active child of that name (as `show` prints them).
    public static GameObject Find(string path) => Find(Engine.SceneRoots.Select(r => r.transform), path.Trim('/').Split('/'), 0)?.gameObject;

    private static Transform Find(IEnumerable<Transform> level, string[] parts, int i)
    {
        string[] p = parts[i].Split('#');
        var named = level.Where(c => c.name == p[0] && c.gameObject.activeInHierarchy);
        if (p.Length > 1) named = named.Skip(int.Parse(p[1]) - 1).Take(1);
        foreach (Transform t in named)
        {
            Transform found = i == parts.Length - 1 ? t : Find(t.Cast<Transform>(), parts, i + 1);
            if (found != null) return found;
        }
        return null;
    }

    // A finger on the screen: down at one point, moved to another over a few frames, lifted (a frame without touches follows).
    public static void Drag(Vector2 from, Vector2 to, int frames = 10) => Drag(new[] { from }, new[] { to }, frames);

    // Fingers on the screen (two: a pinch), each from its start point to its end point.
    public static void Drag(Vector2[] from, Vector2[] to, int frames = 10)
    {
        Fingers(from, TouchPhase.Began);
        for (int i = 1; i <= frames; i++) Fingers(from.Select((f, n) => f + (to[n] - f) * i / frames).ToArray(), TouchPhase.Moved);
        Fingers(to, TouchPhase.Ended);
        Engine.Step(Frame);
    }

    public static void Finger(Vector2 at, TouchPhase phase) => Fingers(new[] { at }, phase);

    private static void Fingers(Vector2[] at, TouchPhase phase)
    {
        Input.SetTouches(at.Select((position, n) => new Touch { fingerId = n, position = position, phase = phase }).ToArray());
        Engine.Step(Frame);
    }

    public static string Tap(string path, float holdSeconds = 0f)
    {
        GameObject go = Find(path);
        if (go == null) return "nothing at " + path;
        var button = go.GetComponent<Button>();
        if (button == null && !(go.transform is RectTransform))
        {
            var collider = go.GetComponentInChildren<Collider>();
            Vector2 at = ScreenPoint(go.transform, collider != null ? collider.bounds.center : go.transform.position);
            Finger(at, TouchPhase.Began);
            for (float held = 0f; held < holdSeconds; held += Frame) Finger(at, TouchPhase.Moved);
            Finger(at, TouchPhase.Ended);
            Engine.Step(Frame);
            return "";
        }
        EventSystem.PointerOverUI = true;
        try
        {
            if (button != null) button.Press();
            else if (!EventSystem.Click(go)) return "no button at " + path;
            Engine.Step(Frame);
        }
        finally { EventSystem.PointerOverUI = false; }
        return "";
    }

    // A key (Escape is the back button) or a mouse button (Mouse0, Mouse1) with the pointer at X Y, down for one frame.
    public static string Press(string key, string at)
    {
        if (!Enum.TryParse(key, out KeyCode code)) return "no key " + key;
        if (at != null)
        {
            float[] p = at.Split(' ').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
            Input.mousePosition = new Vector3(p[0], p[1], 0f);
        }
        if (code >= KeyCode.Mouse0) Input.SetMouseButton(code - KeyCode.Mouse0, true, true, false);
        else Input.PressKey(code);
        Engine.Step(Frame);
        return "";
    }

    // The player leaves the game (it is paused and closed) for that long, then starts it again.
    public static void Away(float seconds)
    {
        Engine.Pause(true);
        Closed(seconds);
        Engine.LoadScene(Scenes.First);
        Engine.Run(0.5f, Frame);
    }

    // The game is closed while the world's clocks (the server stand-in's among them) go on for that long.
    public static void Closed(float seconds)
    {
        Engine.RegisterScene("Away", () => { });
        Engine.LoadScene("Away");
        Engine.Run(seconds, 600f);
    }

    public static string Type(string path, string text)
    {
        GameObject go = Find(path);
        var slider = go != null ? go.GetComponent<Slider>() : null;
        if (slider != null && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
        {
            slider.value = value;
            Engine.Step(Frame);
            return "";
        }
        var field = go != null ? go.GetComponent<InputField>() : null;
        if (field == null) return "no input field or slider at " + path;
        field.text = text;
        field.onEndEdit.Invoke(text);
        Engine.Step(Frame);
        return "";
    }

    // Where a world point shows on the screen: through the camera of the object's own room if it has one (a minigame's), else the main camera.
    private static Vector3 ScreenPoint(Transform t, Vector3 world) => (t.root.GetComponentInChildren<Camera>() ?? Camera.main).WorldToScreenPoint(world);

    public static string Show()
    {
        var sb = new StringBuilder("scene " + Engine.ActiveScene + "\n");
        foreach (GameObject root in Engine.SceneRoots.Where(r => r.activeInHierarchy)) Show(root.transform, root.name, sb);
        return sb.ToString().TrimEnd();
    }

    private static void Show(Transform t, string path, StringBuilder sb)
    {
        var group = t.GetComponent<CanvasGroup>();
        if (group != null && group.alpha == 0f) return;
        var text = t.GetComponent<Text>();
        var input = t.GetComponent<InputField>();
        var button = t.GetComponent<Button>();
        var slider = t.GetComponent<Slider>();
        if (input != null) sb.AppendLine(path + " [input] " + input.text);
        if (slider != null) sb.AppendLine(path + " [slider] " + slider.value.ToString(CultureInfo.InvariantCulture));
        else if (text != null && !string.IsNullOrEmpty(text.text) && t.GetComponentInParent<InputField>() == null) sb.AppendLine(path + ": " + text.text);
        if (button != null) sb.AppendLine(path + (button.interactable ? " [button]" : " [button, disabled]"));
        if (t.GetComponent<Wall>() is Wall wall && wall.IsPillarVisible) sb.AppendLine(path + " [wall]");
        if (t.GetComponent<Collider>() != null && t.GetComponent<IClickable>() != null)
        {
            Vector3 at = ScreenPoint(t, t.GetComponent<Collider>().bounds.center);
            sb.AppendLine(path + $" [object] at {Mathf.RoundToInt(at.x)} {Mathf.RoundToInt(at.y)}");
        }
        var shown = t.Cast<Transform>().Where(c => c.gameObject.activeSelf).ToList();
        for (int i = 0; i < shown.Count; i++)
        {
            int n = shown.Take(i).Count(c => c.name == shown[i].name);
            Show(shown[i], path + "/" + shown[i].name + (n > 0 ? "#" + (n + 1) : ""), sb);
        }
    }
}
