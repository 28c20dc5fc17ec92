using System;

namespace Example
{
    /// <summary>
    /// Other players in the room: remote peers that join, chat, leave, and the connection itself.
    /// </summary>
    public static class Peers
    {
        public static void Join(string userId, string name) => throw new NotSupportedException("join: not in a room");
        public static void Say(string userId, string text) => throw new NotSupportedException("say: not in a room");
        public static void Whisper(string userId, string text) => throw new NotSupportedException("whisper: not in a room");
        public static void Leave(string userId) => throw new NotSupportedException("leave: not in a room");
        public static void Disconnect(string reason) => throw new NotSupportedException("disconnect: not in a room");
    }
}
