// Host-side controls for the Fusion stand-in (no Fusion counterpart): remote peers join/leave, their RPCs arrive, the connection drops or fails.
using System;
using System.Linq;
using Fusion.Photon.Realtime;
using Fusion.Sockets;
using UnityEngine;

namespace Fusion
{
    public static class FusionHost
    {
        private static NetConnectFailedReason? _failNext;
        public static string BestRegion = "eu";

        public static NetworkRunner Runner => NetworkRunner.Instances.LastOrDefault(r => r.IsRunning);
        private static NetworkRunner Require() => Runner ?? throw new InvalidOperationException("No NetworkRunner is running.");

        public static PlayerRef JoinRemote(GameObject prefab, Action<NetworkObject> init = null)
        {
            var runner = Require();
            var player = runner.AddRemotePlayer();
            Debug.Log($"[Fusion] {player} joined session '{runner.SessionInfo.Name}'");
            runner.Raise(c => c.OnPlayerJoined(runner, player));
            if (prefab != null) runner.SetPlayerObject(player, SpawnRemote(player, prefab, init));
            return player;
        }

        public static NetworkObject SpawnRemote(PlayerRef owner, GameObject prefab, Action<NetworkObject> init = null, Vector3? position = null, Quaternion? rotation = null) =>
            Require().SpawnFor(owner, prefab, position, rotation, owner, (r, no) => init?.Invoke(no));

        public static void LeaveRemote(PlayerRef player)
        {
            var runner = Require();
            if (player == runner.LocalPlayer || !runner.Players.Contains(player)) throw new ArgumentException($"{player} is not a remote player in the session.");
            foreach (var no in runner.Objects.Where(o => o != null && o.StateAuthority == player).ToArray())
            {
                runner.DespawnCore(no, false);
                UnityEngine.Object.Destroy(no.gameObject);
            }
            runner.RemoveRemotePlayer(player);
            Debug.Log($"[Fusion] {player} left session '{runner.SessionInfo.Name}'");
            runner.Raise(c => c.OnPlayerLeft(runner, player));
        }

        public static bool DeliverRpc(NetworkBehaviour target, string methodName, PlayerRef source, params object[] args) =>
            RpcRuntime.Deliver(target, methodName, source, args);

        public static void Disconnect(NetDisconnectReason reason, bool destroyGameObject = true)
        {
            var runner = Require();
            Debug.LogWarning($"[Fusion] Disconnected from server: {reason}");
            runner.Raise(c => c.OnDisconnectedFromServer(runner, reason));
            var shutdown = reason == NetDisconnectReason.Requested ? ShutdownReason.Ok
                : reason == NetDisconnectReason.Timeout ? ShutdownReason.PhotonCloudTimeout
                : reason == NetDisconnectReason.ByRemote ? ShutdownReason.DisconnectedByPluginLogic : ShutdownReason.Error;
            runner.Shutdown(destroyGameObject, shutdown);
        }

        public static void FailNextConnect(NetConnectFailedReason reason) { _failNext = reason; }

        internal static NetConnectFailedReason? TakeConnectFailure()
        {
            var f = _failNext;
            _failNext = null;
            return f;
        }

        public static void Reset()
        {
            _failNext = null;
            BestRegion = "eu";
            PhotonAppSettings.Global = null;
        }
    }
}
