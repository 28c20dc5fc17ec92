// Stand-in for Photon Fusion's NetworkRunner: a single local peer (shared-mode master client) ticked by the engine loop; remote peers come from FusionHost.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Fusion.Photon.Realtime;
using Fusion.Sockets;
using UnityEngine;

namespace Fusion
{
    public sealed class SentRpc
    {
        public string Method { get; internal set; }
        public PlayerRef? TargetPlayer { get; internal set; }
        public object[] Args { get; internal set; }
        public bool InvokedLocally { get; internal set; }
    }

    public class NetworkRunner : MonoBehaviour
    {
        public delegate void OnBeforeSpawned(NetworkRunner runner, NetworkObject obj);
        public const int DefaultPlayers = 10;
        private static readonly List<NetworkRunner> _instances = new List<NetworkRunner>();
        public static IReadOnlyList<NetworkRunner> Instances { get { _instances.RemoveAll(r => r == null); return _instances; } }

        private readonly List<INetworkRunnerCallbacks> _callbacks = new List<INetworkRunnerCallbacks>();
        internal readonly List<NetworkObject> Objects = new List<NetworkObject>();
        private readonly Dictionary<PlayerRef, NetworkObject> _playerObjects = new Dictionary<PlayerRef, NetworkObject>();
        internal readonly List<PlayerRef> Players = new List<PlayerRef>();
        private TaskCompletionSource<StartGameResult> _starting;
        private StartGameArgs _args;
        private int _startDelay, _lastPlayerId;
        private uint _lastObjectId;
        private bool _hooked;

        /// <summary>
        /// Fusion's runner has no such member. RpcRuntime.Invoke records here each RPC that passes
        /// its source check, and nothing carries the call to other peers.
        /// </summary>
        public readonly List<SentRpc> SentRpcs = new List<SentRpc>();
        public bool IsRunning { get; private set; }
        public PlayerRef LocalPlayer { get; private set; }
        public GameMode GameMode { get; private set; }
        public SessionInfo SessionInfo { get; private set; } = new SessionInfo();
        /// <summary>
        /// This stub fixes the tick rate at 60. Fusion takes the tick rate from the project's
        /// simulation settings.
        /// </summary>
        public int TickRate => 60;
        public float DeltaTime => 1f / TickRate;

        public Task<StartGameResult> StartGame(StartGameArgs args)
        {
            if (IsRunning || _starting != null)
                return Task.FromResult(new StartGameResult { ShutdownReason = ShutdownReason.AlreadyRunning, ErrorMessage = "The runner is already running." });
            _args = args;
            GameMode = args.GameMode;
            _starting = new TaskCompletionSource<StartGameResult>();
            // Start finishes two engine frames later, in OnFrame, as a purely local peer with no
            // server connection. Fusion connects to the Photon cloud before it reports the start.
            _startDelay = 2;
            EngineHost.BeginWork();
            Hook(true);
            if (!_instances.Contains(this)) _instances.Add(this);
            return _starting.Task;
        }

        private void CompleteStart()
        {
            var tcs = _starting;
            _starting = null;
            try
            {
                var failure = FusionHost.TakeConnectFailure();
                if (failure.HasValue)
                {
                    var reason = failure.Value == NetConnectFailedReason.ServerFull ? ShutdownReason.GameIsFull
                        : failure.Value == NetConnectFailedReason.Timeout ? ShutdownReason.ConnectionTimeout : ShutdownReason.ConnectionRefused;
                    Debug.LogWarning($"[Fusion] Connecting to session '{_args.SessionName}' failed: {failure.Value}");
                    Raise(c => c.OnConnectFailed(this, new NetAddress { Host = "127.0.0.1", Port = 5058 }, failure.Value));
                    ShutdownCore(false, reason);
                    tcs.SetResult(new StartGameResult { ShutdownReason = reason, ErrorMessage = $"Connect failed: {failure.Value}" });
                    return;
                }
                IsRunning = true;
                _lastPlayerId = 0;
                LocalPlayer = PlayerRef.FromIndex(++_lastPlayerId);
                Players.Clear();
                Players.Add(LocalPlayer);
                string region = PhotonAppSettings.Global.AppSettings?.FixedRegion;
                SessionInfo = new SessionInfo
                {
                    Name = string.IsNullOrEmpty(_args.SessionName) ? Guid.NewGuid().ToString() : _args.SessionName,
                    Region = string.IsNullOrEmpty(region) ? FusionHost.BestRegion : region,
                    MaxPlayers = _args.PlayerCount.GetValueOrDefault() > 0 ? _args.PlayerCount.Value : DefaultPlayers,
                    PlayerCount = 1,
                };
                foreach (var sb in GetComponents<SimulationBehaviour>())
                    if (!(sb is NetworkBehaviour)) sb.Runner = this;
                Debug.Log($"[Fusion] Started {GameMode} session '{SessionInfo.Name}' in region '{SessionInfo.Region}' as {LocalPlayer}");
                if (GameMode != GameMode.Single) Raise(c => c.OnConnectedToServer(this));
                Raise(c => c.OnPlayerJoined(this, LocalPlayer));
                RegisterSceneObjects();
                tcs.SetResult(new StartGameResult());
            }
            finally { EngineHost.EndWork(); }
        }

        /// <summary>
        /// This stub runs the whole shutdown synchronously and then returns a task that has already
        /// completed. In Fusion, the returned task completes only when the asynchronous shutdown
        /// ends.
        /// </summary>
        public Task Shutdown(bool destroyGameObject = true, ShutdownReason shutdownReason = ShutdownReason.Ok, bool forceShutdownProcedure = false)
        {
            if (_starting != null)
            {
                var tcs = _starting;
                _starting = null;
                EngineHost.EndWork();
                tcs.SetResult(new StartGameResult { ShutdownReason = ShutdownReason.OperationCanceled, ErrorMessage = "Shut down while starting." });
            }
            else if (!IsRunning && !forceShutdownProcedure) return Task.CompletedTask;
            ShutdownCore(destroyGameObject, shutdownReason);
            return Task.CompletedTask;
        }

        private void ShutdownCore(bool destroyGameObject, ShutdownReason reason)
        {
            IsRunning = false;
            Hook(false);
            foreach (var no in Objects.ToArray())
            {
                DespawnCore(no, false);
                if (no != null) Destroy(no.gameObject);
            }
            Players.Clear();
            _playerObjects.Clear();
            Debug.Log($"[Fusion] Shutdown: {reason}");
            Raise(c => c.OnShutdown(this, reason));
            _instances.Remove(this);
            if (destroyGameObject && this != null) Destroy(gameObject);
        }

        private void OnDestroy()
        {
            if (IsRunning || _starting != null) Shutdown(false);
            Hook(false);
            _instances.Remove(this);
        }

        private void Hook(bool on)
        {
            if (on == _hooked) return;
            _hooked = on;
            if (on) EngineHost.OnFrameUpdate += OnFrame;
            else EngineHost.OnFrameUpdate -= OnFrame;
        }

        private void OnFrame()
        {
            if (this == null) { Hook(false); IsRunning = false; if (_starting != null) { _starting = null; EngineHost.EndWork(); } _instances.Remove(this); return; }
            if (_starting != null)
            {
                if (--_startDelay <= 0) CompleteStart();
                return;
            }
            if (!IsRunning) return;
            RegisterSceneObjects();
            var live = new List<SimulationBehaviour>();
            foreach (var sb in GetComponents<SimulationBehaviour>())
                if (!(sb is NetworkBehaviour)) live.Add(sb);
            foreach (var no in Objects.ToArray())
                if (no != null) live.AddRange(no.Behaviours);
            live.RemoveAll(b => b == null || !b.enabled || !b.gameObject.activeInHierarchy);
            // Each live behaviour gets exactly one FixedUpdateNetwork per engine frame, with no
            // fixed tick timing and no resimulation. Fusion runs as many ticks per frame as its
            // tick rate calls for, which can be none.
            foreach (var b in live) Safe(b.FixedUpdateNetwork, b, "FixedUpdateNetwork");
            foreach (var b in live) if (b != null && IsRunning) Safe(b.Render, b, "Render");
        }

        private void RegisterSceneObjects()
        {
            var found = new List<NetworkObject>();
            foreach (var no in FindObjectsByType<NetworkObject>(FindObjectsSortMode.None))
                if (no.Runner == null && !no.Id.IsValid) { Attach(no, LocalPlayer, PlayerRef.None); found.Add(no); }
            foreach (var no in found) SpawnedCallbacks(no);
        }

        public NetworkObject Spawn(NetworkObject prefab, Vector3? position = null, Quaternion? rotation = null, PlayerRef? inputAuthority = null)
            => SpawnFor(LocalPlayer, prefab != null ? prefab.gameObject : null, position, rotation, inputAuthority ?? PlayerRef.None, null);

        internal NetworkObject SpawnFor(PlayerRef stateAuthority, GameObject prefab, Vector3? position, Quaternion? rotation, PlayerRef inputAuthority, OnBeforeSpawned onBeforeSpawned)
        {
            if (!IsRunning) throw new InvalidOperationException("Spawn: the NetworkRunner is not running.");
            if (prefab == null) throw new ArgumentNullException(nameof(prefab));
            if (prefab.GetComponent<NetworkObject>() == null) throw new ArgumentException($"Spawn: prefab '{prefab.name}' has no NetworkObject.");
            var go = Instantiate(prefab);
            if (position.HasValue) go.transform.position = position.Value;
            if (rotation.HasValue) go.transform.rotation = rotation.Value;
            var no = go.GetComponent<NetworkObject>();
            Attach(no, stateAuthority, inputAuthority);
            onBeforeSpawned?.Invoke(this, no);
            SpawnedCallbacks(no);
            return no;
        }

        private void Attach(NetworkObject no, PlayerRef stateAuthority, PlayerRef inputAuthority)
        {
            no.Runner = this;
            no.Id = new NetworkId { Raw = ++_lastObjectId };
            no.StateAuthority = stateAuthority;
            no.InputAuthority = inputAuthority;
            no.Behaviours.Clear();
            foreach (var b in no.GetComponentsInChildren<NetworkBehaviour>(true)) { b.Object = no; b.Runner = this; no.Behaviours.Add(b); }
            Objects.Add(no);
        }

        private void SpawnedCallbacks(NetworkObject no)
        {
            foreach (var b in no.Behaviours.ToArray())
                if (no.IsValid && b != null) Safe(b.Spawned, b, "Spawned");
        }

        internal void DespawnCore(NetworkObject no, bool hasState)
        {
            if (!Objects.Remove(no)) return;
            foreach (var kv in new List<KeyValuePair<PlayerRef, NetworkObject>>(_playerObjects))
                if (kv.Value == no) _playerObjects.Remove(kv.Key);
            foreach (var b in no.Behaviours.ToArray())
                if (b != null) Safe(() => b.Despawned(this, hasState), b, "Despawned");
            no.Id = default;
        }

        internal void OnObjectDestroyed(NetworkObject no) => DespawnCore(no, false);

        internal PlayerRef AddRemotePlayer()
        {
            if (Players.Count >= SessionInfo.MaxPlayers) throw new InvalidOperationException($"Session '{SessionInfo.Name}' is full ({SessionInfo.MaxPlayers}).");
            var p = PlayerRef.FromIndex(++_lastPlayerId);
            Players.Add(p);
            SessionInfo.PlayerCount = Players.Count;
            return p;
        }

        internal void RemoveRemotePlayer(PlayerRef p)
        {
            Players.Remove(p);
            SessionInfo.PlayerCount = Players.Count;
        }

        public void SetPlayerObject(PlayerRef player, NetworkObject networkObject)
        {
            if (networkObject == null) _playerObjects.Remove(player);
            else _playerObjects[player] = networkObject;
        }

        public NetworkObject GetPlayerObject(PlayerRef player) =>
            _playerObjects.TryGetValue(player, out var no) && no != null ? no : null;

        public void AddCallbacks(params INetworkRunnerCallbacks[] callbacks)
        {
            foreach (var c in callbacks) if (c != null && !_callbacks.Contains(c)) _callbacks.Add(c);
        }

        public void RemoveCallbacks(params INetworkRunnerCallbacks[] callbacks)
        {
            foreach (var c in callbacks) _callbacks.Remove(c);
        }

        internal void Raise(Action<INetworkRunnerCallbacks> call)
        {
            var list = new List<INetworkRunnerCallbacks>(_callbacks);
            if (this != null)
                foreach (var c in GetComponents<INetworkRunnerCallbacks>()) if (!list.Contains(c)) list.Add(c);
            foreach (var c in list)
            {
                if (c is UnityEngine.Object o && o == null) continue;
                try { call(c); }
                catch (Exception e) { Debug.LogError($"[Fusion] Exception in {c.GetType().Name} callback: {e}"); }
            }
        }

        private static void Safe(Action action, UnityEngine.Object context, string what)
        {
            try { action(); }
            catch (Exception e) { Debug.LogError($"[Fusion] Exception in {context.GetType().Name}.{what}: {e}"); }
        }
    }
}
