/*
 * Sends the player from the start menu into the lobby, a private room, the wardrobe or a chosen
 * list of custom scenes. Each entry point cancels background downloads, sets player appearance
 * 153, stores a session name in the global room properties and starts an Addressables scene load.
 * That load uses the default Single mode, so the new scene replaces the menu. Lobby and custom
 * trips look up the session name by scene name, while room and wardrobe trips use the player's
 * SpecialKey. The region panel starts hidden and is toggled from the UI.
 */
using Fusion;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;

public class StartManager : MonoBehaviour
{
    public static StartManager Instance;

    [Header("Player UI ref")]
    [SerializeField]
    private GameObject sceneLoadingIndicator;

    [Header("Custom Scene Loading")]
    [SerializeField]
    private DestinationSettings destination;

    [Header("UI refs")]
    [SerializeField]
    private GameObject serverRegionPanel;
    private string loadingSceneName = "LoadingScreenSceneVR";

    private void Awake()
    {
        // Each new instance overwrites Instance without checking for an earlier one.
        Instance = this;
        sceneLoadingIndicator.SetActive(false);
    }

    private void Start()
    {
        SetRegionPanel(false);
        // The menu's routes name online sessions; an offline one is set on the way (SceneSessionManager).
        GlobalGameManager.Instance.RoomProperty.SetRoomStatus(false);
    }

    public void OnConnectToLobby()
    {
        if(BackgroundDownloadHandler.Instance)
            BackgroundDownloadHandler.Instance.CancelBackgroundDownloads();

        GlobalGameManager.Instance.PlayerProperty.SetPlayerAppearance(153);
        GlobalGameManager.Instance.RoomProperty.SetSessionName(GlobalGameManager.Instance.SessionDataSettings.FindSessionNameBySceneName("LobbyScene"));
        // The load is not awaited, so the method returns while the scene streams in; this path
        // shows no loading indicator.
        Addressables.LoadSceneAsync("LobbyScene");

    }

    public void OnConnectToRoom()
    {
        if (BackgroundDownloadHandler.Instance)
            BackgroundDownloadHandler.Instance.CancelBackgroundDownloads();

        GlobalGameManager.Instance.PlayerProperty.SetPlayerAppearance(153);

        GlobalGameManager.Instance.RoomProperty.SetSessionName(GlobalGameManager.Instance.PlayerProperty.SpecialKey);

        sceneLoadingIndicator.SetActive(true);
        Addressables.LoadSceneAsync("RoomScene");
    }

    public void OnConnectToWardrobe()
    {
        if (BackgroundDownloadHandler.Instance)
            BackgroundDownloadHandler.Instance.CancelBackgroundDownloads();

        GlobalGameManager.Instance.PlayerProperty.SetPlayerAppearance(153);
        GlobalGameManager.Instance.RoomProperty.SetSessionName(GlobalGameManager.Instance.PlayerProperty.SpecialKey);
        sceneLoadingIndicator.SetActive(true);
        Addressables.LoadSceneAsync("WardrobeScene");
    }

    public void OnConnectCustomScene(List<string> scenes)
    {
        if (BackgroundDownloadHandler.Instance)
            BackgroundDownloadHandler.Instance.CancelBackgroundDownloads();

        GlobalGameManager.Instance.PlayerProperty.SetPlayerAppearance(153);

        GlobalGameManager.Instance.RoomProperty.SetSessionName(GlobalGameManager.Instance.SessionDataSettings.FindSessionNameBySceneName(loadingSceneName));

        sceneLoadingIndicator.SetActive(true);
        // BuildDestinationConfig.Instance must be set here or this line throws. Destroy takes
        // effect at the end of the frame, so the object is gone before the loading scene
        // activates.
        Destroy(BuildDestinationConfig.Instance.gameObject);
        destination.DestinationScenes(scenes);
        Addressables.LoadSceneAsync(loadingSceneName);
    }

    //[UI CALL] Server Region Panel Maintain
    public void SetRegionPanel(bool status)
    {
        serverRegionPanel.SetActive(status);
    }

}
