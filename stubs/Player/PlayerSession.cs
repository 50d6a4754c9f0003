// The stand-in for the Unity player: starts the game as the launch scene would and runs its frames from commands.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// One run of the game driven by text commands, one a line:
/// wait SECONDS, click NAME, down, up, over NAME, drag NAME DX DY, key K, show, quit.
/// Every command but wait, show and quit is followed by one frame; frames are 1/30 s, and each
/// takes that long on the clock, as in Unity's player.
/// NAME is the name of an active scene object, or name#n for the n-th active one of that name
/// in tree order (1-based).
/// </summary>
public class PlayerSession
{
    /// The game's start behaviour, the one the launch scene holds.
    public const string LaunchType = "FenvaNix.Launcher, Game";

    public const float FrameTime = 1f / 30f;

    private const int DragSteps = 5;

    /// True once quit has run.
    public bool HasQuit { get; private set; }

    public PlayerSession()
    {
    }

    /// A fresh start: clears the engine (PlayerPrefs are read back from their file), creates the
    /// "Launcher" object with the start behaviour and runs one frame.
    public void Start()
    {
        Engine.Reset();
        HasQuit = false;
        Type launch = Type.GetType(LaunchType);
        if (launch == null)
            throw new InvalidOperationException("The start behaviour " + LaunchType + " was not found.");
        new GameObject("Launcher").AddComponent(launch);
        Step();
    }

    /// Runs one command; returns what it prints ("" for most commands).
    public string Execute(string line)
    {
        line = (line ?? "").Trim();
        if (line.Length == 0) return "";
        int space = line.IndexOf(' ');
        string command = space < 0 ? line : line.Substring(0, space);
        string rest = space < 0 ? "" : line.Substring(space + 1).Trim();

        switch (command)
        {
            case "wait":
            {
                float seconds;
                if (!float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) || seconds < 0)
                    return "bad command: " + line + "\n";
                int frames = (int)Math.Round(seconds / FrameTime);
                for (int i = 0; i < frames; i++) Step();
                return "";
            }
            case "show":
                return Show();
            case "quit":
                Quit();
                return "";
            case "down":
            case "up":
                if (rest.Length > 0) return "bad command: " + line + "\n";
                Input.SetMouseButton(0, command == "down");
                Step();
                return "";
            case "click":
            {
                GameObject go = FindObject(rest);
                if (go == null) return NoObject(rest);
                EventSystem.PointerDown(go);
                EventSystem.PointerUp(go);
                EventSystem.Click(go);
                Step();
                return "";
            }
            case "over":
            {
                GameObject go = FindObject(rest);
                if (go == null) return NoObject(rest);
                Input.SetMousePosition(EventSystem.ScreenPosition(go));
                // As in Unity, the mouse messages go to the collider under the pointer.
                Camera camera = EventSystem.WorldCamera();
                Collider2D hit = go.transform.root.name == "Canvas" || camera == null ? null
                    : Physics2D.OverlapPoint(camera.ScreenToWorldPoint(Input.mousePosition));
                Engine.MouseOver(hit != null ? hit.gameObject : go);
                Step();
                return "";
            }
            case "drag":
            {
                string[] parts = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                float dx, dy;
                if (parts.Length < 3
                    || !float.TryParse(parts[parts.Length - 2], NumberStyles.Float, CultureInfo.InvariantCulture, out dx)
                    || !float.TryParse(parts[parts.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out dy))
                    return "bad command: " + line + "\n";
                string name = string.Join(" ", parts, 0, parts.Length - 2);
                GameObject go = FindObject(name);
                if (go == null) return NoObject(name);
                EventSystem.Drag(go, new Vector2(dx, dy), DragSteps);
                Step();
                return "";
            }
            case "key":
            {
                KeyCode key;
                if (rest.Length == 0 || !Enum.TryParse(rest, true, out key) || !Enum.IsDefined(typeof(KeyCode), key))
                    return "bad command: " + line + "\n";
                Input.PressKey(key);
                Step();
                return "";
            }
            default:
                return "bad command: " + line + "\n";
        }
    }

    /// Runs commands from input until its end or quit, writing what they print to output.
    public void Run(TextReader input, TextWriter output)
    {
        string line;
        while (!HasQuit && (line = input.ReadLine()) != null)
        {
            string printed = Execute(line);
            if (printed.Length > 0)
            {
                output.Write(printed);
                output.Flush();
            }
        }
        if (!HasQuit) Quit();
    }

    /// Quitting saves PlayerPrefs, as the player does at quit.
    private void Quit()
    {
        HasQuit = true;
        PlayerPrefs.Save();
    }

    private static void Step()
    {
        long start = Stopwatch.GetTimestamp();
        Engine.Step(FrameTime);
        TimeSpan left = TimeSpan.FromSeconds(FrameTime) - Stopwatch.GetElapsedTime(start);
        if (left > TimeSpan.Zero) Thread.Sleep(left);
    }

    private static string NoObject(string name)
    {
        return "no object " + name + "\n";
    }

    // ---- finding objects ----

    /// The active scene object named name, or the n-th (1-based, tree order) for "name#n".
    public static GameObject FindObject(string name)
    {
        if (string.IsNullOrEmpty(name)) return null;
        int index = 1;
        int hash = name.LastIndexOf('#');
        int n;
        if (hash > 0 && int.TryParse(name.Substring(hash + 1), NumberStyles.None, CultureInfo.InvariantCulture, out n) && n >= 1)
        {
            index = n;
            name = name.Substring(0, hash);
        }
        foreach (GameObject go in ActiveObjects())
        {
            if (go.name == name && --index == 0) return go;
        }
        return null;
    }

    private static IEnumerable<GameObject> ActiveObjects()
    {
        var stack = new Stack<Transform>();
        GameObject[] roots = SceneManager.GetActiveScene().GetRootGameObjects();
        for (int i = roots.Length - 1; i >= 0; i--)
            if (roots[i] != null && roots[i].activeSelf) stack.Push(roots[i].transform);
        while (stack.Count > 0)
        {
            Transform t = stack.Pop();
            if (t == null) continue;
            yield return t.gameObject;
            for (int i = t.childCount - 1; i >= 0; i--)
            {
                Transform child = t.GetChild(i);
                if (child.gameObject.activeSelf) stack.Push(child);
            }
        }
    }

    // ---- show ----

    /// Every active object tree of the scene (roots whose name starts with '[' are the engine's
    /// hidden objects and are skipped), one object a line indented two spaces per depth: the name,
    /// then what a person would read there.
    public string Show()
    {
        var sb = new StringBuilder();
        foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
        {
            if (root == null || !root.activeSelf || root.name.StartsWith("[", StringComparison.Ordinal)) continue;
            ShowTree(root.transform, 0, sb);
        }
        return sb.ToString();
    }

    private static void ShowTree(Transform t, int depth, StringBuilder sb)
    {
        sb.Append(' ', depth * 2);
        sb.Append(t.gameObject.name);
        Describe(t.gameObject, sb);
        sb.Append('\n');
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            if (child.gameObject.activeSelf) ShowTree(child, depth + 1, sb);
        }
    }

    private static void Describe(GameObject go, StringBuilder sb)
    {
        foreach (Text text in go.GetComponents<Text>())
            if (text.enabled) sb.Append(" \"").Append(OneLine(text.text)).Append('"');
        foreach (Toggle toggle in go.GetComponents<Toggle>())
            sb.Append(toggle.isOn ? " [on]" : " [off]");
        foreach (Button button in go.GetComponents<Button>())
            sb.Append(button.enabled && button.interactable ? " (button)" : " (button, disabled)");
        foreach (Slider slider in go.GetComponents<Slider>())
            sb.Append(" value=").Append(slider.value.ToString("0.00", CultureInfo.InvariantCulture));
        foreach (Image image in go.GetComponents<Image>())
            if (image.enabled) AppendLook(sb, image.sprite, image.color);
        foreach (SpriteRenderer renderer in go.GetComponents<SpriteRenderer>())
            if (renderer.enabled) AppendLook(sb, renderer.sprite, renderer.color);
        foreach (CanvasGroup group in go.GetComponents<CanvasGroup>())
            if (group.enabled && group.alpha < 1f) sb.Append(" alpha=").Append(group.alpha.ToString("0.00", CultureInfo.InvariantCulture));
    }

    private static void AppendLook(StringBuilder sb, Sprite sprite, Color color)
    {
        sb.Append(" sprite=").Append(sprite != null ? sprite.name : "none");
        string hex = Hex(color.r) + Hex(color.g) + Hex(color.b) + Hex(color.a);
        if (hex != "FFFFFFFF") sb.Append(" color=#").Append(hex);
    }

    private static string Hex(float channel)
    {
        if (float.IsNaN(channel)) channel = 0;
        int v = (int)Math.Round(Math.Clamp(channel, 0f, 1f) * 255f);
        return v.ToString("X2", CultureInfo.InvariantCulture);
    }

    private static string OneLine(string s)
    {
        return (s ?? "").Replace("\r", "").Replace("\n", "\\n");
    }
}
