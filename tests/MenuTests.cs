/*
 * Covers the start menu: boot state, the lobby and room routes, wallet login through the backend's
 * signed challenge, refused verification, server region selection and the message box popups. Each
 * test starts the game, clicks through the menu and checks the active scene, GlobalGameManager's
 * player and room properties, and the backend state.
 */
using Backend;
using Example;
using Fusion.Photon.Realtime;
using Thirdweb.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class MenuTests : GameTest
    {
        const string MessageBox = "MessageBoxCanvas/MessageBoxPopup/MessageBoxItem";

        [Fact]
        public void MenuBootsWithPersistentManagerAndHiddenRegionPanelAndTheLobbyRouteTakesTheLobbysSession()
        {
            StartGame();

            Assert.Equal(Scenes.First, SceneManager.GetActiveScene().name);
            Assert.False(Find("Canvas/StartPanel/ServerRegionPanel").activeSelf);
            Assert.False(Find("Canvas/StartPanel/LoadingIndicator").activeSelf);
            var manager = GlobalGameManager.Instance;

            Run("click Canvas/StartPanel/LobbyButton");

            // The lobby route loads LobbyScene with the fixed session name "LobbySession".
            Assert.Equal("LobbyScene", SceneManager.GetActiveScene().name);
            Assert.Equal("LobbySession", manager.RoomProperty.RoomName);
            // The manager survives the scene load: it is the same instance, and its object is
            // still in the hierarchy.
            Assert.Same(manager, GlobalGameManager.Instance);
            Assert.NotNull(Find("GlobalGameManager"));
        }

        [Fact]
        public void WalletLoginVerifiesTheSignedChallengeAndOpensTheWardrobe()
        {
            StartGame();

            // One click runs the whole login, including the nonce request and the verification,
            // before the wardrobe opens.
            Run("click Canvas/LoginPanel/GoogleButton");

            var player = GlobalGameManager.Instance.PlayerProperty;
            Assert.Equal("WardrobeScene", SceneManager.GetActiveScene().name);
            Assert.Equal("player@example.com", player.PlayerEmail);
            Assert.Equal("1", player.UserID);
            Assert.Equal("PlayerOne", player.PlayerName);
            Assert.Equal(BackendServer.State.User("1").WalletAddress, player.WalledID);
            // The session key is exactly six digits.
            Assert.Matches("^[0-9]{6}$", player.SpecialKey);
            Assert.False(Find(MessageBox).activeSelf);
            Assert.False(string.IsNullOrEmpty(API.APIHelper.ApiToken));
        }

        [Fact]
        public void WalletConnectLoginWithoutLinkedAccountsOpensTheWardrobe()
        {
            StartGame();
            // Switching the login to the WalletConnect type still ends in the wardrobe as user 1.
            Get<LoginPanelController>("Canvas/LoginPanel").LoginWallet = LoginPanelController.LoginWalletType.WalletConnectWallet;

            Run("click Canvas/LoginPanel/GoogleButton");

            Assert.Equal("WardrobeScene", SceneManager.GetActiveScene().name);
            Assert.Equal("1", GlobalGameManager.Instance.PlayerProperty.UserID);
        }

        [Fact]
        public void RefusedVerificationStaysOnTheMenuAndASecondClickStartsNothing()
        {
            StartGame();
            string address = BackendServer.State.User("1").WalletAddress;
            var log = new System.Collections.Generic.List<string>();
            Application.logMessageReceived += (message, stack, type) => log.Add(message);

            // Two clicks in a row before any frame runs, so the second one lands while the first
            // login is in progress.
            EngineHost.Click(Find("Canvas/LoginPanel/GoogleButton"));
            EngineHost.Click(Find("Canvas/LoginPanel/GoogleButton"));
            // RunUntil waits until the backend has issued a nonce for this wallet, and the nonce
            // is then replaced so the signed challenge no longer matches it.
            Assert.True(EngineHost.RunUntil(() => BackendServer.State.Nonces.ContainsKey(address)));
            lock (BackendServer.State) BackendServer.State.Nonces[address] = "stale-nonce";
            EngineHost.RunUntilIdle();

            // A single "Wallet address used" log line shows that the second click started no
            // second login.
            Assert.Single(log, m => m.StartsWith("Wallet address used for backend login"));
            Assert.Contains("Invalid nonce", log);
            Assert.Equal(Scenes.First, SceneManager.GetActiveScene().name);
            Assert.False(Find(MessageBox).activeSelf);
            // After the refused verification, the user id stays empty and no message box is shown.
            Assert.Equal("", GlobalGameManager.Instance.PlayerProperty.UserID);

            // With the backend stopped, the login request fails at the network level and only logs
            // the error.
            BackendServer.Stop();
            log.Clear();
            Run("click Canvas/LoginPanel/GoogleButton");
            Assert.Contains("Cannot connect to destination host", log);
        }

        [Fact]
        public void RoomRouteUsesThePlayersKeyAsSessionAndShowsTheLoadingIndicator()
        {
            StartGame();
            // The key is set before the Room click, so the room's session name equals it.
            GlobalGameManager.Instance.PlayerProperty.SetSpecialKey();

            EngineHost.Click(Find("Canvas/StartPanel/RoomButton"));
            // The loading indicator is visible right after the click, before any frame has run.
            Assert.True(Find("Canvas/StartPanel/LoadingIndicator").activeSelf);
            EngineHost.RunUntilIdle();

            var manager = GlobalGameManager.Instance;
            Assert.Equal("RoomScene", SceneManager.GetActiveScene().name);
            Assert.Equal(manager.PlayerProperty.SpecialKey, manager.RoomProperty.RoomName);
            Assert.Equal(153f, manager.PlayerProperty.playerAppearance.PlayerHeight);
        }

        [Fact]
        public void ServerRegionSelectionSelectsTheSavedRegionAndAppliesTheChosenOne()
        {
            // The region is saved before StartGame, so the panel opens with Europe highlighted
            // green.
            Assets.ServerRegionSettings.SelectedRegion = "eu";
            StartGame();
            const string panel = "Canvas/StartPanel/ServerRegionPanel";

            Run("click Canvas/StartPanel/RegionButton");
            Assert.True(Find(panel).activeSelf);
            Assert.Equal(Color.green, Get<Image>(panel + "/Regions/Region_Europe").color);
            Assert.Equal(Color.white, Get<Image>(panel + "/Regions/Region_Asia").color);

            Run($"click {panel}/Regions/Region_Asia");
            Run($"click {panel}/ApplyButton");
            Assert.Equal("asia", Assets.ServerRegionSettings.SelectedRegion);
            // Applying a region sets both the saved setting and Photon's fixed region.
            Assert.Equal("asia", PhotonAppSettings.Global.AppSettings.FixedRegion);
            Assert.Contains("Asia", Get<TextMeshProUGUI>(panel + "/Notification").text);

            Run($"click {panel}/Regions/Region_Auto (Best)");
            Run($"click {panel}/ApplyButton");
            // Choosing Auto (Best) clears the fixed region to null.
            Assert.Null(PhotonAppSettings.Global.AppSettings.FixedRegion);

            Run($"click {panel}/CloseButton");
            Assert.False(Find(panel).activeSelf);
        }

        [Fact]
        public void MessageBoxShowsClosesOnOkAndLoadingPopupsHaveNoButtons()
        {
            StartGame();

            MessageBoxPopup.Show("Saved", "Notice");
            // A message box shown with a title gets an active Ok button, and clicking it closes
            // the box.
            Assert.True(Find(MessageBox + "/Buttons/OkButton").activeInHierarchy);
            Assert.Equal("Saved", Get<TextMeshProUGUI>(MessageBox + "/Body").text);
            Run($"click {MessageBox}/Buttons/OkButton");
            Assert.False(Find(MessageBox).activeSelf);

            MessageBoxPopup.Show("Working...").ShowAsLoadingPopup();
            // A loading popup hides the whole Buttons row.
            Assert.False(Find(MessageBox + "/Buttons").activeSelf);
            MessageBoxPopup.Show("Still working...").ShowAsLoadingPopup(); // every item busy: a copy
            MessageBoxPopup.HideLoadingPopups();
            // GetComponentsInChildren(true) includes inactive items, so this checks that
            // HideLoadingPopups deactivates the copy as well as the original item.
            Assert.All(Find("MessageBoxCanvas/MessageBoxPopup").GetComponentsInChildren<MessageBoxPopupItem>(true), i => Assert.False(i.gameObject.activeSelf));
        }
    }
}
