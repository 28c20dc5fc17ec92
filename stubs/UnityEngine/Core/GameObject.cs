// Stand-in for Unity's GameObject (UnityEngine core module): plain, runs the game's code without a renderer.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_prefab;
        internal SceneData m_scene;
        Transform m_transform;

        public GameObject(string name) : this(name, false, null) { }
        public GameObject(string name, params Type[] components) : this(name, false, components) { }
        internal GameObject(string name, bool detached, Type[] components, bool rect = false)
        {
            base.SetName(name);
            m_transform = rect || (components != null && components.Contains(typeof(RectTransform))) ? new RectTransform() : new Transform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            if (!detached)
            {
                m_scene = Engine.SceneForNewObjects; m_scene.roots.Add(this);
            }
            if (components != null) foreach (var t in components) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        public Transform transform => m_transform;
        public GameObject gameObject => this;
        public bool activeSelf => m_activeSelf;
        public bool activeInHierarchy => !m_destroyed && m_activeSelf && (m_transform.m_parent == null || m_transform.m_parent.m_gameObject.activeInHierarchy);
        /// <summary>
        /// Any string is accepted as a tag in this stub, unlike Unity, which throws when the tag is
        /// not defined in the tag manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is accepted as a layer here, while Unity only allows layers 0 to 31 and logs an
        /// error otherwise.
        /// </summary>
        public int layer { get; set; }
        public Scene scene => m_scene == null ? default : new Scene(m_scene.handle);
        public bool CompareTag(string tag) => this.tag == tag;
        internal bool Live => !m_prefab && m_scene != null && !m_destroyed;

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            bool before = activeInHierarchy;
            m_activeSelf = value;
            bool after = activeInHierarchy;
            if (before != after && Live) Engine.HierarchyActiveChanged(this, after);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) && !(m_transform is RectTransform)) return ReplaceTransform(new RectTransform());
            if (typeof(Transform).IsAssignableFrom(type)) return m_transform;
            var c = Engine.CreateComponent(type, this);
            m_components.Add(c);
            if (Live && activeInHierarchy && Engine.Deferring == 0) Engine.Awaken(c);
            return c;
        }

        public Component GetComponent(Type type) => m_components.FirstOrDefault(c => c && type.IsInstanceOfType(c));
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public T[] GetComponents<T>() => m_components.Where(c => c && c is T).Cast<T>().ToArray();

        internal IEnumerable<GameObject> SelfAndDescendants(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var ch in m_transform.m_children.ToArray())
                foreach (var g in ch.m_gameObject.SelfAndDescendants(includeInactive)) yield return g;
        }
        internal IEnumerable<GameObject> SelfAndAncestors() { for (var t = m_transform; t != null; t = t.m_parent) yield return t.m_gameObject; }

        public Component GetComponentInChildren(Type type, bool includeInactive = false) => SelfAndDescendants(includeInactive).Select(g => g.GetComponent(type)).FirstOrDefault(c => c);
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => SelfAndDescendants(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
        public Component GetComponentInParent(Type type, bool includeInactive = false) => SelfAndAncestors().Where(g => includeInactive || g.activeInHierarchy).Select(g => g.GetComponent(type)).FirstOrDefault(c => c);
        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive) => (T)(object)GetComponentInParent(typeof(T), includeInactive);

        /// <summary>
        /// A tag that is not defined simply gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.AllLoadedObjects().FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool any = false;
            foreach (var c in m_components.ToArray())
            {
                if (!(c is MonoBehaviour) || !c) continue;
                var m = Engine.FindMessageMethod(c.GetType(), methodName, value);
                if (m == null) continue;
                any = true;
                Engine.Call(c, m, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError($"SendMessage {methodName} has no receiver!");
        }

        RectTransform ReplaceTransform(RectTransform rt)
        {
            var old = m_transform;
            rt.m_gameObject = this; rt.localPosition = old.localPosition; rt.localRotation = old.localRotation; rt.localScale = old.localScale;
            rt.m_parent = old.m_parent; rt.m_children.AddRange(old.m_children);
            foreach (var c in old.m_children) c.m_parent = rt;
            if (old.m_parent != null) old.m_parent.m_children[old.m_parent.m_children.IndexOf(old)] = rt;
            m_components[0] = m_transform = rt;
            return rt;
        }

        internal void MoveToScene(SceneData s)
        {
            if (m_transform.m_parent != null) return;
            m_scene?.roots.Remove(this);
            SetSceneRecursive(s);
            s?.roots.Add(this);
        }
        internal void SetSceneRecursive(SceneData s)
        {
            m_scene = s;
            foreach (var ch in m_transform.m_children) ch.m_gameObject.SetSceneRecursive(s);
        }
        internal void ClearPrefabRecursive()
        {
            m_prefab = false;
            foreach (var ch in m_transform.m_children) ch.m_gameObject.ClearPrefabRecursive();
        }
        internal void SetPrefabRecursive()
        {
            m_prefab = true; m_scene = null;
            foreach (var ch in m_transform.m_children) ch.m_gameObject.SetPrefabRecursive();
        }
    }
}
