// Stand-in of Unity's rendering types for running the game's scripts headless: blank textures, sprites with their
// documented geometry, renderers, an orthographic Camera and ParticleSystem settings; nothing is drawn.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector4 : IEquatable<Vector4>
    {
        public float x, y, z, w;

        public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Vector4 zero => new Vector4(0f, 0f, 0f, 0f);

        public bool Equals(Vector4 other) => x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z) && w.Equals(other.w);
        public override bool Equals(object other) => other is Vector4 v && Equals(v);
        public override int GetHashCode() => HashCode.Combine(x, y, z, w);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
    }

    // A blank texture: only its size.
    public class Texture2D : Object
    {
        public int width { get; private set; }
        public int height { get; private set; }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        // In pixels from the rect's bottom-left corner, as Unity reports it.
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        // Left, bottom, right, top, in pixels.
        public Vector4 border { get; private set; }

        Sprite() { }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f, 0, 0, Vector4.zero); }

        // pivot is normalized (0..1 of the rect), as Unity takes it.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, int meshType, Vector4 border)
        {
            if (texture == null) throw new ArgumentNullException(nameof(texture));
            if (pixelsPerUnit <= 0f) pixelsPerUnit = 100f;
            return new Sprite
            {
                texture = texture,
                rect = rect,
                pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                pixelsPerUnit = pixelsPerUnit,
                border = border,
            };
        }

        // Local bounds in world units: the rect's size, centered relative to the pivot.
        public Bounds bounds
        {
            get
            {
                Vector3 size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
                Vector3 center = new Vector3((rect.width / 2f - pivot.x) / pixelsPerUnit, (rect.height / 2f - pivot.y) / pixelsPerUnit, 0f);
                return new Bounds(center, size);
            }
        }
    }

    public class Renderer : Component
    {
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public bool flipX;

        // World bounds of the sprite under the transform's position and scale (rotation ignored).
        public override Bounds bounds
        {
            get
            {
                if (sprite == null) return new Bounds(transform.position, Vector3.zero);
                Bounds local = sprite.bounds;
                Vector3 s = transform.lossyScale;
                float cx = flipX ? -local.center.x : local.center.x;
                Vector3 center = transform.position + new Vector3(cx * s.x, local.center.y * s.y, local.center.z * s.z);
                Vector3 size = new Vector3(local.size.x * Math.Abs(s.x), local.size.y * Math.Abs(s.y), local.size.z * Math.Abs(s.z));
                return new Bounds(center, size);
            }
        }
    }

    // Always orthographic here: the game is 2D.
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);

        public float aspect { get { return Screen.height == 0 ? 1f : (float)Screen.width / Screen.height; } }

        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                    if (c.enabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 p = transform.position;
            return new Vector3(p.x + (v.x - 0.5f) * 2f * orthographicSize * aspect, p.y + (v.y - 0.5f) * 2f * orthographicSize, p.z + v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            return ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));
        }
    }

    public enum ParticleSystemStopAction { None, Disable, Destroy, Callback }

    // Plays from the start for its duration; a system that doesn't loop then takes its stop action.
    public class ParticleSystem : Component, IEngineTick
    {
        float durationValue = 5f;
        bool loopValue = true;
        ParticleSystemStopAction stopActionValue;
        float elapsed;

        public MainModule main { get { return new MainModule(this); } }

        // Like Unity's, a handle on the system: setting through a copy changes the system.
        public struct MainModule
        {
            readonly ParticleSystem system;

            internal MainModule(ParticleSystem system) { this.system = system; }

            public float duration { get { return system.durationValue; } set { system.durationValue = value; } }
            public bool loop { get { return system.loopValue; } set { system.loopValue = value; } }
            public ParticleSystemStopAction stopAction { get { return system.stopActionValue; } set { system.stopActionValue = value; } }
        }

        internal override void AfterClone() { elapsed = 0f; }

        void IEngineTick.EngineTick(float deltaTime)
        {
            if (loopValue || elapsed > durationValue) return;
            elapsed += deltaTime;
            if (elapsed <= durationValue) return;
            if (stopActionValue == ParticleSystemStopAction.Destroy) Destroy(gameObject);
            else if (stopActionValue == ParticleSystemStopAction.Disable) gameObject.SetActive(false);
        }
    }
}
