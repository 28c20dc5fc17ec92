// Stand-in for Unity's UnityEvent family (UnityEngine.Events): runtime listeners plus serialized persistent calls invoked by reflection.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public enum PersistentListenerMode { EventDefined = 0, Void = 1, Object = 2, Int = 3, Float = 4, String = 5, Bool = 6 }

    // One inspector-wired call; serialized so cloning copies it and remaps target/objectArgument into the clone.
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public Object objectArgument;
        public string stringArgument;
        public float floatArgument;
        public int intArgument;
        public bool boolArgument;
        public PersistentListenerMode argumentMode;
        [NonSerialized] internal MethodInfo method;

        internal object[] Args(object[] eventArgs) => argumentMode switch
        {
            PersistentListenerMode.EventDefined => eventArgs,
            PersistentListenerMode.Void => null,
            PersistentListenerMode.Object => new object[] { objectArgument },
            PersistentListenerMode.Int => new object[] { intArgument },
            PersistentListenerMode.Float => new object[] { floatArgument },
            PersistentListenerMode.String => new object[] { stringArgument },
            _ => new object[] { boolArgument },
        };
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] private List<Delegate> m_RuntimeCalls = new List<Delegate>();

        private List<PersistentCall> Persistent => m_PersistentCalls ??= new List<PersistentCall>();
        private List<Delegate> Runtime => m_RuntimeCalls ??= new List<Delegate>();
        private protected abstract Type[] ArgTypes { get; }

        private protected void AddCall(Delegate d) { if (d != null) Runtime.Add(d); }
        private protected void RemoveCall(Delegate d) { if (d != null) Runtime.RemoveAll(x => x.Equals(d)); }
        private protected Delegate[] Snapshot() => m_RuntimeCalls == null || m_RuntimeCalls.Count == 0 ? Array.Empty<Delegate>() : m_RuntimeCalls.ToArray();
        public void RemoveAllListeners() => Runtime.Clear();

        // Host API: wires a call the way Unity's inspector does. argument null = the event's own arguments
        // (when the method takes them) or no arguments; otherwise an Object, int, float, string or bool constant.
        public void AddPersistentListener(Object target, string methodName, object argument = null)
        {
            if (ReferenceEquals(target, null)) throw new ArgumentNullException(nameof(target));
            var c = new PersistentCall { target = target, methodName = methodName };
            switch (argument)
            {
                case null: c.argumentMode = ArgTypes.Length > 0 && Resolve(target.GetType(), methodName, PersistentListenerMode.EventDefined, null) != null ? PersistentListenerMode.EventDefined : PersistentListenerMode.Void; break;
                case Object o: c.argumentMode = PersistentListenerMode.Object; c.objectArgument = o; break;
                case int i: c.argumentMode = PersistentListenerMode.Int; c.intArgument = i; c.floatArgument = i; break;
                case float f: c.argumentMode = PersistentListenerMode.Float; c.floatArgument = f; break;
                case double d: c.argumentMode = PersistentListenerMode.Float; c.floatArgument = (float)d; break;
                case string s: c.argumentMode = PersistentListenerMode.String; c.stringArgument = s; break;
                case bool b: c.argumentMode = PersistentListenerMode.Bool; c.boolArgument = b; break;
                default: throw new ArgumentException("Unsupported persistent argument type " + argument.GetType().Name);
            }
            if (c.argumentMode == PersistentListenerMode.Int && Resolve(target.GetType(), methodName, PersistentListenerMode.Int, null) == null) c.argumentMode = PersistentListenerMode.Float;
            c.method = Resolve(target.GetType(), methodName, c.argumentMode, c.objectArgument?.GetType())
                ?? throw new MissingMethodException($"{target.GetType().Name} has no method '{methodName}' callable from {GetType().Name} with argument {argument ?? "(none)"}");
            Persistent.Add(c);
        }

        private MethodInfo Resolve(Type type, string name, PersistentListenerMode mode, Type objType)
        {
            Type[] want = mode switch { PersistentListenerMode.EventDefined => ArgTypes, PersistentListenerMode.Void => Type.EmptyTypes, PersistentListenerMode.Int => new[] { typeof(int) }, PersistentListenerMode.Float => new[] { typeof(float) }, PersistentListenerMode.String => new[] { typeof(string) }, PersistentListenerMode.Bool => new[] { typeof(bool) }, _ => null };
            const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
            for (var t = type; t != null; t = t.BaseType)
                foreach (var m in t.GetMethods(flags))
                {
                    if (m.Name != name) continue;
                    var ps = m.GetParameters();
                    if (want == null)
                    {
                        if (ps.Length == 1 && typeof(Object).IsAssignableFrom(ps[0].ParameterType) && (objType == null || ps[0].ParameterType.IsAssignableFrom(objType))) return m;
                        continue;
                    }
                    if (ps.Length != want.Length) continue;
                    bool ok = true;
                    for (int i = 0; i < ps.Length && ok; i++) ok = ps[i].ParameterType.IsAssignableFrom(want[i]);
                    if (ok) return m;
                }
            return null;
        }

        private protected void InvokePersistent(object[] eventArgs)
        {
            if (m_PersistentCalls == null || m_PersistentCalls.Count == 0) return;
            foreach (var c in m_PersistentCalls.ToArray())
            {
                // Every persistent call with a target and a method name runs here. Unity also
                // keeps a per-call state that can switch a call off or limit it to the editor,
                // which this stub does not model.
                if (c == null || c.target == null || string.IsNullOrEmpty(c.methodName)) continue;
                var m = c.method ??= Resolve(c.target.GetType(), c.methodName, c.argumentMode, c.objectArgument?.GetType());
                if (m == null) { Debug.LogWarning($"UnityEvent: no method '{c.methodName}' on {c.target.GetType().Name}"); continue; }
                try { m.Invoke(m.IsStatic ? null : c.target, c.Args(eventArgs)); }
                catch (TargetInvocationException e) when (e.InnerException != null) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        private protected override Type[] ArgTypes => Type.EmptyTypes;
        public void AddListener(UnityAction call) => AddCall(call);
        public void RemoveListener(UnityAction call) => RemoveCall(call);
        public void Invoke()
        {
            InvokePersistent(Array.Empty<object>());
            foreach (var d in Snapshot()) ((UnityAction)d)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        private static readonly Type[] s_Types = { typeof(T0) };
        private protected override Type[] ArgTypes => s_Types;
        public void AddListener(UnityAction<T0> call) => AddCall(call);
        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            foreach (var d in Snapshot()) ((UnityAction<T0>)d)(arg0);
        }
    }
}
