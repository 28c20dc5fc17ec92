// Stand-in for Unity's physics queries (PhysicsModule): ray/sphere casts against colliders' world bounds and trigger enter/exit from bounds overlap.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
    }

    public struct LayerMask
    {
        int m_Mask;
        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2, DefaultRaycastLayers = ~IgnoreRaycastLayer, AllLayers = ~0;
        public static bool queriesHitTriggers = true;

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Cast(origin, 0f, direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Cast(origin, radius, direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);

        static float C(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;

        // The sphere is swept as a point against the bounds grown by its radius; colliders holding the origin are not hit (as in Unity).
        static bool Cast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hit, float maxDistance, int mask, QueryTriggerInteraction q)
        {
            hit = default;
            float len = direction.magnitude;
            if (len < 1e-6f) return false;
            Vector3 dir = direction / len;
            bool triggers = q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            bool found = false;
            float best = maxDistance;
            foreach (var c in Object.FindObjectsByType<Collider>(FindObjectsSortMode.None))
            {
                if (c == null || !c.enabled || (c.isTrigger && !triggers) || (mask & (1 << c.gameObject.layer)) == 0) continue;
                // Every collider is tested as its world axis-aligned box, so a rotated BoxCollider
                // can be hit at corners where Unity's exact shape test would miss.
                Bounds b = c.bounds;
                Vector3 grow = new Vector3(radius, radius, radius), mn = b.min - grow, mx = b.max + grow;
                float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
                int axis = -1;
                bool miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    float o = C(origin, i), d = C(dir, i), lo = C(mn, i), hi = C(mx, i);
                    if (System.Math.Abs(d) < 1e-8f) { miss = o < lo || o > hi; continue; }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    if (t1 > t2) (t1, t2) = (t2, t1);
                    if (t1 > tmin) { tmin = t1; axis = i; }
                    if (t2 < tmax) tmax = t2;
                    miss = tmin > tmax;
                }
                if (miss || axis < 0 || tmin < 0f || tmin > best) continue;
                float s = C(dir, axis) > 0 ? -1f : 1f;
                Vector3 n = axis == 0 ? new Vector3(s, 0, 0) : axis == 1 ? new Vector3(0, s, 0) : new Vector3(0, 0, s);
                best = tmin;
                found = true;
                hit = new RaycastHit { point = origin + dir * tmin - n * radius, normal = n, distance = tmin, collider = c };
            }
            return found;
        }

        // Trigger overlaps: pairs (by instance ids) whose bounds overlap, at least one a trigger.
        static readonly Dictionary<(int, int), (Collider a, Collider b)> s_Contacts = new Dictionary<(int, int), (Collider, Collider)>();

        internal static void Hook()
        {
            EngineHost.OnFrameUpdate -= StepTriggers;
            EngineHost.OnFrameUpdate += StepTriggers;
        }

        static bool Live(Collider c) => c != null && c.enabled && c.gameObject.activeInHierarchy;

        static void Send(Collider self, Collider other, string msg)
        {
            if (self != null && other != null) self.gameObject.SendMessage(msg, other, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>
        /// Runs on each frame update rather than a fixed physics step. Unlike Unity, it needs no
        /// Rigidbody on either collider and never sends OnTriggerStay.
        /// </summary>
        static void StepTriggers()
        {
            var all = Object.FindObjectsByType<Collider>(FindObjectsSortMode.None);
            var now = new HashSet<(int, int)>();
            var enters = new List<(Collider, Collider)>();
            for (int i = 0; i < all.Length; i++)
            {
                var a = all[i];
                if (!Live(a)) continue;
                for (int j = i + 1; j < all.Length; j++)
                {
                    var b = all[j];
                    if (!Live(b) || (!a.isTrigger && !b.isTrigger) || a.gameObject == b.gameObject || !a.bounds.Intersects(b.bounds)) continue;
                    var pair = a.isTrigger ? (a, b) : (b, a);
                    int ia = a.GetInstanceID(), ib = b.GetInstanceID();
                    var key = ia < ib ? (ia, ib) : (ib, ia);
                    now.Add(key);
                    if (!s_Contacts.ContainsKey(key)) { s_Contacts[key] = pair; enters.Add(pair); }
                }
            }
            var exits = new List<(int, int)>();
            foreach (var key in s_Contacts.Keys)
                if (!now.Contains(key)) exits.Add(key);
            foreach (var key in exits)
            {
                var (a, b) = s_Contacts[key];
                s_Contacts.Remove(key);
                // As in Unity, a collider that was disabled, deactivated or destroyed while inside gets no exit.
                if (Live(a) && Live(b)) { Send(a, b, "OnTriggerExit"); Send(b, a, "OnTriggerExit"); }
            }
            foreach (var (a, b) in enters) { Send(a, b, "OnTriggerEnter"); Send(b, a, "OnTriggerEnter"); }
        }
    }
}
