/*
 * Sets up and drives a run of the game from text commands. The static constructor snapshots the
 * game assembly's writable static fields, and Start restores them so each run starts from that
 * state. Start then loads Splash. Execute then handles one line at a time. Quitting is the shared
 * stop flag: once set, Wait stops stepping frames and a second quit does not call Runtime.Quit
 * again. Click relies on Covered and Walk to skip a button hidden behind a later full-screen
 * graphic.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// Does Unity's part: registers the game's scenes, loads the first, steps frames at 60 a second and
// turns a player's typed commands into taps, touches and waits.
public static class GameHost
{
    public static bool Quitting { get; private set; }

    // The game's static fields as a new process has them, so a start in the same process begins afresh.
    static readonly List<(FieldInfo field, object value)> firstStatics = new List<(FieldInfo, object)>();

    static GameHost()
    {
        // The snapshot is taken once, when GameHost is first used. Constants and readonly fields
        // are skipped because they are not reassigned. Open generic types are skipped because
        // their statics cannot be read without type arguments.
        foreach (Type type in typeof(GameController).Assembly.GetTypes())
            foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.IsLiteral && !f.IsInitOnly && !type.IsGenericTypeDefinition) firstStatics.Add((f, Copy(f.GetValue(null))));
    }

    /// <summary>
    /// Only arrays are cloned (shallowly). Any other value, reference types included, is stored and
    /// restored as the same object.
    /// </summary>
    static object Copy(object value) { return value is Array a ? a.Clone() : value; }

    public static void ResetStatics()
    {
        // Cloning again on each restore keeps the stored array untouched by whatever the next run
        // writes into it.
        foreach (var (field, value) in firstStatics) field.SetValue(null, Copy(value));
    }

    public static void Start(string dataFolder)
    {
        Runtime.Reset();
        ResetStatics();
        Quitting = false;
        Application.persistentDataPath = dataFolder;
        Screen.width = 1920;
        Screen.height = 1080;
        Runtime.RegisterScene("Splash", () => Scenes.Splash(true));
        Runtime.RegisterScene("Loading", () => Scenes.Splash(false));
        Runtime.RegisterScene("MainScene", MainScene.Build);
        Runtime.LoadScene("Splash");
    }

    public static void Wait(float seconds)
    {
        // At 60 frames a second, "wait 0.5" steps 30 frames. A wait under half a frame rounds to
        // 0, and a negative wait steps nothing.
        int frames = (int)Math.Round(seconds / Runtime.FrameTime);
        for (int i = 0; i < frames && !Quitting; i++) Runtime.Step();
    }

    public static string Execute(string line)
    {
        // Only spaces separate words. Extra words after a command's arguments are ignored.
        string[] word = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (word.Length == 0) return "";
        try
        {
            switch (word[0])
            {
                case "click": return Click(word[1]);
                case "down": Input.SetButton(int.Parse(word[1]), true); return "";
                case "up": Input.SetButton(int.Parse(word[1]), false); return "";
                case "pointer": Input.SetPointer(Number(word[1]), Number(word[2])); return "";
                case "wait": Wait(Number(word[1])); return "";
                case "show": return Show();
                case "quit":
                    if (!Quitting) Runtime.Quit();
                    Quitting = true;
                    return "";
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is OverflowException)
        {
        }
        return "error: cannot read '" + line.Trim() + "'\n";
    }

    static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    static string Click(string name)
    {
        // The first matching button wins, so with two usable buttons of the same name only one is
        // clicked. onClick is invoked directly, without a pointer event.
        foreach (Button b in UnityEngine.Object.FindObjectsOfType<Button>())
            if (b.name == name && b.isActiveAndEnabled && b.interactable && !Covered(b))
            {
                b.onClick.Invoke();
                return "";
            }
        return "error: no active button " + name + "\n";
    }

    // Unity's UI draws and hit-tests in hierarchy order: a full-screen graphic that takes taps and is
    // drawn after the button (an open box's backdrop) catches the tap instead.
    static bool Covered(Button button)
    {
        // A graphic outside the button's root is not in this list, so IndexOf gives -1 and it
        // never counts as covering.
        var order = new List<Transform>();
        Walk(button.transform.root, order);
        int at = order.IndexOf(button.transform);
        foreach (Graphic g in UnityEngine.Object.FindObjectsOfType<Graphic>())
            if (g.isActiveAndEnabled && g.raycastTarget && g.transform is RectTransform r
                && r.sizeDelta.x >= Screen.width && r.sizeDelta.y >= Screen.height && order.IndexOf(g.transform) > at)
                return true;
        return false;
    }

    static void Walk(Transform t, List<Transform> order)
    {
        order.Add(t);
        foreach (Transform child in t) Walk(child, order);
    }

    // The screen: each active menu panel, then each active text element.
    public static string Show()
    {
        var screen = new StringBuilder();
        foreach (UI_Menu panel in UnityEngine.Object.FindObjectsOfType<UI_Menu>()) screen.AppendLine("[" + panel.name + "]");
        foreach (TextMeshProUGUI text in UnityEngine.Object.FindObjectsOfType<TextMeshProUGUI>())
            if (text.isActiveAndEnabled) screen.AppendLine(text.name + ": " + text.text);
        return screen.ToString();
    }
}
