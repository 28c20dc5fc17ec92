/*
 * Builds the room's chat UI and the network runner prefab by creating objects and wiring each
 * component field by name through Set. RoomChat assembles the scene-side chat under the room
 * canvas. It uses Messages for the two message containers and the Part helpers for the chat-tab
 * and message-row templates, which are made with EngineHost.MakePrefab rather than as scene
 * panels. Finally it hands RunnerPrefab's result to the NetworkSessionStarter already in the
 * scene, so it must run after that starter exists.
 */
using Fusion;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Example.Build;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>The room's chat (global and private tabs) and the runner prefab that carries the connection panel.</summary>
        static partial void RoomChat(RoomContext room)
        {
            // The root is created inactive and switched on only after every field is set, so the
            // Awake and OnEnable calls Unity makes on activation see a fully wired NetworkChatUI.
            var root = Panel("Chat", room.Canvas.transform, false);
            var chat = root.AddComponent<NetworkChatUI>();
            var panel = Panel("ChatPanel", root.transform);
            Set(chat, "chatTextPanel", panel.transform);
            Set(chat, "chatTextPanelCanvasGroup", panel.AddComponent<CanvasGroup>());
            Set(chat, "scrollRect", panel.AddComponent<ScrollRect>());
            // Both containers are built as siblings inside ChatPanel, which carries the single
            // ScrollRect and CanvasGroup.
            Set(chat, "globalContent", Messages("GlobalMessages", panel));
            Set(chat, "privateContent", Messages("PrivateMessages", panel));
            var tabs = Panel("Tabs", panel.transform);
            // One template serves twice: a scene copy becomes the fixed global tab, and the
            // template itself is handed over as the prefab for private tabs under the same Tabs
            // parent.
            var tab = ChatTab();
            var global = UnityEngine.Object.Instantiate(tab, tabs.transform);
            global.name = "GlobalTab";
            Set(chat, "globalChatButton", global);
            Set(chat, "privateChatButtonParent", tabs.transform);
            Set(chat, "privateChatButtonPrefab", tab);
            Set(chat, "messagePrefab", ChatMessage());
            Set(chat, "localPlayerProfilePicture", Placeholder.Sprite("LocalPicture"));
            Set(chat, "localGlobalChatPicture", Placeholder.Sprite("GlobalChat"));
            var input = Input("Input", root.transform);
            Set(chat, "inputField", input);
            Set(chat, "inputFieldPlaceholder", input.placeholder);
            Button("SendButton", root.transform, "Send", chat, nameof(NetworkChatUI.OnSendButton));
            // The extend button gets no label text; its Arrow child is what the chat component
            // receives as extendArrowIcon.
            var extend = Button("ExtendButton", root.transform, null, chat, nameof(NetworkChatUI.ExtendChat));
            Set(chat, "extendArrowIcon", Panel("Arrow", extend.transform).transform);
            Button("ShowChatButton", root.transform, "Chat", chat, nameof(NetworkChatUI.ShowChat));
            root.SetActive(true);
            // FindObjectOfType finds the starter only because Room calls SessionStarter before
            // RoomChat.
            Set(UnityEngine.Object.FindObjectOfType<NetworkSessionStarter>(), "runnerPrefab", RunnerPrefab());
        }

        /// <summary>
        /// Makes a panel with a Content child and returns its container component, with
        /// scrollViewParent set to the panel itself and contentContainer set to the child.
        /// </summary>
        static NetworkChatMessageContainer Messages(string name, GameObject parent)
        {
            var view = Panel(name, parent.transform);
            var container = view.AddComponent<NetworkChatMessageContainer>();
            Set(container, "scrollViewParent", view.transform);
            Set(container, "contentContainer", Panel("Content", view.transform).transform);
            return container;
        }

        /// <summary>
        /// Prefab-side counterpart of Panel: MakePrefab creates the object, and a RectTransform is
        /// added so the part can take part in UI layout.
        /// </summary>
        static GameObject Part(string name, GameObject parent = null)
        {
            var go = EngineHost.MakePrefab(name, parent);
            go.AddComponent<RectTransform>();
            return go;
        }

        static TextMeshProUGUI PartText(string name, GameObject parent) => Part(name, parent).AddComponent<TextMeshProUGUI>();

        /// <summary>
        /// The Image gives the button a graphic that UI raycasts can hit; the label is a child
        /// TextMeshProUGUI named Label.
        /// </summary>
        static Button PartButton(string name, GameObject parent, string label)
        {
            var go = Part(name, parent);
            go.AddComponent<Image>();
            PartText("Label", go).text = label;
            return go.AddComponent<Button>();
        }

        /// <summary>A chat row: the other player's layout and mine, each with a picture and the text.</summary>
        static NetworkChatMessageUI ChatMessage()
        {
            var root = Part("ChatMessage");
            var row = root.AddComponent<NetworkChatMessageUI>();
            // Each pass builds one side and derives the field names from the prefix: "otherPlayer"
            // yields otherPlayerPanel, otherPlayerIcon and otherPlayerMessageText, and
            // "mainPlayer" yields the same three for the local layout.
            foreach (var (side, field) in new[] { ("Other", "otherPlayer"), ("Mine", "mainPlayer") })
            {
                var panel = Part(side, root);
                Set(row, field + "Panel", panel);
                Set(row, field + "Icon", Part("Icon", panel).AddComponent<Image>());
                Set(row, field + "MessageText", PartText("Text", panel));
            }
            return row;
        }

        static NetworkChatTabButton ChatTab()
        {
            var root = Part("ChatTab");
            root.AddComponent<Image>();
            var tab = root.AddComponent<NetworkChatTabButton>();
            Set(tab, "button", root.AddComponent<Button>());
            Set(tab, "iconImage", Part("Icon", root).AddComponent<Image>());
            Set(tab, "nameText", PartText("Name", root));
            // Highlight and Unread are handed over as plain GameObjects rather than components.
            Set(tab, "highlightImage", Part("Highlight", root));
            Set(tab, "unreadRedIcon", Part("Unread", root));
            return tab;
        }

        /// <summary>The session's runner with its connection panel (lost, reconnecting, shutdown) on its own canvas.</summary>
        static NetworkRunner RunnerPrefab()
        {
            var root = EngineHost.MakePrefab("NetworkRunner");
            var runner = root.AddComponent<NetworkRunner>();
            // The connection panel has its own Canvas inside the runner prefab, so each runner
            // instance carries it instead of depending on the room's canvas.
            var canvas = Part("ConnectionCanvas", root);
            canvas.AddComponent<Canvas>();
            var status = canvas.AddComponent<ConnectionStatusExtension>();
            var panel = Part("ConnectionPanel", canvas);
            Set(status, "connectionLostPanel", panel);
            Set(status, "titleText", PartText("Title", panel));
            Set(status, "messageText", PartText("Message", panel));
            Set(status, "reconnectingTimerText", PartText("Timer", panel));
            Set(status, "backToMenuButton", PartButton("BackToMenuButton", panel, "Back to menu"));
            Set(status, "retryButton", PartButton("RetryButton", panel, "Retry"));
            Set(status, "radialLoader", Part("RadialLoader", panel));
            return runner;
        }
    }
}
