/*
 * Exercises player registration, global and private chat, chat input focus and the connection-loss
 * panel. Each test drives the running game through text commands and clicks, then checks the scene
 * hierarchy, the RPCs the runner recorded and the TMP labels. Most tests start with
 * EnterRoomWithAlice, which writes the local profile onto the shared player property asset, enters
 * the room and has remote user 2 join. Remote, Rows and Text then locate players, message rows and
 * labels by hierarchy path. The connection tests hook Unity's log stream through BeforeShutdown to
 * snapshot the panel when the runner logs its shutdown, and Dispose removes that hook before the
 * base reset.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using Fusion;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class ChatTests : GameTest
    {
        /// <summary>
        /// Chat ends in a slash, so callers append child names to it directly, while Tabs and
        /// Status are joined to their children with an explicit "/".
        /// </summary>
        const string Chat = "Canvas/Chat/", Tabs = "Canvas/Chat/ChatPanel/Tabs", Status = "NetworkRunner(Clone)/ConnectionCanvas/ConnectionPanel";

        /// <summary>The room from the menu's Room button, with the profile a login records; Alice (user 2) joins.</summary>
        static void EnterRoomWithAlice()
        {
            // The profile is written after StartGame and before the Room click, so the local
            // player spawned in the room carries these values, as
            // PlayersRegisterAndOnlyTheOwnerWritesItsProfile asserts.
            StartGame();
            var me = Assets.PlayerProperty;
            me.SetWalletID("0xME"); me.SetGameUserID("1"); me.SetPlayerName("PlayerOne");
            Run("click Canvas/StartPanel/RoomButton");
            Run("join 2 Alice");
        }

        /// <summary>
        /// Single throws unless exactly one player without input authority has this user id, so a
        /// duplicate join or a missing join fails the test here.
        /// </summary>
        static NetworkedPlayer Remote(string id) =>
            Object.FindObjectsByType<NetworkedPlayer>(FindObjectsSortMode.None).Single(p => !p.HasInputAuthority && p.UserID == id);

        /// <summary>
        /// Returns the Content object's direct children in sibling order, so index 0 is the
        /// earliest row added to that view.
        /// </summary>
        static GameObject[] Rows(string view) =>
            Find($"{Chat}ChatPanel/{view}/Content").transform.Cast<Transform>().Select(t => t.gameObject).ToArray();

        /// <summary>
        /// If no child exists at the path, transform.Find returns null and the GetComponent call
        /// throws, which fails the test.
        /// </summary>
        static string Text(Component c, string path) => c.transform.Find(path).GetComponent<TMP_Text>().text;

        [Fact]
        public void PlayersRegisterAndOnlyTheOwnerWritesItsProfile()
        {
            EnterRoomWithAlice();
            var local = NetworkedPlayer.Local;
            var alice = Remote("2");
            var chat = GlobalGameManager.Instance.ChatController;
            // The local values are exactly what EnterRoomWithAlice wrote; for Alice only the first
            // ten characters of her wallet id are compared.
            Assert.Equal(("0xME", "1", "PlayerOne"), (local.WalletID.ToString(), local.UserID, local.PlayerName));
            Assert.Equal(("Alice", "0x659128f2"), (alice.PlayerName, alice.WalletID.ToString()[..10]));
            Assert.EndsWith("/images/alice.webp", alice.PlayerProfilePictureUrl.ToString());
            Assert.True(chat.TryGetPlayer(alice.InputAuthority, out var found) && found == alice);
            // The local player's name tag is inactive, while the remote player's tag shows the
            // name in upper case.
            Assert.False(local.transform.Find("NameTag").gameObject.activeSelf);
            Assert.Equal("ALICE", Text(alice, "NameTag"));

            // The PlayerRef is read before "leave 2" so it can still be used afterwards to check
            // that the controller dropped Alice's entry.
            var aliceRef = alice.InputAuthority;
            Run("leave 2");
            Assert.Same(local, NetworkedPlayer.Local);
            Assert.False(chat.TryGetPlayer(aliceRef, out _));
            // After the timeout disconnect the static Local reference is cleared.
            Run("disconnect Timeout");
            Assert.Null(NetworkedPlayer.Local);
        }

        [Fact]
        public void GlobalChatShowsRowsAndBubblesAndDropsBlanks()
        {
            EnterRoomWithAlice();
            Run($"type {Chat}Input hello");
            Run("key Return");
            // The own message gets a row using the Mine layout and the local picture sprite, and
            // the send goes out as the global message RPC.
            var mine = Rows("GlobalMessages").Single();
            Assert.Equal("<b>PlayerOne</b>: hello", Text(mine.transform, "Mine/Text"));
            Assert.Equal("LocalPicture", mine.transform.Find("Mine/Icon").GetComponent<Image>().sprite.name);
            Assert.Equal("RPC_SendGlobalMessage", FusionHost.Runner.SentRpcs.Last().Method);
            var local = NetworkedPlayer.Local;
            Assert.Equal("hello", Text(local, "ChatBubble"));
            // Waiting a little past five seconds must empty the bubble text and fade its
            // CanvasGroup to alpha 0.
            Run("wait 5.1");
            Assert.Equal(("", 0f), (Text(local, "ChatBubble"), local.GetComponentInChildren<CanvasGroup>().alpha));

            // The RPC count is captured so that neither a Send click with empty input nor Return
            // on whitespace-only input can add an RPC.
            int sent = FusionHost.Runner.SentRpcs.Count;
            Run($"click {Chat}SendButton");
            EngineHost.Type(Find(Chat + "Input"), "   ");
            Run("key Return");
            Assert.Equal(sent, FusionHost.Runner.SentRpcs.Count);

            // With a private chat open, Alice's next global message must mark the Global tab's
            // Unread badge; "idle" lets the tab switch settle before she speaks.
            NetworkChatUI.Instance.OpenPrivateChat(Remote("2"));
            Run("idle");
            Run("say 2 hi there");
            // Index 1, because the local "hello" row from earlier in this test sits at index 0.
            var theirs = Rows("GlobalMessages")[1];
            Assert.Equal("<b>Alice</b>: hi there", Text(theirs.transform, "Other/Text"));
            Assert.NotNull(theirs.transform.Find("Other/Icon").GetComponent<Image>().sprite);
            Assert.True(Find(Tabs + "/GlobalTab/Unread").activeSelf);
            Assert.Equal("hi there", Text(Remote("2"), "ChatBubble"));
        }

        [Fact]
        public void PrivateChatsReachOnlyTheTargetAndKeepTheirRows()
        {
            EnterRoomWithAlice();
            // Dave (user 6) joins so there is a second sender whose messages must stay out of
            // Alice's conversation.
            Run("join 6 Dave");
            var alice = Remote("2");
            NetworkChatUI.Instance.OpenPrivateChat(alice);
            EngineHost.RunUntilIdle();
            Run($"type {Chat}Input just for you");
            Run($"click {Chat}SendButton");
            Assert.Equal("<b>PlayerOne</b>: just for you", Text(Rows("PrivateMessages").Single().transform, "Mine/Text"));
            var rpc = FusionHost.Runner.SentRpcs.Last();
            // The RPC targets only Alice's input authority, is not invoked locally, and carries
            // the channel id "private_1_2", matching local user 1 and Alice's user 2.
            Assert.Equal(("RPC_SendPrivateMessage", alice.Object.InputAuthority, false, "private_1_2"),
                (rpc.Method, rpc.TargetPlayer.Value, rpc.InvokedLocally, rpc.Args[2]));

            // Dave whispers before Alice; both tabs exist afterwards, Alice's first because it was
            // opened before either whisper.
            Run("whisper 6 over here");
            Run("whisper 2 got it");
            Assert.Equal("ChatNotification", Get<AudioSource>("GlobalGameManager/ChatNotification").lastPlayedClip.name);
            // Skip(1) leaves out the first child of Tabs, so only the two conversation tabs are
            // compared.
            var tabs = Find(Tabs).transform.Cast<Transform>().Skip(1).ToArray();
            Assert.Equal(new[] { "Alice", "Dave" }, tabs.Select(t => Text(t, "Name")));
            Assert.True(tabs[1].Find("Unread").gameObject.activeSelf);
            // The rows are the local message, Dave's and Alice's. While Alice's tab is selected,
            // only her conversation's rows are active.
            Assert.Equal(new[] { true, false, true }, Rows("PrivateMessages").Select(r => r.activeSelf));
            EngineHost.Click(tabs[1].gameObject);
            // Clicking Dave's tab flips the visibility, so rows from other conversations are
            // hidden rather than destroyed.
            Assert.Equal(new[] { false, true, false }, Rows("PrivateMessages").Select(r => r.activeSelf));
        }

        [Fact]
        public void ReturnFocusesEscapeUnfocusesPanelHidesAndExtends()
        {
            EnterRoomWithAlice();
            var chat = NetworkChatUI.Instance;
            var placeholder = Get<TMP_Text>(Chat + "Input/Placeholder");
            const string unfocused = "Press \"Enter\" To Send Message";
            Assert.Equal((unfocused, false), (placeholder.text, Cursor.visible));
            Run("click Canvas/TabletButton");
            Run("key Return");
            Assert.True(chat.IsChatInputFocused && Cursor.visible);
            // Focusing the chat input closes the tablet that the click just opened.
            Assert.False(Find("TabletCanvas/Tablet").activeSelf);
            // V is typed into the focused input, so the desktop camera keeps its FPS view mode.
            Run("key V"); // typed into the chat: the camera keeps its view
            Assert.Equal(Fusion.XR.Shared.Desktop.CameraViewMode.FPS, Get<Fusion.XR.Shared.Desktop.MouseCameraExtended>("Rigs/DesktopRig").viewMode);
            Assert.Equal(("Please Type Your Message", FontStyles.Bold), (placeholder.text, placeholder.fontStyle));
            Run("key Escape");
            Assert.False(chat.IsChatInputFocused || Cursor.visible);
            Assert.Equal(unfocused, placeholder.text);

            var panel = Get<CanvasGroup>(Chat + "ChatPanel");
            Run($"click {Chat}ShowChatButton");
            // ShowChatButton hides the panel completely: alpha 0 and no raycast blocking.
            Assert.Equal((0f, false), (panel.alpha, panel.blocksRaycasts));
            Run("key Return");
            // Return brings the hidden panel back and focuses the input in the same step.
            Assert.True(panel.alpha == 1f && chat.IsChatInputFocused);

            var arrow = Find(Chat + "ExtendButton/Arrow").transform;
            Run($"click {Chat}ExtendButton");
            // Each Extend click toggles the panel height between 250 and 400 and mirrors the arrow
            // by flipping its y scale.
            Assert.Equal((400f, -1f), (((RectTransform)panel.transform).sizeDelta.y, arrow.localScale.y));
            Run($"click {Chat}ExtendButton");
            Assert.Equal((250f, 1f), (((RectTransform)panel.transform).sizeDelta.y, arrow.localScale.y));
        }

        /// <summary>
        /// Yields "hidden" when the panel is inactive; otherwise Title|Message, followed by "|Name"
        /// for each active item among retry, back-to-menu and loader, in that fixed order, for
        /// example "Connection Lost|Lost connection: Timeout|RetryButton".
        /// </summary>
        static string PanelState() => !Find(Status).activeSelf ? "hidden" : Get<TMP_Text>(Status + "/Title").text + "|" + Get<TMP_Text>(Status + "/Message").text
            + string.Concat(new[] { "RetryButton", "BackToMenuButton", "RadialLoader" }.Where(n => Find(Status + "/" + n).activeSelf).Select(n => "|" + n));

        /// <summary>
        /// Kept as a field so Dispose can unsubscribe it; in tests that never call BeforeShutdown
        /// it stays null, and removing a null delegate does nothing.
        /// </summary>
        Application.LogCallback hook;

        // Panel states when the runner logs its shutdown, before OnShutdown reaches the panel.
        List<string> BeforeShutdown(bool clickRetry)
        {
            var seen = new List<string>();
            Application.logMessageReceived += hook = (text, _, _) =>
            {
                // Only log lines starting with "[Fusion] Shutdown" trigger a snapshot; every other
                // message is ignored.
                if (!text.StartsWith("[Fusion] Shutdown")) return;
                seen.Add(PanelState());
                // The second snapshot is added only when retry was requested and the click
                // actually landed, capturing the panel right after Retry.
                if (clickRetry && EngineHost.Click(Find(Status + "/RetryButton"))) seen.Add(PanelState());
            };
            // The list is returned empty and filled later by the handler while the following
            // commands run.
            return seen;
        }

        public override void Dispose()
        {
            // The handler is removed before the base reset, so it never runs against the next
            // test's objects.
            Application.logMessageReceived -= hook;
            base.Dispose();
        }

        [Fact]
        public void ConnectionPanelShowsLostRetryAndShutdown()
        {
            EnterRoomWithAlice();
            Assert.Equal("hidden", PanelState());
            var seen = BeforeShutdown(true);
            Run("disconnect Timeout");
            // Retry replaces the lost-connection state with Reconnecting and the loader before the
            // shutdown log arrives.
            Assert.Equal(new[] { "Connection Lost|Lost connection: Timeout|RetryButton", "Reconnecting|Retrying connection...|RadialLoader" }, seen);
            Assert.Equal("Shutdown|Disconnected: PhotonCloudTimeout|BackToMenuButton", PanelState());
            // The final Shutdown state shows the cursor and freezes the game with time scale 0.
            Assert.True(Cursor.visible && Time.timeScale == 0f);
            Run($"click {Status}/BackToMenuButton");
            Assert.Equal(Scenes.First, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void FailedConnectShowsReconnectingThenShutdown()
        {
            StartGame();
            var seen = BeforeShutdown(false);
            // The failure is queued before the Room click so that the click's connection attempt
            // is the one that fails; the panel skips Connection Lost and goes straight to
            // Reconnecting.
            Run("fail ServerFull");
            Run("click Canvas/StartPanel/RoomButton");
            Assert.Equal(new[] { "Reconnecting|Reconnect failed: ServerFull|RadialLoader" }, seen);
            Assert.Equal("Shutdown|Disconnected: GameIsFull|BackToMenuButton", PanelState());
        }
    }
}
