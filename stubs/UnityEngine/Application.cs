// Stand-in of Unity's Application, Screen and Input: values the host sets, no device behind them.
using System;

namespace UnityEngine
{
    public static class Application
    {
        public static int targetFrameRate = -1;
        public static string persistentDataPath;
        public static event Action quitting;
        internal static void RaiseQuitting() { quitting?.Invoke(); }
    }

    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
    }

    public static class Input
    {
        static readonly bool[] held = new bool[3];
        static readonly int[] upFrame = { -1, -1, -1 };
        static readonly int[] downFrame = { -1, -1, -1 };
        public static Vector3 mousePosition;

        public static bool GetMouseButton(int button) { return held[button]; }
        public static bool GetMouseButtonDown(int button) { return downFrame[button] == Time.frameCount; }
        public static bool GetMouseButtonUp(int button) { return upFrame[button] == Time.frameCount; }

        // The host presses and lifts fingers; a change is seen from the next frame on.
        public static void SetButton(int button, bool down)
        {
            if (held[button] == down) return;
            held[button] = down;
            if (down) downFrame[button] = Time.frameCount + 1; else upFrame[button] = Time.frameCount + 1;
        }

        public static void SetPointer(float x, float y) { mousePosition = new Vector3(x * Screen.width, y * Screen.height, 0f); }
    }
}
