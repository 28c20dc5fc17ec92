using UnityEngine;
using static Example.Build;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>LobbyScene and RoomScene: the shared rooms.</summary>
        public static void Room(string sceneName)
        {
            var camera = Add<Camera>("Main Camera");
            camera.gameObject.tag = "MainCamera";
            Add<Light>("Sun").gameObject.tag = "MainLight";
            Panel("Canvas").AddComponent<Canvas>();
        }

        /// <summary>WardrobeScene: dress the avatar.</summary>
        public static void Wardrobe()
        {
            var camera = Add<Camera>("Main Camera");
            camera.gameObject.tag = "MainCamera";
            Panel("Canvas").AddComponent<Canvas>();
        }
    }
}
