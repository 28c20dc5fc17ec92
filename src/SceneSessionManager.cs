/*
 * Switches the game to a named Addressables scene after deciding whether the trip is offline or
 * joins a networked session by name. LoadScene records that choice, cancels background downloads
 * and logs the scene's pending download size. For online trips it shuts down a running
 * NetworkRunner and stores the new session name, then it loads the scene in Single mode. One
 * Instance is kept, and a later duplicate destroys its own GameObject.
 */
using System.Threading.Tasks;
using UnityEngine;
using System;
using UnityEngine.AddressableAssets;
using Fusion;

public class SceneSessionManager : MonoBehaviour
{
    public static SceneSessionManager Instance;
    public NetworkRunner runner;

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(this.gameObject);
            return;

        }
        Instance = this;
    }

    public async Task LoadScene(string sceneName, string sessionName)
    {
        // A null or blank name, or "OfflineSession" in any letter case, counts as offline.
        var isOfflineSession = string.IsNullOrWhiteSpace(sessionName)
        || sessionName.Equals("OfflineSession", StringComparison.OrdinalIgnoreCase);
        // The scene's session starter reads it to start a Single (local) or a Shared session.
        GlobalGameManager.Instance.RoomProperty.SetRoomStatus(isOfflineSession);

        if (BackgroundDownloadHandler.Instance)
            BackgroundDownloadHandler.Instance.CancelBackgroundDownloads();

        var sizeHandle = Addressables.GetDownloadSizeAsync("Scene/" + sceneName);
        long totalBytes = await sizeHandle.Task;
        Debug.Log($"[Scene Session Manager: LoadScene()] {sceneName} getDownloadSize: {totalBytes}");
        Addressables.Release(sizeHandle);

        if (isOfflineSession == false)
        {
            // An online load stops here, without loading the scene, when no runner is assigned.
            if (runner == null) { Debug.LogError("NetworkRunner is null."); return; }

            // If currently connected to another session, disconnect first
            if (runner.IsRunning)
            {
                await OnDisconnect();
            }

            await OnConnect(sessionName);
        }
        await Addressables.LoadSceneAsync(sceneName, UnityEngine.SceneManagement.LoadSceneMode.Single).Task;
    }

    public async Task OnConnect(string sessionName)
    {
        //set remote session name
        GlobalGameManager.Instance.RoomProperty.SetSessionName(sessionName);
        // Yields once so the method stays asynchronous; the session name is stored before this
        // first await.
        await Task.Yield();
    }
    public async Task OnDisconnect()
    {
        if (runner != null && runner.IsRunning)
        {
            Debug.Log("Disconnecting client from the current session...");
            await runner.Shutdown(true);
            Debug.Log("Client disconnected successfully.");
        }
        else
        {
            Debug.LogError("Client is not in a session to disconnect.");
        }
    }
}
