/*
 * Networked player avatar. On spawn it marks the instance this client controls, registers with the
 * chat controller, publishes identity from the global player property and sets up its name and
 * bubble labels. Only the input-authority instance sends chat: global messages go to every client
 * by RPC, while private messages are shown locally and then sent by RPC to the target alone.
 * Receivers pass messages to the chat UI, and global ones also to the sender's speech bubble,
 * which a coroutine clears after a delay.
 */
using Fusion;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class NetworkedPlayer : NetworkBehaviour
{
    /// <summary>
    /// Seconds a bubble stays visible after the most recent message.
    /// </summary>
    [SerializeField] private float chatMessageDuration = 5f;

    [Header("Player References")]
    [SerializeField] private TextMeshProUGUI playerNameText;

    [Header("Chat Bubble")]
    [SerializeField] private TextMeshProUGUI chatText;

    /// <summary>
    /// Pending clear timer, kept so a newer message can cancel it; null when none is running.
    /// </summary>
    private Coroutine chatRoutine;

    /// <summary>
    /// Set and cleared only by the instance with input authority on this client.
    /// </summary>
    public static NetworkedPlayer Local { get; private set; }

    [Networked] public NetworkString<_512> WalletID { get; set; }
    /// <summary>
    /// Capacity(16) caps these replicated strings at 16 characters; the wallet ID and picture URL
    /// use 512-character buffers.
    /// </summary>
    [Networked, Capacity(16)] public string UserID { get; set; }
    [Networked, Capacity(16)] public string PlayerName { get; set; }
    [Networked] public NetworkString<_512> PlayerProfilePictureUrl { get; set; }

    public override void Spawned()
    {
        // InitializePlayerData runs before InitializePlayerUI because the UI step reads
        // PlayerName.
        AssignLocalPlayer();
        RegisterToChatController();
        InitializePlayerData();
        InitializePlayerUI();
    }

    public override void Despawned(NetworkRunner runner, bool hasState)
    {
        ClearLocalPlayer();
        UnregisterFromChatController();
    }

    private void AssignLocalPlayer()
    {
        if (!Object.HasInputAuthority)
            return;

        Local = this;

        Debug.Log(
            $"[NetworkedPlayer] Local assigned to PlayerRef={Object.InputAuthority.PlayerId}, ObjectId={Object.Id}"
        );
    }

    private void ClearLocalPlayer()
    {
        // Stops a despawning remote avatar from clearing the local reference.
        if (Local != this)
            return;

        Debug.Log(
            $"[NetworkedPlayer] Local cleared for PlayerRef={Object.InputAuthority.PlayerId}, ObjectId={Object.Id}"
        );

        Local = null;
    }

    private void RegisterToChatController()
    {
        if (GlobalGameManager.Instance.ChatController == null)
        {
            Debug.LogWarning(
                $"[NetworkedPlayer] ChatController is null during Spawned for PlayerRef={Object.InputAuthority.PlayerId}"
            );
            return;
        }

        GlobalGameManager.Instance.ChatController.RegisterPlayer(this);
    }

    private void UnregisterFromChatController()
    {
            GlobalGameManager.Instance.ChatController?.UnregisterPlayer(this);
    }

    private void InitializePlayerData()
    {
        // Every instance calls this, but only the input-authority one writes, so remote copies
        // keep their replicated values.
        SetPlayerData(
            GlobalGameManager.Instance.PlayerProperty.WalledID,
            GlobalGameManager.Instance.PlayerProperty.UserID,
            GlobalGameManager.Instance.PlayerProperty.PlayerName,
            GlobalGameManager.Instance.PlayerProperty.ProfilePictureUrl,
            null
        );
    }

    private void InitializePlayerUI()
    {
        if (playerNameText != null)
        {
            playerNameText.text = PlayerName.ToUpper();

            // The player's own name label is hidden; other players' labels stay visible.
            if (Object.HasInputAuthority)
                playerNameText.gameObject.SetActive(false);
        }

        if (chatText != null)
        {
            chatText.text = string.Empty;
            chatText.gameObject.SetActive(false);
        }
    }

    public void SetPlayerData(
        string walletId,
        string userId,
        string name,
        string profilePictureUrl,
        System.Action callback
    )
    {
        // The callback runs even when nothing was written.
        if (Object.HasInputAuthority)
        {
            WalletID = walletId;
            UserID = userId;
            PlayerName = name;
            PlayerProfilePictureUrl = profilePictureUrl;
        }

        callback?.Invoke();
    }

    public void SendGlobalChatMessage(string message)
    {
        if (!CanSendMessage(message))
            return;

        // Name and picture URL travel as arguments, so receivers need no lookup for global
        // messages.
        RPC_SendGlobalMessage(
            Object.InputAuthority,
            PlayerName,
            PlayerProfilePictureUrl.ToString(),
            message
        );
    }

    public void SendPrivateChatMessage(PlayerRef targetPlayer, string message)
    {
        Debug.Log($"[SendPrivateChatMessage] Target player: {targetPlayer.PlayerId}");
        if (!CanSendMessage(message))
            return;

        string chatId =
            GlobalGameManager.Instance.ChatController.GetPrivateChatIdForLocal(targetPlayer);

        if (!GlobalGameManager.Instance.ChatController.TryGetPlayer(
                targetPlayer,
                out NetworkedPlayer targetNetworkedPlayer))
        {
            Debug.LogWarning($"Target player not found: {targetPlayer.PlayerId}");
            return;
        }

        // The sender shows its own copy at once with isMine true, because the RPC below reaches
        // only the target and never comes back.
        string senderProfileUrl = PlayerProfilePictureUrl.ToString();

        // LOCAL UI
        NetworkChatUI.Instance?.ReceivePrivateMessage(
            chatId,
            targetNetworkedPlayer.UserID,
            targetPlayer,
            PlayerName,
            senderProfileUrl,
            message,
            true
        );

        // RPC
        try
        {
            // The [RpcTarget] argument limits delivery to targetPlayer; exceptions from the call
            // are logged, not rethrown.
            RPC_SendPrivateMessage(
                targetPlayer,
                Object.InputAuthority,
                chatId,
                PlayerName,
                message
            );

            Debug.Log("[SendPrivateChatMessage] RPC call finished");
        }
        catch (System.Exception ex)
        {
            Debug.LogError($"[SendPrivateChatMessage] RPC ERROR: {ex}");
        }
    }

    private bool CanSendMessage(string message)
    {
        // Rejects non-controlling instances and null, empty or whitespace-only text such as "  ".
        return Object.HasInputAuthority && !string.IsNullOrWhiteSpace(message);
    }

    [Rpc(RpcSources.InputAuthority, RpcTargets.All)]
    private void RPC_SendGlobalMessage(
        PlayerRef senderRef,
        string senderName,
        string senderProfileUrl,
        string message
    )
    {
        // RpcTargets.All includes the sender, so each client compares its own PlayerRef to mark
        // its copy as local.
        bool isLocal = Runner.LocalPlayer == senderRef;

        NetworkChatUI.Instance?.ReceiveGlobalMessage(
            senderName,
            senderProfileUrl,
            message,
            isLocal
        );

        GlobalGameManager.Instance.ChatController?.ShowChatMessageByPlayerRef(
            senderRef,
            message
        );
    }

    [Rpc(RpcSources.InputAuthority, RpcTargets.All)]
    private void RPC_SendPrivateMessage(
        [RpcTarget] PlayerRef rpcTarget,
        PlayerRef senderRef,
        string chatId,
        string senderName,
        string message
    )
    {
        // On the target client the sender's UserID and picture URL come from its replicated
        // properties, so the message is dropped if the sender isn't registered there.
        if (!GlobalGameManager.Instance.ChatController.TryGetPlayer(
                senderRef,
                out NetworkedPlayer senderPlayer))
        {
            Debug.LogWarning($"Target player not found: {rpcTarget.PlayerId}");
            return;
        }

        string senderProfileUrl = senderPlayer.PlayerProfilePictureUrl.ToString();

        NetworkChatUI.Instance?.ReceivePrivateMessage(
            chatId,
            senderPlayer.UserID,
            senderRef,
            senderName,
            senderProfileUrl,
            message,
            false
        );
    }

    public void ShowChatMessage(string message)
    {
        if (chatText == null)
            return;

        chatText.text = message;
        chatText.gameObject.SetActive(true);

        // Restores full opacity after an earlier timeout faded the bubble to zero.
        SetChatBubbleAlpha(1f);

        // Restarting gives each message the full duration: with 5 seconds, messages at t=0 and t=3
        // clear at t=8, not t=5.
        if (chatRoutine != null)
            StopCoroutine(chatRoutine);

        chatRoutine = StartCoroutine(ClearChatMessage());
    }

    private IEnumerator ClearChatMessage()
    {
        yield return new WaitForSeconds(chatMessageDuration);

        // The object stays active; hiding depends on CanvasGroup alpha, so without one only the
        // text empties.
        if (chatText != null)
        {
            chatText.text = string.Empty;
            SetChatBubbleAlpha(0f);
        }

        chatRoutine = null;
    }

    private void SetChatBubbleAlpha(float alpha)
    {
        if (chatText == null)
            return;

        // A CanvasGroup is looked for on the chat text's own GameObject; if there is none, the
        // alpha is left unchanged.
        var group = chatText.GetComponent<CanvasGroup>();

        if (group != null)
            group.alpha = alpha;
    }
}
