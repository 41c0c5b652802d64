// Stand-in of Unity's UI (uGUI, TextMeshPro, UnityEvent) for running the game's scripts headless: the state the
// scripts set and read, and button events the host invokes; nothing is drawn or hit-tested.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> persistent = new List<UnityAction>();
        List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { if (call != null) listeners.Add(call); }
        // Removes the listeners added from code; the calls wired in the scene stay, as in Unity.
        public void RemoveAllListeners() { listeners.Clear(); }

        // Listeners added or removed while invoking take effect from the next Invoke.
        public void Invoke()
        {
            foreach (UnityAction call in persistent.ToArray()) call();
            foreach (UnityAction call in listeners.ToArray()) call();
        }

        internal void AddPersistent(UnityAction call) { persistent.Add(call); }

        internal void CopyListenersFrom(UnityEvent other)
        {
            persistent = new List<UnityAction>(other.persistent);
            listeners = new List<UnityAction>(other.listeners);
        }
    }

    // The scene's own onClick entries, which the host wires as Unity's editor would.
    public static class UnityEventTools
    {
        public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call) { unityEvent.AddPersistent(call); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        float fill = 1f;

        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }

        // Sizes the RectTransform to the sprite's pixel size (at the reference 100 pixels per unit).
        public void SetNativeSize()
        {
            if (sprite == null || !(transform is RectTransform rt)) return;
            float scale = 100f / sprite.pixelsPerUnit;
            rt.sizeDelta = new Vector2(sprite.rect.width * scale, sprite.rect.height * scale);
        }
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent { }

        ButtonClickedEvent onClickValue = new ButtonClickedEvent();
        Image imageValue;
        bool imageSet;

        public bool interactable = true;

        public ButtonClickedEvent onClick { get { return onClickValue; } set { onClickValue = value; } }

        // The button's target graphic: the Image on its object unless one was assigned.
        public Image image
        {
            get { return imageSet ? imageValue : GetComponent<Image>(); }
            set { imageValue = value; imageSet = true; }
        }

        internal override void AfterClone()
        {
            var copy = new ButtonClickedEvent();
            if (onClickValue != null) copy.CopyListenersFrom(onClickValue);
            onClickValue = copy;
        }
    }
}

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text = "";
    }
}

// The game's scripts import these namespaces without using any of their types.
namespace UnityEngine.EventSystems
{
    internal static class NamespacePlaceholder { }
}

namespace UnityEngine.SocialPlatforms
{
    internal static class NamespacePlaceholder { }
}
