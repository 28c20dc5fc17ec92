using Backend;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The scenes the game loads by name, each built in code with the objects and assets its code
    /// looks up, and the program's start and stop.
    /// </summary>
    public static partial class Scenes
    {
        public const string First = "GDPRScreenSceneVR";

        public static void Register()
        {
            EngineHost.RegisterScene(First, Menu);
            EngineHost.RegisterScene("WardrobeScene", Wardrobe);
            EngineHost.RegisterScene("LoadingScreenSceneVR", Loading);
            EngineHost.RegisterScene("LobbyScene", Room);
            EngineHost.RegisterScene("RoomScene", Room);
            EngineHost.RegisterScene("GardenScene", Garden);
        }

        /// <summary>Loads the first scene and starts the backend replacement on the API url it names.</summary>
        public static void Start()
        {
            Register();
            EngineHost.LoadFirstScene(First);
            BackendServer.Start(APISettings.Environment.url, APISettings.Environment.key);
            EngineHost.RunUntilIdle();
        }

        public static void Stop()
        {
            EngineHost.Quit();
            BackendServer.Stop();
        }
    }
}
