using Fusion;
using UnityEngine;
using static Example.Build;

namespace Example
{
    /// <summary>
    /// The networked player object every peer spawns for each player (a prefab asset in Unity).
    /// </summary>
    public static partial class Prefabs
    {
        static GameObject player;

        public static GameObject Player => player != null ? player : player = MakePlayer();

        public static void Reset() { player = null; wardrobe = null; }

        static GameObject MakePlayer()
        {
            var root = EngineHost.MakePrefab("Player");
            root.AddComponent<NetworkObject>();
            var nameTag = EngineHost.MakePrefab("NameTag", root);
            nameTag.AddComponent<RectTransform>();
            nameTag.AddComponent<BillboardUI>(); // name tags face the camera
            var nameText = nameTag.AddComponent<TMPro.TextMeshProUGUI>();
            var bubble = EngineHost.MakePrefab("ChatBubble", root);
            bubble.AddComponent<RectTransform>();
            var chatText = bubble.AddComponent<TMPro.TextMeshProUGUI>();
            bubble.AddComponent<CanvasGroup>();
            var networkedPlayer = root.AddComponent<NetworkedPlayer>();
            Set(networkedPlayer, "playerNameText", nameText);
            Set(networkedPlayer, "chatText", chatText);
            AddAvatar(root);
            return root;
        }

        static partial void AddAvatar(GameObject root);
    }
}
