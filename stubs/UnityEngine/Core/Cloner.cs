// Stand-in for Unity's Object.Instantiate serialization copy (UnityEngine core): clones a hierarchy's serialized fields, remapping references inside the clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Assembly StubAssembly = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static bool IsCore(Type t) => t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
            || t == typeof(Transform) || t == typeof(RectTransform) || t == typeof(GameObject) || t == typeof(ScriptableObject) || t == typeof(object);
        static bool UnityRule(FieldInfo f) => !f.IsNotSerialized && !f.IsInitOnly &&
            (f.IsPublic || f.GetCustomAttributes(true).Any(a => a.GetType().Name is "SerializeField" or "SerializeReference"));

        // Fields Unity would serialize. Engine/package stand-in objects (declared in the stubs) keep all their state, as native components do.
        static FieldInfo[] Fields(Type type)
        {
            lock (s_fields)
            {
                if (s_fields.TryGetValue(type, out var r)) return r;
                var list = new List<FieldInfo>();
                for (var t = type; t != null && !IsCore(t); t = t.BaseType)
                {
                    bool native = t.Assembly == StubAssembly && typeof(Object).IsAssignableFrom(t);
                    foreach (var f in t.GetFields(All))
                        if (!f.IsLiteral && (native ? !f.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(f.FieldType) : UnityRule(f))) list.Add(f);
                }
                return s_fields[type] = list.ToArray();
            }
        }
        static bool IsNative(FieldInfo f) => f.DeclaringType.Assembly == StubAssembly && typeof(Object).IsAssignableFrom(f.DeclaringType);

        sealed class Ctx { public readonly Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance); }

        static void CopyFields(object src, object dst, Ctx ctx, int depth)
        {
            foreach (var f in Fields(src.GetType()))
                if (TryCopy(f.GetValue(src), ctx, depth, IsNative(f), out var v)) f.SetValue(dst, v);
        }

        static bool TryCopy(object v, Ctx ctx, int depth, bool native, out object result)
        {
            result = v;
            // Null is kept, unlike Unity, where a null field of a serializable custom class comes
            // back as a new default instance unless the field is [SerializeReference].
            if (v == null) return true;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return true;
            if (v is Object o) { if (ctx.map.TryGetValue(o, out var m)) result = m; return true; }
            if (depth > 10) return false;
            if (t.IsValueType)
            {
                if (t.Assembly != StubAssembly && t.Assembly != typeof(object).Assembly && t.IsSerializable) CopyFields(v, v, ctx, depth + 1);
                return true;
            }
            if (t.IsArray)
            {
                if (t.GetArrayRank() != 1) return native;
                var a = (Array)v; var et = t.GetElementType();
                var na = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++) if (TryCopy(a.GetValue(i), ctx, depth + 1, native, out var e)) na.SetValue(e, i);
                result = na; return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var item in (IList)v) nl.Add(TryCopy(item, ctx, depth + 1, native, out var e) ? e : null);
                result = nl; return true;
            }
            if (native && v is IDictionary d && t.GetConstructor(Type.EmptyTypes) != null)
            {
                var nd = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry kv in d) nd[kv.Key] = TryCopy(kv.Value, ctx, depth + 1, native, out var e) ? e : null;
                result = nd; return true;
            }
            if (v is Delegate) return false;
            // Each reference gets its own copy of its runtime type, so two fields that share one
            // object end up with separate copies. Unity keeps subtypes and shared references only
            // for [SerializeReference] fields and otherwise copies the declared type.
            if (t.IsSerializable && t.Assembly != typeof(object).Assembly)
            {
                var n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(v, n, ctx, depth + 1);
                result = n; return true;
            }
            return native && !(v is IEnumerable);
        }

        internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var ctx = new Ctx();
            if (original is ScriptableObject so)
            {
                return ScriptableObject.CreateInstance(so.GetType(), n => { ctx.map[so] = n; CopyFields(so, n, ctx, 0); n.name = so.name + "(Clone)"; });
            }
            var src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                var ot = original.GetType();
                var n = (Object)(ot.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(ot, true) : RuntimeHelpers.GetUninitializedObject(ot));
                ctx.map[original] = n; CopyFields(original, n, ctx, 0); n.name = original.name + "(Clone)";
                return n;
            }
            var pairs = new List<(Component, Component)>();
            var root = CloneTree(src, ctx, pairs);
            foreach (var (a, b) in pairs) CopyFields(a, b, ctx, 0);
            root.SetName(src.name + "(Clone)");

            var rt = root.transform;
            bool toPrefab = parent != null && parent.m_gameObject.m_prefab;
            if (!toPrefab) root.ClearPrefabRecursive();
            if (parent != null)
            {
                rt.m_parent = parent; parent.m_children.Add(rt);
                if (!toPrefab) root.SetSceneRecursive(parent.m_gameObject.m_scene);
            }
            else { root.m_scene = null; root.MoveToScene(Engine.SceneForNewObjects); }
            if (pos.HasValue) { rt.position = pos.Value; rt.rotation = rot.Value; }
            else if (parent == null || worldStays)
            {
                rt.position = src.transform.position; rt.rotation = src.transform.rotation;
                if (parent != null) { var l = src.transform.lossyScale; var ps = parent.lossyScale; rt.localScale = new Vector3(l.x / ps.x, l.y / ps.y, l.z / ps.z); }
            }
            if (!toPrefab) Engine.AwakenTree(root);
            return ctx.map[original];
        }

        static GameObject CloneTree(GameObject src, Ctx ctx, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.name, true, null, src.transform is RectTransform) { m_prefab = true };
            go.tag = src.tag; go.layer = src.layer; go.m_activeSelf = src.m_activeSelf;
            ctx.map[src] = go;
            var st = src.transform; var dt = go.transform;
            dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
            if (st is RectTransform sr && dt is RectTransform dr)
            { dr.anchorMin = sr.anchorMin; dr.anchorMax = sr.anchorMax; dr.pivot = sr.pivot; dr.sizeDelta = sr.sizeDelta; dr.localPosition = sr.localPosition; }
            ctx.map[st] = dt;
            foreach (var c in src.m_components)
            {
                if (c is Transform || !c) continue;
                var n = Engine.CreateComponent(c.GetType(), go);
                if (c is Behaviour b) ((Behaviour)n).m_enabled = b.m_enabled;
                go.m_components.Add(n);
                ctx.map[c] = n; pairs.Add((c, n));
            }
            foreach (var ch in st.m_children)
            {
                var cc = CloneTree(ch.m_gameObject, ctx, pairs);
                cc.transform.m_parent = dt; dt.m_children.Add(cc.transform);
            }
            return go;
        }
    }
}
