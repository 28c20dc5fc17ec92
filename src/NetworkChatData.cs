/*
 * Serializable containers for private chats: each chat has an id, a display name, an icon and its
 * own ordered list of messages with sender info.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "NetworkChatData", menuName = "Chat/Network Chat Data")]
public class NetworkChatData : ScriptableObject
{
    public List<PrivateChatData> privateChats = new List<PrivateChatData>();
}

[System.Serializable]
public class PrivateChatData
{
    public string chatId;
    public string displayName;
    public Sprite profileIcon;
    public List<ChatMessageData> messages = new List<ChatMessageData>();
}

[System.Serializable]
public class ChatMessageData
{
    public string senderName;
    public string message;
    public Sprite profileIcon;
    public bool isMine; // true if the local player sent this, else remote
}
