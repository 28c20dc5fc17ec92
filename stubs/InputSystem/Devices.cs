// Stand-in for the Input System's devices and controls (UnityEngine.InputSystem: Keyboard, Mouse, Key, controls): they read the legacy Input state the host feeds.
using System;
using System.Collections.Generic;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    public enum Key
    {
        None, Space, Enter, Tab, Backquote, Quote, Semicolon, Comma, Period, Slash, Backslash, LeftBracket, RightBracket, Minus, Equals,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Digit1, Digit2, Digit3, Digit4, Digit5, Digit6, Digit7, Digit8, Digit9, Digit0,
        LeftShift, RightShift, LeftAlt, RightAlt, LeftCtrl, RightCtrl, LeftMeta, RightMeta, ContextMenu, Escape,
        LeftArrow, RightArrow, UpArrow, DownArrow, Backspace, PageDown, PageUp, Home, End, Insert, Delete, CapsLock, NumLock, PrintScreen, ScrollLock, Pause,
        NumpadEnter, NumpadDivide, NumpadMultiply, NumpadPlus, NumpadMinus, NumpadPeriod, NumpadEquals,
        Numpad0, Numpad1, Numpad2, Numpad3, Numpad4, Numpad5, Numpad6, Numpad7, Numpad8, Numpad9,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
    }

    public abstract class InputControl
    {
        public string name { get; internal set; }
        public InputDevice device { get; internal set; }
        public string path => device == null ? "/" + name : "/" + device.name + "/" + name;
        public abstract object ReadValueAsObject();
        public virtual float EvaluateMagnitude() => ReadValueAsObject() switch { float f => Math.Abs(f), Vector2 v => v.magnitude, _ => 0f };
        public override string ToString() => path;
    }

    public abstract class InputDevice : InputControl
    {
        readonly Dictionary<string, InputControl> children = new(StringComparer.OrdinalIgnoreCase);
        public override object ReadValueAsObject() => null;
        internal T Add<T>(string controlName, T c) where T : InputControl { c.name = controlName; c.device = this; children[controlName] = c; return c; }
        internal virtual InputControl FindControl(string controlPath) => children.TryGetValue(controlPath, out var c) ? c : null;

        // "<Keyboard>/v", "<Mouse>/delta/x", "/Mouse/rightButton"
        internal static InputControl Resolve(string bindingPath)
        {
            if (string.IsNullOrEmpty(bindingPath)) return null;
            string p = bindingPath.TrimStart('/'), dev, rest;
            if (p.StartsWith("<")) { int e = p.IndexOf('>'); if (e < 0) return null; dev = p.Substring(1, e - 1); rest = p.Substring(e + 1).TrimStart('/'); }
            else { int s = p.IndexOf('/'); if (s < 0) return null; dev = p.Substring(0, s); rest = p.Substring(s + 1); }
            // Only the Keyboard layout and the Mouse or Pointer layouts resolve, with Pointer
            // mapped to the mouse. Any other device path binds to nothing here, while the Input
            // System resolves every layout it knows.
            InputDevice d = dev.ToLowerInvariant() switch { "keyboard" => Keyboard.current, "mouse" or "pointer" => Mouse.current, _ => null };
            return d?.FindControl(rest);
        }
    }

    public class Keyboard : InputDevice
    {
        /// <summary>
        /// Keys can be reached only through binding paths or anyKey. The Input System's Keyboard
        /// also has a property for each key and a Key indexer, and this stub has neither.
        /// </summary>
        public static Keyboard current { get; } = new Keyboard();
        Keyboard()
        {
            name = "Keyboard";
            foreach (Key k in Enum.GetValues(typeof(Key)))
                if (k != Key.None) Add(ControlName(k), new ButtonControl(ToKeyCode(k)));
        }
        public ButtonControl anyKey => new AnyKeyControl { name = "anyKey", device = this };

        static string ControlName(Key k)
        {
            string n = k.ToString();
            if (n.StartsWith("Digit")) return n.Substring(5);
            return char.ToLowerInvariant(n[0]) + n.Substring(1);
        }

        internal static KeyCode ToKeyCode(Key k) => k switch
        {
            Key.Enter => KeyCode.Return, Key.Backquote => KeyCode.BackQuote, Key.LeftCtrl => KeyCode.LeftControl, Key.RightCtrl => KeyCode.RightControl,
            Key.LeftMeta => KeyCode.LeftCommand, Key.RightMeta => KeyCode.RightCommand, Key.ContextMenu => KeyCode.Menu, Key.NumLock => KeyCode.Numlock,
            Key.PrintScreen => KeyCode.Print, >= Key.Digit1 and <= Key.Digit9 => KeyCode.Alpha1 + (k - Key.Digit1), Key.Digit0 => KeyCode.Alpha0,
            >= Key.Numpad0 and <= Key.Numpad9 => KeyCode.Keypad0 + (k - Key.Numpad0),
            _ => Enum.TryParse(k.ToString().Replace("Numpad", "Keypad"), out KeyCode kc) ? kc : KeyCode.None,
        };

        internal override InputControl FindControl(string controlPath)
        {
            var c = base.FindControl(controlPath);
            if (c != null) return c;
            return controlPath.ToLowerInvariant() switch
            {
                "shift" => new AnyKeyControl(KeyCode.LeftShift, KeyCode.RightShift) { name = "shift", device = this },
                "ctrl" => new AnyKeyControl(KeyCode.LeftControl, KeyCode.RightControl) { name = "ctrl", device = this },
                "alt" => new AnyKeyControl(KeyCode.LeftAlt, KeyCode.RightAlt) { name = "alt", device = this },
                "anykey" => anyKey,
                _ => null,
            };
        }
    }

    public class Mouse : InputDevice
    {
        public static Mouse current { get; } = new Mouse();
        /// <summary>
        /// Only rightButton and scroll are exposed as properties. The other mouse controls can be
        /// reached only through binding paths, unlike the Input System's Mouse, which exposes them
        /// all.
        /// </summary>
        public ButtonControl rightButton { get; }
        public Vector2Control scroll { get; }
        Mouse()
        {
            name = "Mouse";
            Add("leftButton", new ButtonControl(KeyCode.Mouse0));
            rightButton = Add("rightButton", new ButtonControl(KeyCode.Mouse1));
            Add("middleButton", new ButtonControl(KeyCode.Mouse2));
            Add("forwardButton", new ButtonControl(KeyCode.Mouse4));
            Add("backButton", new ButtonControl(KeyCode.Mouse3));
            Add("press", new ButtonControl(KeyCode.Mouse0));
            AddVector("position", () => Input.mousePosition);
            AddVector("delta", () => Input.MouseDelta);
            scroll = AddVector("scroll", () => Input.mouseScrollDelta);
        }
        Vector2Control AddVector(string n, Func<Vector2> read)
        {
            var v = Add(n, new Vector2Control(read));
            Add(n + "/x", v.x); Add(n + "/y", v.y);
            return v;
        }
    }
}

namespace UnityEngine.InputSystem.Controls
{
    public class AxisControl : InputControl
    {
        readonly Func<float> read;
        internal AxisControl(Func<float> read) { this.read = read; }
        public float ReadValue() => read();
        public override object ReadValueAsObject() => ReadValue();
    }

    public class ButtonControl : InputControl
    {
        internal readonly KeyCode key;
        internal ButtonControl(KeyCode key) { this.key = key; }
        /// <summary>
        /// isPressed, read straight from the legacy Input key state, is the only button state.
        /// wasPressedThisFrame and wasReleasedThisFrame, found on the Input System's ButtonControl,
        /// do not exist here.
        /// </summary>
        public virtual bool isPressed => Input.GetKey(key);
        public float ReadValue() => isPressed ? 1f : 0f;
        public override object ReadValueAsObject() => ReadValue();
    }

    internal sealed class AnyKeyControl : ButtonControl
    {
        readonly KeyCode[] keys;
        internal AnyKeyControl(params KeyCode[] keys) : base(KeyCode.None) { this.keys = keys; }
        public override bool isPressed => keys.Length == 0 ? Input.anyKey : Array.Exists(keys, Input.GetKey);
    }

    public class Vector2Control : InputControl
    {
        readonly Func<Vector2> read;
        public AxisControl x { get; }
        public AxisControl y { get; }
        internal Vector2Control(Func<Vector2> read) { this.read = read; x = new AxisControl(() => read().x); y = new AxisControl(() => read().y); }
        public Vector2 ReadValue() => read();
        public override object ReadValueAsObject() => ReadValue();
    }
}
