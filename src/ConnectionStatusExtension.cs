/*
 * Drives one connection panel from a NetworkRunner's callbacks, switching between four UI states:
 * hidden when connected, lost with a retry button, reconnecting with a loader and timer, and shut
 * down with a back-to-menu button. Start finds the runner, registers this component as a callback
 * listener and wires the buttons, and OnDestroy undoes each of those steps. The isReconnecting
 * flag and reconnectStartTime are shared between RetryReconnecting, which sets them, and Update,
 * which refreshes the timer text while the flag is on. OnShutdown also freezes scaled time and
 * shows the cursor.
 */
using System;
using System.Collections.Generic;
using Fusion;
using Fusion.Sockets;
using TMPro;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.UI;

public class ConnectionStatusExtension : MonoBehaviour, INetworkRunnerCallbacks
{
    [Header("References")]
    [SerializeField]
    private NetworkRunner runner;

    [Header("Connection Status UI")]
    [SerializeField]
    private GameObject connectionLostPanel;

    [SerializeField]
    private TextMeshProUGUI titleText;

    [SerializeField]
    private TextMeshProUGUI messageText;

    [SerializeField]
    private TextMeshProUGUI reconnectingTimerText;

    [SerializeField]
    private Button backToMenuButton;

    [SerializeField]
    private Button retryButton;

    [SerializeField]
    private GameObject radialLoader;

    /// <summary>
    /// Gates Update; set true only by RetryReconnecting and cleared by ShowConnectionLost,
    /// ShowConnected and OnShutdown.
    /// </summary>
    private bool isReconnecting;
    /// <summary>
    /// Taken from Time.time, which is scaled time and stops advancing while Time.timeScale is 0, as
    /// OnShutdown sets it.
    /// </summary>
    private float reconnectStartTime;

    #region UNITY
    private void Start()
    {
        // The runner must be resolved before AddCallbacks; if none is found, no network events
        // reach this panel and only the buttons change its state.
        FindRunner();

        if (runner != null)
        {
            runner.AddCallbacks(this);
        }

        if (backToMenuButton != null)
        {
            backToMenuButton.onClick.AddListener(BackToMainMenu);
        }

        if (retryButton != null)
        {
            retryButton.onClick.AddListener(RetryReconnect);
        }
        // The panel starts hidden in the connected state whatever the runner's real state is.
        ShowConnected();
    }

    private void OnDestroy()
    {
        if (backToMenuButton != null)
        {
            backToMenuButton.onClick.RemoveListener(BackToMainMenu);
        }

        if (retryButton != null)
        {
            retryButton.onClick.RemoveListener(RetryReconnect);
        }

        // Unregisters so the runner stops calling into this component once it is destroyed.
        if (runner != null)
        {
            runner.RemoveCallbacks(this);
        }
    }

    private void Update()
    {
        // Only refreshes text; nothing here retries the connection, and the reconnecting state
        // ends only through a runner callback or ShowConnectionLost.
        if (!isReconnecting) return;
        CheckConnectionWhenReconnecting();

    }
    #endregion

    #region INIT
    private void FindRunner()
    {
        if (runner == null)
        {
            // Used only when the inspector field is empty; it searches this object and its
            // ancestors.
            runner = GetComponentInParent<NetworkRunner>();
        }

        if (runner == null)
        {
            Debug.LogError("ConnectionStatusExtension could not find a NetworkRunner.");
        }
    }
    #endregion

    #region REFRESH
    #endregion

    #region METHOD
    /// <summary>
    /// Lost state: retry is offered, while back-to-menu and the loader are hidden.
    /// </summary>
    public void ShowConnectionLost(NetDisconnectReason reason)
    {
        if (backToMenuButton != null) backToMenuButton.gameObject.SetActive(false);
        if (retryButton != null) retryButton.gameObject.SetActive(true);

        if (radialLoader != null) radialLoader.gameObject.SetActive(false);

        isReconnecting = false;
        SetMessage("Connection Lost", $"Lost connection: {reason}");
        ShowOnly(connectionLostPanel);
    }

    public void RetryReconnecting()
    {
        RetryReconnecting("Retrying connection...");
    }

    /// <summary>
    /// Reconnecting state shows the loader and hides both buttons, so the user has no action until
    /// a callback moves the panel to another state.
    /// </summary>
    public void RetryReconnecting(string message)
    {

        if (backToMenuButton != null) backToMenuButton.gameObject.SetActive(false);
        if (radialLoader != null) radialLoader.gameObject.SetActive(true);
        if (retryButton != null) retryButton.gameObject.SetActive(false);


        isReconnecting = true;
        reconnectStartTime = Time.time;
        SetMessage("Reconnecting", message);
        ShowOnly(connectionLostPanel);
    }

    public void CheckConnectionWhenReconnecting()
    {
        // Example: reconnecting began at Time.time 12.4 and it is now 17.0, so elapsed is 4.6 and
        // the "0" format shows "5s".
        float elapsed = Time.time - reconnectStartTime;

        if (reconnectingTimerText != null)
        {
            reconnectingTimerText.text = $"Checking connection... {elapsed:0}s";
        }

        // Rewritten every frame, so the message passed to RetryReconnecting, such as a
        // connect-failure reason, is replaced on the next Update.
        if (messageText != null)
        {
            messageText.text = "Checking connection while reconnecting...";
        }
    }

    public void BackToMainMenu()
    {
        Debug.Log("Back To Menu..");
        // Single mode unloads every loaded scene, this panel's included; the returned load handle
        // is not kept.
        Addressables.LoadSceneAsync("GDPRScreenSceneVR", UnityEngine.SceneManagement.LoadSceneMode.Single);
    }

    /// <summary>
    /// Only changes the UI into the reconnecting state; no reconnect call is made to the runner
    /// here.
    /// </summary>
    public void RetryReconnect()
    {
        RetryReconnecting();
        Debug.Log("Retry reconnect requested from UI.");
    }

    /// <summary>
    /// Hides the panel; the back-to-menu button's visibility is left as it was.
    /// </summary>
    private void ShowConnected()
    {
        if (radialLoader != null) radialLoader.gameObject.SetActive(false);
        if (retryButton != null) retryButton.gameObject.SetActive(false);

        isReconnecting = false;
        SetMessage("Connected", "Connected to server.");

        if (connectionLostPanel != null)
        {
            connectionLostPanel.SetActive(false);
        }
    }

    private void SetMessage(string title, string message)
    {
        if (titleText != null)
        {
            titleText.text = title;
        }

        if (messageText != null)
        {
            messageText.text = message;
        }
    }

    /// <summary>
    /// Only one panel is managed, so any other target hides it.
    /// </summary>
    private void ShowOnly(GameObject target)
    {
        if (connectionLostPanel != null)
        {
            connectionLostPanel.SetActive(target == connectionLostPanel);
        }
    }

    #endregion

    #region NETWORK CALLBACKS
    public void OnConnectedToServer(NetworkRunner runner)
    {
        Debug.Log("ConnectionStatusExtension.OnConnectedToServer");
        ShowConnected();
    }

    public void OnDisconnectedFromServer(NetworkRunner runner, NetDisconnectReason reason)
    {
        Debug.Log($"ConnectionStatusExtension.OnDisconnectedFromServer: {reason}");
        ShowConnectionLost(reason);
    }

    /// <summary>
    /// A failed connect goes to the reconnecting state with the reason as its message, rather than
    /// to the lost state.
    /// </summary>
    public void OnConnectFailed(NetworkRunner runner, NetAddress remoteAddress, NetConnectFailedReason reason)
    {
        Debug.Log($"ConnectionStatusExtension.OnConnectFailed: {reason}");
        RetryReconnecting($"Reconnect failed: {reason}");
    }

    /// <summary>
    /// Shutdown state: back-to-menu is the only button offered, and retry and the loader are
    /// hidden.
    /// </summary>
    public void OnShutdown(NetworkRunner runner, ShutdownReason shutdownReason)
    {
        if (backToMenuButton != null) backToMenuButton.gameObject.SetActive(true);
        if (retryButton != null) retryButton.gameObject.SetActive(false);

        if (radialLoader != null) radialLoader.gameObject.SetActive(false);

        Debug.Log($"ConnectionStatusExtension.OnShutdown: {shutdownReason}");
        isReconnecting = false;
        SetMessage("Shutdown", $"Disconnected: {shutdownReason}");
        ShowOnly(connectionLostPanel);

        if (CursorController.Instance) { CursorController.Instance.SetCursorState(true);}
        // Freezes scaled time after shutdown; timeScale stays 0 through scene loads until the next
        // session starts (NetworkSessionStarter).
        Time.timeScale = 0;
    }

    /// <summary>
    /// The remaining INetworkRunnerCallbacks members are required by the interface and do nothing
    /// here.
    /// </summary>
    public void OnPlayerJoined(NetworkRunner runner, PlayerRef player) { }
    public void OnPlayerLeft(NetworkRunner runner, PlayerRef player) { }
    public void OnInput(NetworkRunner runner, NetworkInput input) { }
    public void OnInputMissing(NetworkRunner runner, PlayerRef player, NetworkInput input) { }
    public void OnConnectRequest(NetworkRunner runner, NetworkRunnerCallbackArgs.ConnectRequest request, byte[] token) { }
    public void OnUserSimulationMessage(NetworkRunner runner, SimulationMessagePtr message) { }
    public void OnSessionListUpdated(NetworkRunner runner, List<SessionInfo> sessionList) { }
    public void OnCustomAuthenticationResponse(NetworkRunner runner, Dictionary<string, object> data) { }
    public void OnHostMigration(NetworkRunner runner, HostMigrationToken hostMigrationToken) { }
    public void OnReliableDataReceived(NetworkRunner runner, PlayerRef player, ArraySegment<byte> data) { }
    public void OnSceneLoadDone(NetworkRunner runner) { }
    public void OnSceneLoadStart(NetworkRunner runner) { }
    public void OnObjectExitAOI(NetworkRunner runner, NetworkObject obj, PlayerRef player) { }
    public void OnObjectEnterAOI(NetworkRunner runner, NetworkObject obj, PlayerRef player) { }
    public void OnReliableDataReceived(NetworkRunner runner, PlayerRef player, ReliableKey key, ArraySegment<byte> data) { }
    public void OnReliableDataProgress(NetworkRunner runner, PlayerRef player, ReliableKey key, float progress) { }
    #endregion
}
