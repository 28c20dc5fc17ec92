/*
 * Drives the tablet's Friends app and the in-room profile card against the backend server's state.
 * InRoom logs in, loads the room, opens the Friends panel and returns BackendServer.State, so
 * tests can seed friend requests and check friendships directly. Path helpers resolve everything
 * under F, Join spawns remote players with a chosen profile, and every Unity log message is
 * collected into log from construction until Dispose.
 */
using System.Linq;
using Backend;
using Example;
using Fusion;
using TMPro;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class FriendsTests : GameTest
    {
        /// <summary>
        /// F ends in a slash and P is relative to F, so Text(P + ...) reads the profile card inside
        /// the Friends app.
        /// </summary>
        const string F = "TabletCanvas/Tablet/FriendsApp/", P = "Profile/";
        readonly System.Collections.Generic.List<string> log = new();

        public FriendsTests() => Application.logMessageReceived += OnLog;
        void OnLog(string message, string stack, LogType type) => log.Add(message);
        public override void Dispose() { Application.logMessageReceived -= OnLog; base.Dispose(); }

        // Logged in, in the room, the tablet open on Friends (through the game's own calls).
        static BackendState InRoom()
        {
            StartGame();
            Run("click Canvas/LoginPanel/GoogleButton");
            // The room scene is loaded directly through Addressables after login, and RunUntilIdle
            // lets the load and the backend requests finish before the tablet is used.
            Addressables.LoadSceneAsync("RoomScene");
            EngineHost.RunUntilIdle();
            TabletUIFollower.Instance.ToggleTablet();
            TabletUIManager.Instance.OpenApplicationPanel(TabletUIManager.Instance.FriendsPanel);
            EngineHost.RunUntilIdle();
            return BackendServer.State;
        }

        /// <summary>
        /// Collects every TMP label under the panel's current Page in hierarchy order, so the
        /// expected arrays list the entries' displayed names.
        /// </summary>
        static string[] Names(string panel) => Find(F + panel + "/Page").GetComponentsInChildren<TMP_Text>().Select(t => t.text).ToArray();
        static string Text(string path) => Get<TMP_Text>(F + path).text;
        static bool On(string path) => Find(F + path).activeSelf;
        static bool Can(string button) => Get<Button>(F + "FriendsPanel/" + button).interactable;
        /// <summary>
        /// The Actions group is interactable only while an entry is selected, as the clicks in
        /// these tests show.
        /// </summary>
        static bool Live(string panel) => Get<CanvasGroup>(F + panel + "/Actions").interactable;
        static void Click(string path) => Run("click " + F + path);

        static NetworkedPlayer Join(string id, string name, string picture = "")
        {
            NetworkedPlayer p = null;
            // The callback fills in the profile on the spawned object; p stays null until the
            // callback has run.
            FusionHost.JoinRemote(Prefabs.Player, o =>
            {
                p = o.GetComponent<NetworkedPlayer>();
                (p.UserID, p.PlayerName, p.PlayerProfilePictureUrl) = (id, name, picture);
            });
            EngineHost.RunUntilIdle();
            return p;
        }

        /// <summary>
        /// True when any chat tab has a label, including one on an inactive child, whose text
        /// equals the name.
        /// </summary>
        static bool ChatTab(string name) => Object.FindObjectsByType<NetworkChatTabButton>(FindObjectsSortMode.None)
            .Any(tab => tab.GetComponentsInChildren<TMP_Text>(true).Any(t => t.text == name));

        [Fact]
        public void ListsPageAndFillTheCard()
        {
            var state = InRoom();
            Assert.Equal(new[] { "Alice", "Dave", "Erin" }, Names("FriendsPanel"));
            // Five friends are shown three per page, which gives two page indicators.
            Assert.Equal("5 friends found", Text("Loader/Message"));
            Assert.Equal(2, Find(F + "FriendsPanel/Pages").transform.childCount);
            Assert.NotNull(Get<Image>(F + "FriendsPanel/Page/FriendEntry(Clone)/Picture").sprite);
            Assert.False(Can("PreviousButton"));
            Click("FriendsPanel/NextButton");
            Assert.Equal(new[] { "Frank", "Grace" }, Names("FriendsPanel"));
            // On the last page Next is disabled, and the actions stay off until an entry is
            // picked.
            Assert.True(Can("PreviousButton") && !Can("NextButton") && !Live("FriendsPanel"));
            Click("FriendsPanel/Page/FriendEntry(Clone)");
            Assert.Equal("Frank", Text("FriendsPanel/Card/Detail/Name"));
            Assert.True(On("FriendsPanel/Card/Avatar") && Live("FriendsPanel"));

            // The request is added straight to the backend state; after the wait, switching to
            // Incoming shows the spinner and hides the friends list until RunUntilIdle finishes
            // the fetch.
            state.Requests.Add(new FriendRequest { RequestId = "9", FromId = "5", ToId = "1" });
            Run("wait 3");
            EngineHost.Click(Find(F + "Toggles/IncomingToggle"));
            Assert.True(On("Loader/Spinner") && On("Loader") && !On("FriendsPanel"));
            EngineHost.RunUntilIdle();
            // The new request from user 5 is listed as "Player_5" after Bob's.
            Assert.Equal(new[] { "Bob", "Player_5" }, Names("IncomingPanel"));
            Click("Toggles/OutgoingToggle");
            Assert.Equal(new[] { "Carol" }, Names("OutgoingPanel"));
        }

        [Fact]
        public void RejectAcceptRemoveAndMessage()
        {
            var state = InRoom();
            // A request from user 10 is added after the existing one from user 3, so the first
            // entry clicked below is the one from user 3.
            state.Requests.Add(new FriendRequest { RequestId = "9", FromId = "10", ToId = "1" });
            Click("Toggles/IncomingToggle");
            Click("IncomingPanel/Page/FriendEntry(Clone)");
            Click("IncomingPanel/Actions/RejectButton");
            Assert.False(state.Requests.Any(r => r.FromId == "3") || state.AreFriends("1", "3"));
            Assert.Equal(new[] { "Heidi" }, Names("IncomingPanel"));
            // Rejecting removes the request without creating a friendship and clears the
            // selection, which hides the avatar and disables the actions.
            Assert.False(On("IncomingPanel/Card/Avatar") || Live("IncomingPanel"));
            Click("IncomingPanel/Page/FriendEntry(Clone)");
            Click("IncomingPanel/Actions/AcceptButton");
            Assert.True(state.AreFriends("1", "10") && Names("IncomingPanel").Length == 0);

            // Dave (user 6) is in the session while Alice (user 2) is not, so messaging Alice only
            // logs the "not in this session" message.
            Join("6", "Dave");
            Click("Toggles/FriendsToggle");
            Click("FriendsPanel/Page/FriendEntry(Clone)");
            Click("FriendsPanel/Actions/MessageButton");
            Assert.Contains("Friend is not in this session: 2", log);
            Click("FriendsPanel/Actions/RemoveButton");
            Assert.False(state.AreFriends("1", "2") || Live("FriendsPanel"));
            // Removing Alice moves Dave to the first entry, and messaging him opens a chat tab.
            Assert.Equal(new[] { "Dave", "Erin", "Frank" }, Names("FriendsPanel"));
            Click("FriendsPanel/Page/FriendEntry(Clone)");
            Click("FriendsPanel/Actions/MessageButton");
            Assert.True(ChatTab("Dave"));
        }

        [Fact]
        public void ProfileCardFollowsTheFriendship()
        {
            var state = InRoom();
            void Open(NetworkedPlayer player)
            {
                // The tablet is closed first so that the interaction is shown to open it again.
                if (TabletUIFollower.Instance.isTabletVisible) TabletUIFollower.Instance.ToggleTablet();
                FriendPanelController.Instance.OnInteractionComplete(player);
                EngineHost.RunUntilIdle();
            }

            // Alice is a friend and her picture URL points at the backend, so the card loads a
            // sprite and shows the friend buttons.
            Open(Join("2", "Alice", APISettings.Environment.url + "/images/alice.webp"));
            Assert.True(TabletUIFollower.Instance.isTabletVisible);
            Assert.Equal("Alice", Text(P + "Card/Detail/Name"));
            Assert.NotNull(Get<Image>(F + P + "Card/Avatar").sprite);
            Assert.True(On(P + "FriendButtons") && !On(P + "AddButtons"));
            Click(P + "FriendButtons/MessageButton");
            Assert.True(ChatTab("Alice"));
            Click(P + "FriendButtons/RemoveButton");
            Assert.True(!state.AreFriends("1", "2") && On(P + "AddButtons"));

            // Carol already has an outgoing request from the local user (she is listed in
            // OutgoingPanel in ListsPageAndFillTheCard), so neither button set is shown.
            Open(Join("4", "Carol"));
            Assert.False(On(P + "AddButtons") || On(P + "FriendButtons"));
            Open(Join("10", "Heidi"));
            // Adding Heidi records a request from user 1 to user 10 and hides the Add buttons.
            Click(P + "AddButtons/AddButton");
            Assert.Contains(state.Requests, r => r.FromId == "1" && r.ToId == "10");
            Assert.False(On(P + "AddButtons"));

            // With an expired token the friendship lookup fails; the card falls back to the Add
            // buttons and the loader message carries the 401.
            API.APIHelper.ApiToken = "expired";
            Open(Join("6", "Dave"));
            Assert.True(On(P + "AddButtons"));
            Assert.Contains("401", Text("Loader/Message"));
        }
    }
}
