/*
 * Connect replaces any runner SceneSessionManager holds with a new one, starts a Fusion game with
 * RoomProperty's settings, then spawns the local player at the spawn point. Start calls it only
 * when RoomProperty asks to connect on start, and other code may call it directly.
 */
using System.Threading.Tasks;
using Fusion;
using UnityEngine;

/// <summary>
/// Starts the network session that RoomProperty names when its scene starts, and spawns the local
/// user's player object.
/// </summary>
public class NetworkSessionStarter : MonoBehaviour
{
    [SerializeField] private NetworkObject playerPrefab;
    [SerializeField] private Transform spawnPoint;
    [SerializeField] private NetworkRunner runnerPrefab;

    public NetworkRunner Runner { get; private set; }

    private async void Start()
    {
        if (GlobalGameManager.Instance.RoomProperty.ConnectOnStart)
            await Connect();
    }

    public async Task Connect()
    {
        RoomProperty roomProperty = GlobalGameManager.Instance.RoomProperty;
        SceneSessionManager sessionManager = SceneSessionManager.Instance;

        // A runner that is running is shut down before it is replaced; one that is not running
        // only has its object destroyed.
        if (sessionManager != null && sessionManager.runner != null && sessionManager.runner.IsRunning)
            await sessionManager.runner.Shutdown(true);
        else if (sessionManager != null && sessionManager.runner != null)
            Destroy(sessionManager.runner.gameObject);

        // A runner prefab carries its extensions (the connection panel finds the runner as its parent).
        var runnerObject = runnerPrefab != null ? Instantiate(runnerPrefab.gameObject) : new GameObject("NetworkRunner");
        // The runner outlives scene loads, and SceneSessionManager is pointed at it before the
        // game starts.
        DontDestroyOnLoad(runnerObject);
        Runner = runnerPrefab != null ? runnerObject.GetComponent<NetworkRunner>() : runnerObject.AddComponent<NetworkRunner>();
        if (sessionManager != null)
            sessionManager.runner = Runner;

        // Offline rooms run as a single-player game and others in shared mode; a player count of
        // zero or less is passed as null.
        var result = await Runner.StartGame(new StartGameArgs
        {
            GameMode = roomProperty.IsOffline ? GameMode.Single : GameMode.Shared,
            SessionName = roomProperty.RoomName,
            PlayerCount = roomProperty.PlayerCount > 0 ? roomProperty.PlayerCount : null
        });

        // On failure nothing is spawned, but Runner and the session manager still reference this
        // runner.
        if (!result.Ok)
        {
            Debug.LogError($"[NetworkSessionStarter] Failed to start session {roomProperty.RoomName}: {result.ShutdownReason}");
            return;
        }

        // A shutdown freezes scaled time (ConnectionStatusExtension); a started session runs on normal time.
        Time.timeScale = 1f;
        Debug.Log($"[NetworkSessionStarter] Joined session {roomProperty.RoomName} as player {Runner.LocalPlayer.PlayerId}");

        if (playerPrefab == null)
            return;

        Vector3 position = spawnPoint != null ? spawnPoint.position : Vector3.zero;
        Quaternion rotation = spawnPoint != null ? spawnPoint.rotation : Quaternion.identity;
        // The local player gets input authority over its object, and SetPlayerObject records it as
        // that player's object.
        NetworkObject player = Runner.Spawn(playerPrefab, position, rotation, Runner.LocalPlayer);
        Runner.SetPlayerObject(Runner.LocalPlayer, player);
    }
}
