using System.Collections.Generic;
using UnityEngine;
using static Example.Build;

namespace Example
{
    /// <summary>
    /// The project's data assets that several scenes reference (in Unity, ScriptableObject files).
    /// </summary>
    public static class Assets
    {
        static PlayerProperty playerProperty;
        static RoomProperty roomProperty;
        static SessionDataSettings sessionDataSettings;
        static DestinationSettings destinationSettings;
        static ServerRegionSettings serverRegionSettings;
        static readonly Dictionary<string, SceneLabelsData> sceneLabels = new();

        public static PlayerProperty PlayerProperty => playerProperty ??= Set(Asset<PlayerProperty>("PlayerProperty"),
            "playerAppearance", new PlayerAppearance()).Also(p => p.avatarVisuals = new AvatarVisuals());

        public static RoomProperty RoomProperty => roomProperty ??= Asset<RoomProperty>("RoomProperty");

        public static ServerRegionSettings ServerRegionSettings => serverRegionSettings ??= Asset<ServerRegionSettings>("ServerRegionSettings");

        public static SceneLabelsData SceneLabels(string first, string second = "")
        {
            string key = first + "|" + second;
            if (!sceneLabels.TryGetValue(key, out var labels))
            {
                labels = Set(Asset<SceneLabelsData>(first + "Labels"), "firstDestinationSceneName", first);
                Set(labels.ConnectedDestinations, "secondDestinationSceneName", second);
                sceneLabels[key] = labels;
            }
            return labels;
        }

        static SessionDataSettings.LocalSessionData Session(string displayName, string scene, string additive, string sessionName, bool navigable = true) =>
            Data<SessionDataSettings.LocalSessionData>("displayName", displayName, "sceneLabelsData", SceneLabels(scene, additive),
                "sessionName", sessionName, "isNavigable", navigable,
                "additiveSceneData", Data<SessionDataSettings.AdditiveSceneData>("sceneLabelsData", SceneLabels(scene, additive)));

        public static SessionDataSettings SessionDataSettings => sessionDataSettings ??= Set(Asset<SessionDataSettings>("SessionDataSettings"),
            "regionDatas", new List<SessionDataSettings.RegionData>
            {
                Data<SessionDataSettings.RegionData>("regionName", "Plaza", "regionID", "plaza", "localSessionDatas",
                    new List<SessionDataSettings.LocalSessionData>
                    {
                        Session("Lobby", "LobbyScene", "", "LobbySession"),
                        Session("Showroom", "RoomScene", "GardenScene", "RoomSession"),
                    }),
                Data<SessionDataSettings.RegionData>("regionName", "Studio", "regionID", "studio", "localSessionDatas",
                    new List<SessionDataSettings.LocalSessionData> { Session("Wardrobe", "WardrobeScene", "", "") }),
                Data<SessionDataSettings.RegionData>("regionName", "Travel", "regionID", "travel", "localSessionDatas",
                    new List<SessionDataSettings.LocalSessionData> { Session("Loading", "LoadingScreenSceneVR", "", "OfflineSession", false) }),
            });

        public static DestinationSettings DestinationSettings => destinationSettings ??= Set(Asset<DestinationSettings>("DestinationSettings"),
            "destinations", new List<DestinationInformation>
            {
                new DestinationInformation { sceneId = "LobbyScene", destinationBackground = Placeholder.Sprite("LobbyBackground") },
                new DestinationInformation { sceneId = "RoomScene", destinationBackground = Placeholder.Sprite("RoomBackground") },
                new DestinationInformation { sceneId = "WardrobeScene", destinationBackground = Placeholder.Sprite("WardrobeBackground") },
            });

        /// <summary>Forgets every asset (tests start from fresh assets).</summary>
        public static void Reset()
        {
            playerProperty = null; roomProperty = null; sessionDataSettings = null;
            destinationSettings = null; serverRegionSettings = null; sceneLabels.Clear();
            Prefabs.Reset();
        }

        static T Also<T>(this T value, System.Action<T> action) { action(value); return value; }
    }

    /// <summary>Blank placeholder art.</summary>
    public static class Placeholder
    {
        public static Sprite Sprite(string name)
        {
            var texture = new Texture2D(4, 4) { name = name };
            var sprite = UnityEngine.Sprite.Create(texture, new Rect(0, 0, 4, 4), Vector2.zero, 1f);
            sprite.name = name;
            return sprite;
        }
    }
}
