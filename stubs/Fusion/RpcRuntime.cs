// Stand-in for the code Photon Fusion's weaver puts into [Rpc] methods and [Networked, Capacity] string setters (called by the IL that stubs/Weaver inserts).
using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

namespace Fusion
{
    public static class RpcRuntime
    {
        internal sealed class RpcInfo { public MethodInfo Method; public RpcAttribute Attribute; public int TargetIndex = -1; }
        private static readonly ConcurrentDictionary<(Type, string), RpcInfo> _cache = new ConcurrentDictionary<(Type, string), RpcInfo>();
        [ThreadStatic] private static bool _delivering;

        internal static RpcInfo Find(Type type, string name) => _cache.GetOrAdd((type, name), key =>
        {
            for (var t = key.Item1; t != null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    var attr = m.Name == key.Item2 ? m.GetCustomAttribute<RpcAttribute>() : null;
                    if (attr == null) continue;
                    var info = new RpcInfo { Method = m, Attribute = attr };
                    var ps = m.GetParameters();
                    for (int i = 0; i < ps.Length; i++)
                        if (ps[i].IsDefined(typeof(RpcTargetAttribute)) && ps[i].ParameterType == typeof(PlayerRef)) info.TargetIndex = i;
                    return info;
                }
            return null;
        });

        internal static bool Holds(int roles, NetworkObject obj, PlayerRef player) =>
            ((roles & 1) != 0 && obj.StateAuthority == player) ||
            ((roles & 2) != 0 && obj.InputAuthority == player) ||
            ((roles & 4) != 0 && obj.StateAuthority != player && obj.InputAuthority != player);

        public static bool Invoke(NetworkBehaviour behaviour, string method, object[] args)
        {
            if (_delivering) { _delivering = false; return true; }
            var info = Find(behaviour.GetType(), method) ?? throw new MissingMethodException(behaviour.GetType().Name, method);
            var obj = behaviour.Object;
            var runner = obj != null ? obj.Runner : null;
            if (runner == null || !obj.IsValid || !runner.IsRunning)
            {
                Debug.LogError($"[Fusion] RPC {method} called on {behaviour.GetType().Name} which is not spawned.");
                return false;
            }
            var local = runner.LocalPlayer;
            if (!Holds((int)info.Attribute.Sources, obj, local))
            {
                Debug.LogWarning($"[Fusion] RPC {method} not sent: the local player is not one of its sources ({info.Attribute.Sources}).");
                return false;
            }
            PlayerRef? target = info.TargetIndex >= 0 ? (PlayerRef)args[info.TargetIndex] : null;
            bool isTarget = target.HasValue ? target.Value == local : Holds((int)info.Attribute.Targets, obj, local);
            bool run = isTarget && info.Attribute.InvokeLocal;
            // This stub sends nothing over a network: the call is only appended to the runner's
            // SentRpcs list. Fusion transmits the RPC to the target peers.
            runner.SentRpcs.Add(new SentRpc { Method = method, TargetPlayer = target, Args = args, InvokedLocally = run });
            return run;
        }

        public static bool Deliver(NetworkBehaviour behaviour, string method, PlayerRef source, object[] args)
        {
            var info = Find(behaviour.GetType(), method) ?? throw new ArgumentException($"{behaviour.GetType().Name} has no [Rpc] method {method}.");
            var obj = behaviour.Object;
            if (obj == null || !obj.IsValid || !obj.Runner.IsRunning) throw new InvalidOperationException($"{behaviour.GetType().Name} is not spawned.");
            var ps = info.Method.GetParameters();
            if ((args ??= Array.Empty<object>()).Length != ps.Length) throw new ArgumentException($"{method} takes {ps.Length} arguments.");
            for (int i = 0; i < ps.Length; i++)
                if (args[i] != null && !ps[i].ParameterType.IsInstanceOfType(args[i]) && args[i] is IConvertible)
                    args[i] = Convert.ChangeType(args[i], ps[i].ParameterType);
            if (!Holds((int)info.Attribute.Sources, obj, source))
            {
                Debug.LogWarning($"[Fusion] RPC {method} from {source} dropped: not one of its sources ({info.Attribute.Sources}).");
                return false;
            }
            var local = obj.Runner.LocalPlayer;
            bool isTarget = info.TargetIndex >= 0 ? (PlayerRef)args[info.TargetIndex] == local : Holds((int)info.Attribute.Targets, obj, local);
            if (!isTarget) return false;
            _delivering = true;
            try { info.Method.Invoke(behaviour, args); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            finally { _delivering = false; }
            return true;
        }

        public static string ClampCapacity(string value, int capacity) => NetworkString<_16>.Clamp(value, capacity);
    }
}
