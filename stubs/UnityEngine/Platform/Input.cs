// Stand-in for Unity's legacy Input, Touch and TouchPhase (UnityEngine input module): key/mouse/touch state fed by EngineHost, per-frame flags reset at frame end.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    /// <summary>
    /// Only fingerId, position, deltaPosition and phase exist here, while Unity's Touch also
    /// carries values such as tapCount, deltaTime and pressure.
    /// </summary>
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new(), down = new(), up = new(), pressOnce = new();
        /// <summary>
        /// The pointer starts at a fixed point and moves only by the deltas fed in through
        /// EngineHost, while Unity reads the real pointer position of the device.
        /// </summary>
        static Vector3 mousePos = new Vector3(960f, 540f, 0f);
        static Vector2 mouseDelta, scrollDelta;
        static Touch[] touches = Array.Empty<Touch>();
        static bool hooked;
        static int lastEndFrame;

        // Subscribes EndFrame (and the Input System's per-frame update) to the engine's frame events; re-subscribes,
        // starting from a clean state, when the frame counter shows the engine was reset since the last frame seen.
        internal static void EnsureHooked()
        {
            int fc = Time.frameCount;
            if (hooked && (fc == lastEndFrame || fc == lastEndFrame + 1)) return;
            if (hooked) { ClearState(); InputSystem.InputAction.DropAll(); }
            EngineHost.OnFrameEnd -= EndFrame;
            EngineHost.OnFrameEnd += EndFrame;
            EngineHost.OnFrameStart -= InputSystem.InputAction.UpdateAll;
            EngineHost.OnFrameStart += InputSystem.InputAction.UpdateAll;
            hooked = true;
            lastEndFrame = fc;
        }

        internal static void EndFrame()
        {
            lastEndFrame = Time.frameCount;
            down.Clear();
            up.Clear();
            foreach (var k in pressOnce) { held.Remove(k); up.Add(k); }
            pressOnce.Clear();
            mouseDelta = Vector2.zero;
            scrollDelta = Vector2.zero;
            touches = Array.Empty<Touch>();
        }

        internal static void ClearState()
        {
            held.Clear(); down.Clear(); up.Clear(); pressOnce.Clear();
            mousePos = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
            mouseDelta = scrollDelta = Vector2.zero;
            touches = Array.Empty<Touch>();
        }

        internal static void Press(KeyCode key) { EnsureHooked(); if (held.Add(key)) down.Add(key); pressOnce.Add(key); }
        internal static void Hold(KeyCode key, bool isDown)
        {
            EnsureHooked();
            pressOnce.Remove(key);
            if (isDown) { if (held.Add(key)) down.Add(key); }
            else if (held.Remove(key)) up.Add(key);
        }
        internal static void Move(float dx, float dy) { EnsureHooked(); mousePos += new Vector3(dx, dy, 0f); mouseDelta += new Vector2(dx, dy); }
        internal static void AddScroll(float delta) { EnsureHooked(); scrollDelta += new Vector2(0f, delta); }
        internal static void SetTouches(Touch[] t) { EnsureHooked(); touches = t ?? Array.Empty<Touch>(); }
        internal static Vector2 MouseDelta { get { EnsureHooked(); return mouseDelta; } }

        public static bool GetKey(KeyCode key) { EnsureHooked(); return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { EnsureHooked(); return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { EnsureHooked(); return up.Contains(key); }
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        public static bool anyKey { get { EnsureHooked(); return held.Count > 0; } }
        public static Vector3 mousePosition { get { EnsureHooked(); return mousePos; } }
        public static Vector2 mouseScrollDelta { get { EnsureHooked(); return scrollDelta; } }
        public static int touchCount { get { EnsureHooked(); return touches.Length; } }
        public static Touch GetTouch(int index)
        {
            EnsureHooked();
            if (index < 0 || index >= touches.Length) throw new ArgumentException("Index out of bounds.");
            return touches[index];
        }
    }
}
