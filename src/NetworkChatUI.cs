/*
 * Chat panel with one global channel and any number of private channels, all shown through a
 * single ScrollRect. Global messages go under globalContent. Private messages are all created
 * under one shared privateContent container and tracked per chat ID, and switching tabs hides them
 * all before reactivating only the selected chat's entries. Sending goes through the local
 * NetworkedPlayer, using privateChatTargetUserIds to find the recipient of the active private
 * chat. Enter and Escape, checked in Update, focus and unfocus the input, which also drives the
 * cursor, the tablet and the placeholder look.
 */
using Fusion;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class NetworkChatUI : MonoBehaviour
{
    /// <summary>
    /// activeChatId is compared against this value to choose between global and private sending and
    /// unread handling.
    /// </summary>
    private const string GLOBAL_CHAT_ID = "GLOBAL";

    /// <summary>
    /// Set in Awake and cleared in OnDestroy only while it still points at this instance, so
    /// destroying an older instance does not wipe a newer one.
    /// </summary>
    public static NetworkChatUI Instance { get; private set; }

    /// <summary>
    /// Set true by FocusChatInput, false by UnfocusChatInput, and also copied from the visibility
    /// passed to SetChatVisible.
    /// </summary>
    public bool IsChatInputFocused { get; private set; }

    [Header("Chat Input")]
    [SerializeField] private TMP_InputField inputField;

    [Header("Chat Scroll View")]
    [SerializeField] private ScrollRect scrollRect;
    [SerializeField] private RectTransform chatTextPanel;
    [SerializeField] private CanvasGroup chatTextPanelCanvasGroup;

    [Header("Extend Chat")]
    [SerializeField] private RectTransform extendArrowIcon;
    /// <summary>
    /// ExtendChat switches chatTextPanel's vertical size between these two heights.
    /// </summary>
    [SerializeField] private float defaultChatHeight = 250f;
    [SerializeField] private float extendedChatHeight = 400f;

    [Header("Content Parents")]
    [SerializeField] private NetworkChatMessageContainer globalContent;
    [SerializeField] private NetworkChatMessageContainer privateContent;

    [Header("Message Prefab")]
    [SerializeField] private NetworkChatMessageUI messagePrefab;

    [Header("Chat Tabs")]
    [SerializeField] private NetworkChatTabButton globalChatButton;
    [SerializeField] private Transform privateChatButtonParent;
    [SerializeField] private NetworkChatTabButton privateChatButtonPrefab;

    [Header("Local Player")]
    [SerializeField] private Sprite localPlayerProfilePicture;
    [SerializeField] private Sprite localGlobalChatPicture;

    [Header("Input Focus")]
    [SerializeField] private TMP_Text inputFieldPlaceholder;
    [SerializeField] private FontStyles defaultPlaceholderStyle = FontStyles.Normal;
    [SerializeField] private FontStyles focusedPlaceholderStyle = FontStyles.Bold;
    [SerializeField] private Color focusedPlaceholderColor = Color.white;
    [SerializeField] private Color defaultPlaceholderColor = new Color(1f, 1f, 1f, 0.5f);
    [SerializeField] private string unfocusedPlaceholderText = "Press \"Enter\" To Send Message";
    [SerializeField] private string focusedPlaceholderText = "Please Type Your Message";

    private bool isExtended;
    private bool isChatVisible = true;
    /// <summary>
    /// Holds either GLOBAL_CHAT_ID or a private chat ID. It decides where OnSendButton sends and
    /// whether new messages mark a tab unread.
    /// </summary>
    private string activeChatId = GLOBAL_CHAT_ID;

    /// <summary>
    /// One tab per private chat ID, created on demand by CreatePrivateButtonIfNeeded and never
    /// removed here.
    /// </summary>
    private readonly Dictionary<string, NetworkChatTabButton> privateButtons = new Dictionary<string, NetworkChatTabButton>();
    /// <summary>
    /// Message views per private chat, all children of privateContent; these lists are what
    /// ShowPrivateChat reactivates.
    /// </summary>
    private readonly Dictionary<string, List<NetworkChatMessageUI>> privateMessages = new Dictionary<string, List<NetworkChatMessageUI>>();
    /// <summary>
    /// Maps chat ID to the other user's UserID, written when a chat is opened or a private message
    /// arrives; OnSendButton needs an entry for the active chat to send.
    /// </summary>
    private readonly Dictionary<string, string> privateChatTargetUserIds = new Dictionary<string, string>();

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        // The submitted string is ignored because OnSendButton reads inputField.text itself.
        inputField.onSubmit.AddListener(_ => OnSendButton());

        UpdatePlaceholderText(false);

        // The global tab is wired before ShowGlobalChat makes global the active channel.
        SetupGlobalChat();
        ShowGlobalChat();
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }

        inputField.onSubmit.RemoveAllListeners();
    }

    private void Update()
    {
        // Enter first reopens the panel if it was hidden, then focuses the input.
        if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
        {
            if (!isChatVisible)
            {
                SetChatVisible(true);
            }

            FocusChatInput();
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            UnfocusChatInput();
        }
    }

    private void SetupGlobalChat()
    {
        // The callback ignores the chat ID it receives and always returns to the global view.
        globalChatButton.Setup(GLOBAL_CHAT_ID, "Global", localGlobalChatPicture, _ => ShowGlobalChat());
        globalChatButton.SetActiveHighlight(true);
        globalChatButton.SetUnread(false);
    }

    public void ShowGlobalChat()
    {
        activeChatId = GLOBAL_CHAT_ID;
        // Only one content parent is active at a time, and the ScrollRect is then pointed at it.
        globalContent.ScrollViewParent.gameObject.SetActive(true);
        privateContent.ScrollViewParent.gameObject.SetActive(false);

        globalChatButton.SetActiveHighlight(true);
        globalChatButton.SetUnread(false);

        // Every private tab loses its highlight, but its unread marker stays as it was.
        foreach (var btn in privateButtons.Values)
        {
            btn.SetActiveHighlight(false);
        }

        scrollRect.content = globalContent.ContentContainer as RectTransform;
        StartCoroutine(ScrollToBottom());
    }

    /// <summary>
    /// Adds a global message view. The global tab is marked unread only for other players' messages
    /// arriving while a private chat is shown.
    /// </summary>
    public void AddMessage(string sender, string message, Sprite icon, bool isMine)
    {
        var msg = Instantiate(messagePrefab, globalContent.ContentContainer);
        msg.Setup(sender, message, icon, isMine);

        if (!isMine && activeChatId != GLOBAL_CHAT_ID)
        {
            globalChatButton.SetUnread(true);
        }

        StartCoroutine(ScrollToBottom());
    }

    /// <summary>
    /// Own messages use the local picture and are added at once. Other players' messages with a
    /// picture URL are added only in the load callback, so their order on screen follows when each
    /// download finishes rather than when each message arrived.
    /// </summary>
    public void ReceiveGlobalMessage(string sender, string senderProfileUrl, string message, bool isMine)
    {
        if (isMine)
        {
            AddMessage(sender, message, localPlayerProfilePicture, true);
            return;
        }

        if (!string.IsNullOrWhiteSpace(senderProfileUrl))
        {
            StartCoroutine(GlobalGameManager.Instance.APICall.LoadSpriteFromUrl(
                senderProfileUrl,
                sprite => AddMessage(sender, message, sprite, false),
                error =>
                {
                    // A failed picture load still adds the message, just without an icon.
                    Debug.LogError("Failed to load global sender profile picture: " + error);
                    AddMessage(sender, message, null, false);
                }));
        }
        else
        {
            AddMessage(sender, message, null, false);
        }

        // Reached only for other players' messages, because own messages return earlier.
        Debug.Log($"[ChatUI] ReceiveGlobalMessage ChatId=null, Sender={sender}, IsMine={isMine}");
    }

    /// <summary>
    /// Opens or switches to a private chat with another player. It resolves the chat ID from that
    /// player's input authority and records their UserID for replies. It then creates the tab and
    /// shows the chat, waiting for the profile picture to load when there is a URL.
    /// </summary>
    public void OpenPrivateChat(NetworkedPlayer targetPlayer)
    {
        // Without a spawned network object there is no input authority to derive the chat ID from.
        if (targetPlayer == null || targetPlayer.Object == null)
        {
            return;
        }

        PlayerRef targetInputAuthority = targetPlayer.Object.InputAuthority;
        if (GlobalGameManager.Instance.ChatController == null)
        {
            return;
        }

        string chatId = GlobalGameManager.Instance.ChatController.GetPrivateChatIdForLocal(targetInputAuthority);

        if (string.IsNullOrWhiteSpace(chatId))
        {
            Debug.LogWarning("Unable to resolve private chat id for local player.");
            return;
        }

        // Recorded before any picture download, so OnSendButton can find the recipient as soon as
        // this chat is shown.
        privateChatTargetUserIds[chatId] = targetPlayer.UserID;

        string profilePictureUrl = targetPlayer.PlayerProfilePictureUrl.ToString();

        if (!string.IsNullOrWhiteSpace(profilePictureUrl))
        {
            StartCoroutine(GlobalGameManager.Instance.APICall.LoadSpriteFromUrl(
                profilePictureUrl,
                sprite =>
                {
                    // If the tab already exists, CreatePrivateButtonIfNeeded keeps its earlier
                    // name and icon and only the view switches.
                    CreatePrivateButtonIfNeeded(chatId, targetPlayer.PlayerName, sprite);
                    ShowPrivateChat(chatId);
                },
                error =>
                {
                    Debug.LogError("Failed to load friend profile picture: " + error);
                    CreatePrivateButtonIfNeeded(chatId, targetPlayer.PlayerName, null);
                    ShowPrivateChat(chatId);
                }));
        }
        else
        {
            CreatePrivateButtonIfNeeded(chatId, targetPlayer.PlayerName, null);
            ShowPrivateChat(chatId);
        }
    }

    /// <summary>
    /// Shows one private chat: it highlights that chat's tab and clears its unread flag, hides
    /// every child of the shared private container, then reactivates only this chat's stored
    /// messages.
    /// </summary>
    public void ShowPrivateChat(string chatId)
    {
        activeChatId = chatId;

        // Toggle scroll content parents
        globalContent.ScrollViewParent.gameObject.SetActive(false);
        privateContent.ScrollViewParent.gameObject.SetActive(true);

        globalChatButton.SetActiveHighlight(false);
        // The global tab loses its highlight but keeps its unread marker.
        foreach (var btn in privateButtons)
        {
            bool active = btn.Key == chatId;
            btn.Value.SetActiveHighlight(active);
            if (active) btn.Value.SetUnread(false);
        }

        // All private messages share one container, so they are all hidden first; without this
        // step, messages from other chats would stay visible.
        ClearPrivateContent();

        // A chat with no stored messages just shows an empty panel.
        if (privateMessages.TryGetValue(chatId, out var list))
        {
            foreach (var msg in list)
            {
                msg.gameObject.SetActive(true);
            }
        }

        // Point ScrollRect to the private parent only.
        scrollRect.content = privateContent.ContentContainer as RectTransform;
        StartCoroutine(ScrollToBottom());
    }

    /// <summary>
    /// Adds one private message view. It makes sure a tab exists, creates the view under the shared
    /// container and stores it under the chat ID. The view is shown only if that chat is active;
    /// otherwise the chat's tab is marked unread.
    /// </summary>
    public void AddPrivateMessage(string chatId, string sender, string message, Sprite icon, bool isMine)
    {
        // The tab takes this message's sender name and icon only if it does not exist yet.
        CreatePrivateButtonIfNeeded(chatId, sender, icon);

        var msg = Instantiate(messagePrefab, privateContent.ContentContainer);
        msg.Setup(sender, message, icon, isMine);

        if (!privateMessages.ContainsKey(chatId))
        {
            privateMessages.Add(chatId, new List<NetworkChatMessageUI>());
        }

        privateMessages[chatId].Add(msg);

        bool isActive = activeChatId == chatId;
        // Views for inactive chats stay hidden until ShowPrivateChat reactivates them.
        msg.gameObject.SetActive(isActive);

        if (!isActive && privateButtons.TryGetValue(chatId, out var button))
        {
            button.SetUnread(true);
        }

        // Scrolls even when the message went to a hidden chat.
        StartCoroutine(ScrollToBottom());
    }

    /// <summary>
    /// Handles a private message from the network. It records where replies go, and for other
    /// players' messages it creates the tab from the sender's picture and plays a notification. It
    /// then adds the message, after loading the sender's picture when a URL is given.
    /// </summary>
    public void ReceivePrivateMessage(string chatId, string replyTargetUserId, PlayerRef replyTarget, string senderName, string senderProfileUrl, string message, bool isMine)
    {
        // Overwrites any earlier target for this chat ID with the latest reply target.
        privateChatTargetUserIds[chatId] = replyTargetUserId;

        if (!isMine)
        {
            // This load only creates the tab, and the load below adds the message; whichever call
            // reaches CreatePrivateButtonIfNeeded first sets the tab, and later calls leave it
            // unchanged.
            StartCoroutine(GlobalGameManager.Instance.APICall.LoadSpriteFromUrl(
                senderProfileUrl,
                sprite => CreatePrivateButtonIfNeeded(chatId, senderName, sprite),
                error =>
                {
                    Debug.LogError("Failed to load sender profile picture: " + error);
                    CreatePrivateButtonIfNeeded(chatId, senderName, null);
                }));

            // Played as the message arrives, before its view exists.
            GlobalGameManager.Instance.ChatController.ChatNotificationEffect.PlayNotification();
        }

        if (!string.IsNullOrWhiteSpace(senderProfileUrl))
        {
            StartCoroutine(GlobalGameManager.Instance.APICall.LoadSpriteFromUrl(
                senderProfileUrl,
                sprite => AddPrivateMessage(chatId, senderName, message, sprite, isMine),
                error =>
                {
                    Debug.LogError("Failed to load sender profile picture: " + error);
                    AddPrivateMessage(chatId, senderName, message, null, isMine);
                }));
        }
        else
        {
            AddPrivateMessage(chatId, senderName, message, null, isMine);
        }
    }

    /// <summary>
    /// Creates a tab only for a chat ID not seen before; clicking the tab opens that chat through
    /// ShowPrivateChat.
    /// </summary>
    private void CreatePrivateButtonIfNeeded(string chatId, string displayName, Sprite icon)
    {
        if (privateButtons.ContainsKey(chatId))
        {
            return;
        }

        var button = Instantiate(privateChatButtonPrefab, privateChatButtonParent);
        button.Setup(chatId, displayName, icon, ShowPrivateChat);
        button.SetActiveHighlight(false);
        button.SetUnread(false);

        privateButtons.Add(chatId, button);
    }

    /// <summary>
    /// Deactivates rather than destroys, so stored message views can be reactivated later.
    /// </summary>
    private void ClearPrivateContent()
    {
        foreach (Transform child in privateContent.ContentContainer)
        {
            child.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Sends the input text on the active channel through the local NetworkedPlayer. On any early
    /// return the typed text stays in the field.
    /// </summary>
    public void OnSendButton()
    {
        string msgText = inputField != null ? inputField.text : string.Empty;

        if (string.IsNullOrWhiteSpace(msgText))
        {
            return;
        }

        // Use the Fusion-registered local player object.
        NetworkedPlayer localPlayer = NetworkedPlayer.Local;

        // Only the instance with input authority may send.
        if (localPlayer == null || localPlayer.Object == null || !localPlayer.Object.HasInputAuthority)
        {
            Debug.LogWarning("Local NetworkedPlayer is not ready for chat sending.");
            return;
        }

        // Send chat messages through the local NetworkedPlayer object.
        if (activeChatId == GLOBAL_CHAT_ID)
        {
            localPlayer.SendGlobalChatMessage(msgText);
        }
        else
        {
            if (privateChatTargetUserIds.TryGetValue(activeChatId, out string targetUserId))
            {
                // The user must still be registered with the chat controller, and the recipient is
                // addressed by that player's input authority, not by the user ID.
                if (!GlobalGameManager.Instance.ChatController.TryGetPlayerByUserId(targetUserId, out NetworkedPlayer targetPlayer))
                {
                    Debug.LogWarning("Target user is offline or not registered: " + targetUserId);
                    return;
                }

                // Private chat targets a specific remote player.
                localPlayer.SendPrivateChatMessage(targetPlayer.Object.InputAuthority, msgText);
            }
            else
            {
                Debug.LogWarning("No target player assigned for private chat id: " + activeChatId);
                return;
            }
        }

        // The field is cleared only after a send call, then refocused for the next message.
        inputField.text = string.Empty;
        FocusChatInput();
    }

    /// <summary>
    /// Focusing hides the tablet, selects and activates the field, frees the cursor and switches
    /// the placeholder to its focused style and text.
    /// </summary>
    public void FocusChatInput()
    {
        if (inputField == null)
        {
            return;
        }

        // Hide any tablet UI that may be open while the user is typing in chat.
        TabletUIFollower.Instance?.ShowTablet(false);
        // ShowTablet(false) hides the tablet, and the follower's visibility flag is cleared
        // separately.
        if (TabletUIFollower.Instance != null)
        {
            TabletUIFollower.Instance.isTabletVisible = false;
        }

        IsChatInputFocused = true;
        inputField.Select();
        inputField.ActivateInputField();

        CursorController.Instance?.SetCursorState(true);

        UpdatePlaceholderVisual(true);
        UpdatePlaceholderText(true);
        // Global messages count as read only while the global chat is the one shown.
        if (activeChatId == GLOBAL_CHAT_ID)
            globalChatButton.SetUnread(false);
    }

    public void UnfocusChatInput()
    {
        if (inputField == null)
        {
            return;
        }

        // Unfocusing also hides the tablet.
        TabletUIFollower.Instance?.ShowTablet(false);
        if (TabletUIFollower.Instance != null)
        {
            TabletUIFollower.Instance.isTabletVisible = false;
        }

        IsChatInputFocused = false;
        inputField.DeactivateInputField();

        // Clears the UI selection so the field no longer counts as selected.
        EventSystem.current?.SetSelectedGameObject(null);

        CursorController.Instance?.SetCursorState(false);

        UpdatePlaceholderVisual(false);
        UpdatePlaceholderText(false);
    }

    /// <summary>
    /// Toggles panel visibility, then unfocuses. Because UnfocusChatInput runs last, the cursor
    /// state and IsChatInputFocused end up false either way.
    /// </summary>
    public void ShowChat()
    {
        SetChatVisible(!isChatVisible);
        UnfocusChatInput();
    }

    /// <summary>
    /// Hiding goes through the CanvasGroup, so the panel keeps its children and layout; alpha 0
    /// with raycasts off makes it invisible and unclickable.
    /// </summary>
    private void SetChatVisible(bool visible)
    {
        isChatVisible = visible;

        if (chatTextPanelCanvasGroup != null)
        {
            chatTextPanelCanvasGroup.alpha = visible ? 1f : 0f;
            chatTextPanelCanvasGroup.interactable = visible;
            chatTextPanelCanvasGroup.blocksRaycasts = visible;
        }

        CursorController.Instance?.SetCursorState(visible);

        // Visibility is copied into the focus flag as well.
        IsChatInputFocused = visible;
    }

    /// <summary>
    /// Each call flips the height, for example 250 to 400 and back with the defaults, and mirrors
    /// the arrow vertically.
    /// </summary>
    public void ExtendChat()
    {
        isExtended = !isExtended;

        float height = isExtended ? extendedChatHeight : defaultChatHeight;
        chatTextPanel.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);

        if (extendArrowIcon != null)
        {
            Vector3 scale = extendArrowIcon.localScale;
            // Abs sets the sign explicitly, so the arrow ends up right whatever its scale sign was
            // before.
            scale.y = isExtended ? -Mathf.Abs(scale.y) : Mathf.Abs(scale.y);
            extendArrowIcon.localScale = scale;
        }

        StartCoroutine(ScrollToBottom());
    }

    /// <summary>
    /// Waits one frame so newly created or reactivated messages are in the layout, then forces the
    /// canvas and content layout to rebuild. It then sets the normalized position to 0, which is
    /// the bottom of a vertical ScrollRect.
    /// </summary>
    private IEnumerator ScrollToBottom()
    {
        yield return null;

        Canvas.ForceUpdateCanvases();

        if (scrollRect.content != null)
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(scrollRect.content);
        }

        scrollRect.verticalNormalizedPosition = 0f;
    }

    private void UpdatePlaceholderVisual(bool focused)
    {
        if (inputFieldPlaceholder == null)
        {
            return;
        }

        inputFieldPlaceholder.fontStyle = focused ? focusedPlaceholderStyle : defaultPlaceholderStyle;
        inputFieldPlaceholder.color = focused ? focusedPlaceholderColor : defaultPlaceholderColor;
    }

    private void UpdatePlaceholderText(bool focused)
    {
        // The placeholder text is left untouched while the field holds text.
        if (inputFieldPlaceholder == null || !string.IsNullOrWhiteSpace(inputField.text))
        {
            return;
        }

        inputFieldPlaceholder.text = focused ? focusedPlaceholderText : unfocusedPlaceholderText;
    }

    /// <summary>
    /// Inspector context-menu action that logs each chat ID with its stored target user ID.
    /// </summary>
    [ContextMenu("Debug Private Chat Targets")]
    private void DebugPrivateChatTargets()
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        sb.AppendLine("========== Private Chat Targets ==========");
        sb.AppendLine($"Count: {privateChatTargetUserIds.Count}");

        int i = 0;
        foreach (KeyValuePair<string, string> entry in privateChatTargetUserIds)
        {
            sb.AppendLine($"[{i}] " + $"ChatId='{entry.Key}', UserID={entry.Value}");
            i++;
        }

        sb.AppendLine("=========================================");

        Debug.Log(sb.ToString());
    }
}
