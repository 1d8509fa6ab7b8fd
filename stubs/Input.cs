// Stand-in for UnityEngine's Input, Screen and Time: values the start sets, read by the game through the usual API.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow
    }

    public static class Screen
    {
        public static int width = 1280, height = 720;
    }

    public static class Time
    {
        public static float deltaTime = 1f / 60f;
        public static float timeScale = 1f;
        // Scaled seconds since the start; the engine adds deltaTime * timeScale after each frame.
        public static float time { get => (float)Engine.clock; set => Engine.clock = value; }
    }

    public static class Input
    {
        // Screen coordinates in pixels, y up.
        public static Vector3 mousePosition { get; set; }

        static bool held, heldBefore, down, up;
        static float scroll, pendingScroll;
        static Vector3 lastMouse;
        static List<(EventType type, Vector3 at)> pending = new List<(EventType, Vector3)>();
        static List<KeyCode> pendingKeys = new List<KeyCode>(), keys = new List<KeyCode>();

        // Button 0 held or not from now on; the change shows in the next frame.
        public static void SetMouseButton(bool isHeld)
        {
            if (isHeld == held) return;
            held = isHeld;
            pending.Add((isHeld ? EventType.MouseDown : EventType.MouseUp, mousePosition));
        }

        public static void Scroll(float delta)
        {
            pendingScroll += delta;
            pending.Add((EventType.ScrollWheel, mousePosition));
        }

        // Down (and held) in the next frame only.
        public static void PressKey(KeyCode key)
        {
            pendingKeys.Add(key);
            pending.Add((EventType.KeyDown, mousePosition));
        }

        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);

        public static float GetAxis(string axisName)
        {
            if (axisName == "Mouse ScrollWheel") return scroll;
            throw new ArgumentException("Input Axis " + axisName + " is not setup.");
        }

        internal static Vector2 GuiMouse(Vector3 p) => new Vector2(p.x, Screen.height - p.y);

        // Takes what the start queued since the last frame and turns it into this frame's edges and GUI events.
        internal static List<Event> BeginFrame()
        {
            down = pending.Any(e => e.type == EventType.MouseDown);
            up = pending.Any(e => e.type == EventType.MouseUp);
            scroll = pendingScroll;
            keys = pendingKeys;
            List<Event> events = pending.Select(e => new Event(e.type, GuiMouse(e.at))).ToList();
            if (heldBefore && !down && mousePosition != lastMouse)
                events.Insert(0, new Event(EventType.MouseDrag, GuiMouse(mousePosition)));
            pending = new List<(EventType, Vector3)>();
            pendingKeys = new List<KeyCode>();
            pendingScroll = 0;
            return events;
        }

        internal static void EndFrame()
        {
            heldBefore = held;
            lastMouse = mousePosition;
            down = up = false;
            scroll = 0;
            keys = new List<KeyCode>();
        }

        internal static void Reset()
        {
            mousePosition = lastMouse = Vector3.zero;
            held = heldBefore = false;
            pending.Clear();
            pendingKeys.Clear();
            pendingScroll = 0;
            EndFrame();
        }
    }
}
