// Stand-in for Unity's UnityEngine.Object (core module): identity, Unity null semantics, Instantiate/Destroy/Find.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace UnityEngine
{
    [Flags] public enum HideFlags { None = 0, HideAndDontSave = 61 }
    public enum FindObjectsSortMode { None = 0, InstanceID = 1 }
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
    public interface IHostDescribable { string HostDescribe(); }

    public class Object
    {
        static int s_nextId;
        int m_id;
        internal bool m_destroyed;
        string m_name;

        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => m_name;
        internal virtual void SetName(string v) => m_name = v;
        public HideFlags hideFlags { get; set; }
        /// <summary>
        /// The ID is handed out on the first call, counting up from 1, so IDs follow the order in
        /// which objects are first asked for one rather than the order of creation, unlike Unity,
        /// where each object has its ID from creation. FindObjectsByType with the InstanceID sort
        /// mode therefore sorts by that first-query order.
        /// </summary>
        public int GetInstanceID() => m_id != 0 ? m_id : (m_id = Interlocked.Increment(ref s_nextId));
        public override int GetHashCode() => GetInstanceID();
        public override bool Equals(object other) => other is Object o ? this == o : other == null && m_destroyed;
        public override string ToString() => $"{name} ({GetType().FullName})";

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.m_destroyed;
        public static bool operator ==(Object x, Object y) { bool a = IsNull(x), b = IsNull(y); return a || b ? a && b : ReferenceEquals(x, y); }
        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object o) => !IsNull(o);

        public static Object Instantiate(Object original) => Cloner.Instantiate(original, null, false, null, null);
        public static Object Instantiate(Object original, Transform parent) => Cloner.Instantiate(original, parent, false, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Instantiate(original, null, false, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (!obj) return;
            if (t > 0f) Engine.DestroyLater(obj, Time.time + t); else Engine.MarkForDestroy(obj);
        }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (!go) return;
            if (go.transform.parent != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
            if (go.m_prefab) return;
            go.MoveToScene(SceneManagement.SceneManager.DontDestroyScene);
        }

        static IEnumerable<T> FindAll<T>(Type t, bool includeInactive) where T : Object
        {
            if (typeof(GameObject).IsAssignableFrom(t))
                return Engine.AllLoadedObjects().Where(g => includeInactive || g.activeInHierarchy).Cast<T>();
            if (typeof(ScriptableObject).IsAssignableFrom(t))
                return Engine.ScriptableObjects.Where(s => s && t.IsInstanceOfType(s)).Cast<T>();
            return Engine.AllLoadedObjects().Where(g => includeInactive || g.activeInHierarchy)
                .SelectMany(g => g.m_components).Where(c => t.IsInstanceOfType(c)).Cast<T>();
        }
        public static T FindObjectOfType<T>() where T : Object => FindAll<T>(typeof(T), false).FirstOrDefault();
        public static T FindObjectOfType<T>(bool includeInactive) where T : Object => FindAll<T>(typeof(T), includeInactive).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindAll<T>(typeof(T), false).ToArray();
        public static T[] FindObjectsByType<T>(FindObjectsSortMode sortMode) where T : Object => Sort(FindObjectsOfType<T>(), sortMode);
        static T[] Sort<T>(T[] a, FindObjectsSortMode m) where T : Object { if (m == FindObjectsSortMode.InstanceID) Array.Sort(a, (x, y) => x.GetInstanceID().CompareTo(y.GetInstanceID())); return a; }
    }
}
