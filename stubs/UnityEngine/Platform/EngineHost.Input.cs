// Stand-in for the user's keyboard, mouse and touch screen (partial EngineHost, host API): feeds UnityEngine.Input and the Input System stand-in.
namespace UnityEngine
{
    public static partial class EngineHost
    {
        // Down during the next frame (GetKeyDown and GetKey true), released after it (GetKeyUp true the frame after).
        public static void PressKey(KeyCode key) => Input.Press(key);
        public static void MoveMouse(float dx, float dy) => Input.Move(dx, dy);
        public static void SetMouseButton(int button, bool down) => Input.Hold(KeyCode.Mouse0 + button, down);
        public static void Scroll(float delta) => Input.AddScroll(delta);
        // Touches seen by Input.touchCount/GetTouch during the next frame only.
        public static void SetTouches(params Touch[] touches) => Input.SetTouches(touches);
        public static void ResetInput() { Input.EnsureHooked(); Input.ClearState(); }

        // Left button down for one frame, then moved by (dx, dy) spread over `frames` frames, then released: frames + 2 frames run.
        public static void Drag(float dx, float dy, int frames = 10)
        {
            if (frames < 1) frames = 1;
            SetMouseButton(0, true);
            Frame();
            for (int i = 0; i < frames; i++) { MoveMouse(dx / frames, dy / frames); Frame(); }
            SetMouseButton(0, false);
            Frame();
        }
    }
}
