// Stand-in for Photon Fusion's runner callback interface, StartGame arguments/result, session info and the small types the callbacks carry.
using System;
using System.Collections.Generic;
using Fusion.Sockets;

namespace Fusion.Sockets
{
    public enum NetDisconnectReason { Unknown, Requested, Timeout, SequenceOutOfBounds, SendWindowFull, ByRemote }
    public enum NetConnectFailedReason { Timeout = 1, ServerFull = 2 }

    public struct NetAddress
    {
        public string Host;
        public ushort Port;
        public bool IsValid => !string.IsNullOrEmpty(Host);
        public override string ToString() => IsValid ? $"{Host}:{Port}" : "[NetAddress:Invalid]";
    }

    public struct ReliableKey { }
}

namespace Fusion
{
    /// <summary>
    /// Only Single and Shared exist here; Fusion also has Server, Host, Client and
    /// AutoHostOrClient.
    /// </summary>
    public enum GameMode { Single = 1, Shared }

    public enum ShutdownReason
    {
        Ok, Error, DisconnectedByPluginLogic, GameIsFull, PhotonCloudTimeout, AlreadyRunning, ConnectionTimeout, ConnectionRefused,
        OperationCanceled
    }

    /// <summary>
    /// Only three fields here; Fusion's StartGameArgs has more, such as Scene and
    /// SessionProperties.
    /// </summary>
    public struct StartGameArgs
    {
        public GameMode GameMode;
        public string SessionName;
        public int? PlayerCount;
    }

    public class StartGameResult
    {
        public bool Ok => ShutdownReason == ShutdownReason.Ok;
        public ShutdownReason ShutdownReason { get; internal set; }
        public string ErrorMessage { get; internal set; }
        public override string ToString() => Ok ? "[StartGameResult: Ok]" : $"[StartGameResult: {ShutdownReason} {ErrorMessage}]";
    }

    /// <summary>
    /// Fusion's SessionInfo also has IsOpen, IsVisible and custom Properties, which are absent
    /// here.
    /// </summary>
    public class SessionInfo
    {
        public string Name { get; internal set; }
        public string Region { get; internal set; }
        public int PlayerCount { get; internal set; }
        public int MaxPlayers { get; internal set; }
        public override string ToString() => $"[SessionInfo: {Name} ({PlayerCount}/{MaxPlayers}) {Region}]";
    }

    /// <summary>
    /// Empty here, so no input can be set or read; Fusion's NetworkInput carries the game's input
    /// struct.
    /// </summary>
    public struct NetworkInput { }
    public struct SimulationMessagePtr { }
    public class HostMigrationToken { }

    public static class NetworkRunnerCallbackArgs
    {
        public class ConnectRequest { }
    }

    public interface INetworkRunnerCallbacks
    {
        void OnObjectExitAOI(NetworkRunner runner, NetworkObject obj, PlayerRef player);
        void OnObjectEnterAOI(NetworkRunner runner, NetworkObject obj, PlayerRef player);
        void OnPlayerJoined(NetworkRunner runner, PlayerRef player);
        void OnPlayerLeft(NetworkRunner runner, PlayerRef player);
        void OnInput(NetworkRunner runner, NetworkInput input);
        void OnInputMissing(NetworkRunner runner, PlayerRef player, NetworkInput input);
        void OnShutdown(NetworkRunner runner, ShutdownReason shutdownReason);
        void OnConnectedToServer(NetworkRunner runner);
        void OnDisconnectedFromServer(NetworkRunner runner, NetDisconnectReason reason);
        void OnConnectRequest(NetworkRunner runner, NetworkRunnerCallbackArgs.ConnectRequest request, byte[] token);
        void OnConnectFailed(NetworkRunner runner, NetAddress remoteAddress, NetConnectFailedReason reason);
        void OnUserSimulationMessage(NetworkRunner runner, SimulationMessagePtr message);
        void OnSessionListUpdated(NetworkRunner runner, List<SessionInfo> sessionList);
        void OnCustomAuthenticationResponse(NetworkRunner runner, Dictionary<string, object> data);
        void OnHostMigration(NetworkRunner runner, HostMigrationToken hostMigrationToken);
        void OnReliableDataReceived(NetworkRunner runner, PlayerRef player, ReliableKey key, ArraySegment<byte> data);
        void OnReliableDataProgress(NetworkRunner runner, PlayerRef player, ReliableKey key, float progress);
        void OnSceneLoadDone(NetworkRunner runner);
        void OnSceneLoadStart(NetworkRunner runner);
    }
}
