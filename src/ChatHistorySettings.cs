using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "ScriptableObjects/Chat History", fileName = "ChatHistory_")]
public class ChatHistorySettings : ScriptableObject
{
    [SerializeField]
    private List<MessageData> messages = new List<MessageData>();

    /// <summary>
    /// Only stored as a serialized flag; nothing in this class reads it.
    /// </summary>
    public bool clearMessages;

    /// <summary>
    /// Read-only access to all stored messages.
    /// </summary>
    public IReadOnlyList<MessageData> Messages => messages;

    /// <summary>
    /// Clear the entire chat history (useful at the start of a session or when logging off).
    /// </summary>
    public void Clear()
    {
        messages.Clear();
    }

    /// <summary>
    /// Adds a new message and optionally trims old ones.
    /// </summary>
    /// <param name="msg">Message to add.</param>
    /// <param name="maxMessages">How many messages to keep (0 = unlimited).</param>
    public void Add(MessageData msg, int maxMessages = 25)
    {
        messages.Add(msg);

        // Only one message is dropped per call, so a list already longer than a smaller new limit
        // shrinks by one per add, not at once.
        if (maxMessages > 0 && messages.Count > maxMessages)
        {
            // Remove the oldest one
            messages.RemoveAt(0);
        }
    }

    /// <summary>
    /// Does nothing on an empty history rather than throwing.
    /// </summary>
    public void ReplaceLast(MessageData msg)
    {
        if (messages.Count == 0)
        {
            return;
        }

        messages[messages.Count - 1] = msg;
    }

    /// <summary>
    /// Optional utility: append extra text (e.g., streaming tokens) to the last assistant message.
    /// </summary>
    public void AppendToLast(string extra)
    {
        if (messages.Count == 0)
        {
            return;
        }

        // MessageData is a struct, so the indexer returns a copy; it must be written back to the
        // list after editing.
        var lastMsg = messages[messages.Count - 1];
        // Joins with one space, so appending "world" to "hello" gives "hello world"; blank text is
        // replaced outright.
        lastMsg.text = string.IsNullOrWhiteSpace(lastMsg.text)
            ? extra
            : lastMsg.text + " " + extra;
        messages[messages.Count - 1] = lastMsg;
    }

    /// <summary>
    /// Remove the oldest message if you like manual control.
    /// </summary>
    public void RemoveOldest()
    {
        if (messages.Count > 0)
        {
            messages.RemoveAt(0);
        }
    }

    ////////////////////////////////////////////////////////////////////////////
    // Internal data structure
    ////////////////////////////////////////////////////////////////////////////
    [System.Serializable]
    public struct MessageData
    {
        public bool isPlayer;
        public string speakerName;
        public Color speakerColor;

        [TextArea]
        public string text;

        /// <summary>
        /// Stored as raw ticks so the struct serializes as a plain number.
        /// </summary>
        public long utcTicks;
    }
}
