/*
 * Builds scene objects and cached placeholder assets for the scene builders. Obj makes a
 * GameObject with the given components and an optional parent, and the UI, text, image and button
 * helpers layer on it by adding a RectTransform first. Art and Sound keep one asset per key in
 * static dictionaries, so every builder asking for the same placeholder gets the same object.
 * Prefab passes a creation callback to Runtime.Prefab, and Effect uses it to configure a
 * ParticleSystem.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// Helpers the scene builders share: objects, blank placeholder art and sound named for what they
// stand for, UI elements and prefabs.
public static class Make
{
    /// <summary>
    /// Keyed by name plus size, so Art("Aurora", 25, 6) is stored under "Aurora@25x6" and is a
    /// separate sprite from Art("Aurora").
    /// </summary>
    static readonly Dictionary<string, Sprite> art = new Dictionary<string, Sprite>();
    static readonly Dictionary<string, AudioClip> sounds = new Dictionary<string, AudioClip>();

    public static GameObject Obj(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name, components);
        // With worldPositionStays false, the object keeps its local values under the new parent,
        // so a fresh object sits at the parent's origin.
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    public static GameObject Obj(string name, Transform parent, Vector3 localPosition, params Type[] components)
    {
        GameObject go = Obj(name, parent, components);
        // Set after parenting, so the position is relative to the parent, or world space when the
        // parent is null.
        go.transform.localPosition = localPosition;
        return go;
    }

    // Everything made inside is a prefab: a template outside the scene.
    public static GameObject Prefab(string name, Action<GameObject> fill, params Type[] components)
    {
        return Runtime.Prefab(() =>
        {
            GameObject go = Obj(name, null, components);
            // A null fill gives a prefab with only the listed components.
            fill?.Invoke(go);
            return go;
        });
    }

    // A particle effect: a burst destroys itself after its duration; a looping one plays until its owner ends it.
    public static GameObject Effect(string name, float duration = 1f, bool loop = false)
    {
        return Prefab(name, go =>
        {
            ParticleSystem.MainModule main = go.GetComponent<ParticleSystem>().main;
            main.duration = duration;
            main.loop = loop;
            main.stopAction = ParticleSystemStopAction.Destroy;
        }, typeof(ParticleSystem));
    }

    // A blank sprite of the given size in world units (100 pixels a unit), pivot in the centre.
    public static Sprite Art(string name, float width = 1f, float height = 1f)
    {
        string key = name + "@" + width + "x" + height;
        if (!art.TryGetValue(key, out Sprite sprite))
        {
            // One unit is 100 pixels and each side is at least 1: a width of 1 gives 100 pixels,
            // and 0.004 rounds to 0, so it becomes 1.
            int w = Math.Max(1, (int)Math.Round(width * 100)), h = Math.Max(1, (int)Math.Round(height * 100));
            sprite = Sprite.Create(new Texture2D(w, h), new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            art[key] = sprite;
        }
        return sprite;
    }

    public static Sprite[] Arts(string name, int count, float width = 1f, float height = 1f)
    {
        var list = new Sprite[count];
        // Names run name0 to name(count-1), so Arts("Hat", 3) gives Hat0, Hat1 and Hat2; a count
        // of 0 gives an empty array.
        for (int i = 0; i < count; i++) list[i] = Art(name + i, width, height);
        return list;
    }

    public static SpriteRenderer Drawn(GameObject go, string name, float width = 1f, float height = 1f)
    {
        SpriteRenderer r = go.GetComponent<SpriteRenderer>() ?? go.AddComponent<SpriteRenderer>();
        r.sprite = Art(name, width, height);
        return r;
    }

    public static AudioClip Sound(string name, float seconds = 0.5f)
    {
        if (!sounds.TryGetValue(name, out AudioClip clip))
        {
            // A mono clip at 44100 Hz, so 60 seconds is 2,646,000 samples. The cache key is the
            // name only, so the length from the first call is kept for later calls with that name.
            clip = AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
            sounds[name] = clip;
        }
        return clip;
    }

    public static BoxCollider2D Box(GameObject go, float width, float height, bool trigger = false)
    {
        var box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
        return box;
    }

    public static Animator Animated(GameObject go, RuntimeAnimatorController controller)
    {
        Animator a = go.GetComponent<Animator>() ?? go.AddComponent<Animator>();
        a.runtimeAnimatorController = controller;
        return a;
    }

    public static GameObject Ui(string name, Transform parent, params Type[] components)
    {
        // The caller's types come first, and RectTransform is added last so every UI object gets
        // one.
        var list = new List<Type>(components) { typeof(RectTransform) };
        return Obj(name, parent, list.ToArray());
    }

    public static TextMeshProUGUI Text(string name, Transform parent, string text = "")
    {
        var t = Ui(name, parent).AddComponent<TextMeshProUGUI>();
        t.text = text;
        return t;
    }

    public static Image Image(string name, Transform parent, string artName = null)
    {
        var image = Ui(name, parent).AddComponent<Image>();
        if (artName != null) image.sprite = Art(artName);
        return image;
    }

    // A button as the scene wires it: its onClick entries run in order.
    public static Button Button(string name, Transform parent, params UnityAction[] onClick)
    {
        GameObject go = Ui(name, parent);
        // The button's sprite is the placeholder named after the button itself.
        go.AddComponent<Image>().sprite = Art(name);
        var button = go.AddComponent<Button>();
        // Null actions are skipped, and the rest are added in the order given.
        foreach (UnityAction a in onClick) if (a != null) UnityEventTools.AddPersistentListener(button.onClick, a);
        return button;
    }
}
