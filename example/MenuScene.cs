using Thirdweb.Unity;
using UnityEngine;
using UnityEngine.UI;
using static Example.Build;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>GDPRScreenSceneVR: the main menu with the wallet login.</summary>
        public static void Menu()
        {
            var global = Object("GlobalGameManager", null, false);
            var notification = Add<ChatNotificationEffect>("ChatNotification", global.transform);
            Set(notification, "audioSource", notification.gameObject.AddComponent<AudioSource>());
            Set(notification, "notificationClip", new AudioClip { name = "ChatNotification" });
            var globalManager = global.AddComponent<GlobalGameManager>();
            Set(globalManager, "playerProperty", Assets.PlayerProperty);
            Set(globalManager, "roomProperty", Assets.RoomProperty);
            Set(globalManager, "sessionDataSettings", Assets.SessionDataSettings);
            Set(globalManager, "chatNotificationEffect", notification);
            Set(global.AddComponent<SceneSessionManager>(), "runner", Add<Fusion.NetworkRunner>("NetworkRunner", global.transform));
            global.SetActive(true);

            Add<ThirdwebManager>("ThirdwebManager");
            Add<CursorController>("CursorController");
            Add<SceneStoreHandler>("SceneStoreHandler");
            var config = Object("BuildDestinationConfig", null, false);
            config.AddComponent<BuildDestinationConfig>().sceneLabelsData = Assets.SceneLabels("RoomScene", "GardenScene");
            config.SetActive(true);

            var canvas = Panel("Canvas");
            canvas.AddComponent<Canvas>();
            MessageBox();

            var login = Panel("LoginPanel", canvas.transform, false);
            var loginPanel = login.AddComponent<LoginPanelController>();
            loginPanel.LoginWallet = LoginPanelController.LoginWalletType.InAppWallet;
            loginPanel.appleButton = Button("AppleButton", login.transform, "Sign in with Apple");
            loginPanel.googleButton = Button("GoogleButton", login.transform, "Sign in with Google");
            login.SetActive(true);

            var start = Panel("StartPanel", canvas.transform, false);
            var startManager = start.AddComponent<StartManager>();
            Set(startManager, "sceneLoadingIndicator", Panel("LoadingIndicator", start.transform));
            Set(startManager, "destination", Assets.DestinationSettings);
            var regionPanel = Panel("ServerRegionPanel", start.transform, false);
            Set(startManager, "serverRegionPanel", regionPanel);
            Button("LobbyButton", start.transform, "Lobby", startManager, nameof(StartManager.OnConnectToLobby));
            Button("RoomButton", start.transform, "Room", startManager, nameof(StartManager.OnConnectToRoom));
            Button("WardrobeButton", start.transform, "Wardrobe", startManager, nameof(StartManager.OnConnectToWardrobe));
            Button("RegionButton", start.transform, "Server region", startManager, nameof(StartManager.SetRegionPanel), true);
            start.SetActive(true);

            var regionPrefab = EngineHost.MakePrefab("RegionButton");
            regionPrefab.AddComponent<RectTransform>();
            regionPrefab.AddComponent<Image>();
            regionPrefab.AddComponent<Button>();
            Text("Label", regionPrefab.transform);
            var regions = regionPanel.AddComponent<ServerRegionSelectManager>();
            regions.serverRegionSettings = Assets.ServerRegionSettings;
            regions.buttonsParent = Panel("Regions", regionPanel.transform).transform;
            regions.buttonPrefab = regionPrefab;
            regions.applyButton = Button("ApplyButton", regionPanel.transform, "Apply");
            regions.notificationText = Text("Notification", regionPanel.transform);
            Button("CloseButton", regionPanel.transform, "Close", startManager, nameof(StartManager.SetRegionPanel), false);
            regionPanel.SetActive(true);
        }

        /// <summary>The message box with one item, on its own canvas that it keeps across scenes.</summary>
        static void MessageBox()
        {
            var canvas = Panel("MessageBoxCanvas");
            canvas.AddComponent<Canvas>();
            var box = Panel("MessageBoxPopup", canvas.transform, false);
            var container = Panel("MessageBoxItem", box.transform, false);
            var popupItem = container.AddComponent<MessageBoxPopupItem>();
            Set(popupItem, "container", container);
            Set(popupItem, "titleText", Text("Title", container.transform));
            Set(popupItem, "bodyText", Text("Body", container.transform));
            var buttons = Panel("Buttons", container.transform);
            Set(popupItem, "buttonsGroup", buttons);
            var ok = Button("OkButton", buttons.transform, "Ok");
            Set(popupItem, "yesOkButton", ok);
            Set(popupItem, "yesOkButtonText", ok.GetComponentInChildren<TMPro.TextMeshProUGUI>(true));
            var no = Button("NoButton", buttons.transform, "No");
            Set(popupItem, "noButton", no);
            Set(popupItem, "noButtonText", no.GetComponentInChildren<TMPro.TextMeshProUGUI>(true));
            Set(popupItem, "cancelButton", Button("CancelButton", container.transform, "X"));
            var popup = box.AddComponent<MessageBoxPopup>();
            Set(popup, "items", new System.Collections.Generic.List<MessageBoxPopupItem> { popupItem });
            Set(popup, "dontDestroyCanvas", canvas);
            box.SetActive(true);
        }
    }
}
