// Stand-in for the Input System's actions (UnityEngine.InputSystem: InputAction, CallbackContext, InputActionReference, InputActionProperty, InputBinding):
// enabled actions are evaluated at the start of each frame from the bound controls and raise performed.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    /// <summary>
    /// This stub lacks PassThrough, which the Input System defines. Any other value falls to
    /// Update's default branch, which performs on each change of value.
    /// </summary>
    public enum InputActionType { Value = 0, Button = 1 }
    /// <summary>
    /// The Input System's Disabled and Canceled phases are missing from this stub.
    /// </summary>
    public enum InputActionPhase { Waiting = 1, Started = 2, Performed = 3 }

    [Serializable]
    public struct InputBinding
    {
        [SerializeField] string m_Name, m_Path, m_Interactions, m_Processors, m_Groups;
        public InputBinding(string path, string action = null, string groups = null, string processors = null, string interactions = null, string name = null)
        { m_Path = path; m_Groups = groups; m_Processors = processors; m_Interactions = interactions; m_Name = name; }
        public string path { get => m_Path; set => m_Path = value; }
        public override string ToString() => m_Path ?? "";
    }

    [Serializable]
    public sealed class InputAction
    {
        [SerializeField] string m_Name;
        [SerializeField] InputActionType m_Type;
        [SerializeField] List<InputBinding> m_Bindings = new();

        [NonSerialized] bool m_Enabled, m_WasPressed, m_PressedThisFrame, m_ReleasedThisFrame;
        [NonSerialized] object m_LastValue;
        [NonSerialized] InputActionPhase m_Phase = InputActionPhase.Waiting;

        /// <summary>
        /// performed is the only event. The Input System's started and canceled events do not exist
        /// here, so the Started and Waiting phases are set without any callback.
        /// </summary>
        public event Action<CallbackContext> performed;

        public InputAction() : this(null) { }
        public InputAction(string name = null, InputActionType type = default, string binding = null, string interactions = null, string processors = null, string expectedControlType = null)
        {
            m_Name = name; m_Type = type;
            // Interactions and processors are stored with the binding but are never applied when
            // the action is evaluated. The Input System applies both.
            if (!string.IsNullOrEmpty(binding)) m_Bindings.Add(new InputBinding(binding, interactions: interactions, processors: processors));
        }

        public ReadOnlyArray<InputBinding> bindings => new ReadOnlyArray<InputBinding>(m_Bindings.ToArray());

        public void AddBinding(string path, string interactions = null, string processors = null, string groups = null)
            => m_Bindings.Add(new InputBinding(path, groups: groups, processors: processors, interactions: interactions));

        static readonly List<InputAction> active = new();
        const float PressPoint = 0.5f;

        public void Enable()
        {
            Input.EnsureHooked();
            if (m_Enabled) return;
            m_Enabled = true; m_Phase = InputActionPhase.Waiting; m_WasPressed = false; m_LastValue = null;
            active.Add(this);
        }

        public void Disable()
        {
            if (!m_Enabled) return;
            m_Enabled = false; m_Phase = InputActionPhase.Waiting;
            m_PressedThisFrame = m_ReleasedThisFrame = false;
            active.Remove(this);
        }

        // The control actuated the most among the bindings gives the action's value (float for buttons/axes, Vector2 for vectors).
        float Magnitude(out object value)
        {
            value = null; float best = 0f;
            foreach (var b in m_Bindings)
            {
                var c = InputDevice.Resolve(b.path);
                if (c == null) continue;
                object v = c.ReadValueAsObject();
                float m = c.EvaluateMagnitude();
                if (value == null || m > best) { value = v; best = m; }
            }
            return best;
        }

        public TValue ReadValue<TValue>() where TValue : struct
        {
            if (!m_Enabled) return default;
            float mag = Magnitude(out object v);
            return Convert<TValue>(v, mag);
        }

        internal static TValue Convert<TValue>(object v, float mag) where TValue : struct
        {
            if (v is TValue t) return t;
            object r = typeof(TValue) == typeof(float) ? mag
                : typeof(TValue) == typeof(bool) ? mag >= PressPoint
                : typeof(TValue) == typeof(double) ? (double)mag
                : typeof(TValue) == typeof(int) ? (int)Math.Round(mag)
                : typeof(TValue) == typeof(Vector3) && v is Vector2 v2 ? (Vector3)v2
                : null;
            return r is TValue tv ? tv : default;
        }

        void Raise(Action<CallbackContext> handler, InputActionPhase p)
        {
            m_Phase = p;
            if (handler == null) return;
            var ctx = new CallbackContext(this, p);
            foreach (Action<CallbackContext> h in handler.GetInvocationList())
            {
                try { h(ctx); } catch (Exception e) { Debug.LogException(e); }
            }
        }

        // After an engine reset the actions of the old objects stop being evaluated.
        internal static void DropAll()
        {
            foreach (var a in active) a.m_Enabled = false;
            active.Clear();
        }

        internal static void UpdateAll()
        {
            foreach (var a in active.ToArray()) if (a.m_Enabled) a.Update();
        }

        void Update()
        {
            float mag = Magnitude(out object value);
            bool pressed = mag >= PressPoint;
            m_PressedThisFrame = pressed && !m_WasPressed;
            m_ReleasedThisFrame = !pressed && m_WasPressed;
            bool changed = !Equals(value, m_LastValue);
            m_WasPressed = pressed;
            m_LastValue = value;
            bool running = m_Phase == InputActionPhase.Started || m_Phase == InputActionPhase.Performed;
            switch (m_Type)
            {
                case InputActionType.Button:
                    if (m_PressedThisFrame) { m_Phase = InputActionPhase.Started; Perform(); }
                    else if (m_ReleasedThisFrame && running) m_Phase = InputActionPhase.Waiting;
                    break;
                case InputActionType.Value:
                    if (mag > 0f)
                    {
                        if (!running) { m_Phase = InputActionPhase.Started; Perform(); }
                        else if (changed) Perform();
                    }
                    else if (running) m_Phase = InputActionPhase.Waiting;
                    break;
                default:
                    if (changed && value != null) { Perform(); m_Phase = InputActionPhase.Waiting; }
                    break;
            }
        }

        void Perform() => Raise(performed, InputActionPhase.Performed);

        public override string ToString() => (m_Name ?? "<Unnamed>") + (m_Bindings.Count > 0 ? "[" + string.Join(",", m_Bindings.ConvertAll(b => b.path)) + "]" : "");

        /// <summary>
        /// Only the action and phase are kept, and both are private. Unlike the Input System's
        /// CallbackContext, there is no ReadValue, action or phase member to read them with.
        /// </summary>
        public readonly struct CallbackContext
        {
            readonly InputAction m_Action;
            readonly InputActionPhase m_Phase;
            internal CallbackContext(InputAction action, InputActionPhase phase) { m_Action = action; m_Phase = phase; }
            public override string ToString() => $"action: {m_Action}\nphase: {m_Phase}";
        }
    }

    public class InputActionReference : ScriptableObject
    {
        [SerializeField] InputAction m_Action;
        public InputAction action => m_Action;
        public static implicit operator InputAction(InputActionReference reference) => reference?.action;
    }

    [Serializable]
    public struct InputActionProperty
    {
        [SerializeField] bool m_UseReference;
        [SerializeField] InputAction m_Action;
        [SerializeField] InputActionReference m_Reference;
        // Unity's deserializer gives a serialized field an (empty) action object; the first read does the same here.
        public InputAction action
        {
            get
            {
                if (m_UseReference) return m_Reference != null ? m_Reference.action : null;
                return m_Action ??= new InputAction();
            }
        }
    }
}

namespace UnityEngine.InputSystem.Utilities
{
    public readonly struct ReadOnlyArray<TValue> : IReadOnlyList<TValue>
    {
        readonly TValue[] m_Array;
        public ReadOnlyArray(TValue[] array) { m_Array = array ?? Array.Empty<TValue>(); }
        public int Count => m_Array?.Length ?? 0;
        public TValue this[int index] => m_Array[index];
        public IEnumerator<TValue> GetEnumerator() => ((IEnumerable<TValue>)(m_Array ?? Array.Empty<TValue>())).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
