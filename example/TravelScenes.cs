using UnityEngine;
using static Example.Build;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>LoadingScreenSceneVR: takes the player on to the destination scenes.</summary>
        public static void Loading()
        {
            var loader = Object("DestinationLoader", null, false);
            Set(loader.AddComponent<DestinationLoader>(), "destination", Assets.DestinationSettings);
            loader.SetActive(true);
            Text("LoadingText", Panel("Canvas").transform, "Loading...");
        }

        /// <summary>GardenScene: the additive scene of the room; only the fountain (its lantern and probe) is kept.</summary>
        public static void Garden()
        {
            var fountain = Object("Fountain");
            fountain.AddComponent<KeepThisGOController>();
            fountain.transform.position = new Vector3(4, 0, 4);
            Object("Lantern", fountain.transform).tag = "EnvironmentLight";
            Add<ReflectionProbe>("FountainProbe", fountain.transform);
            Add<Light>("FountainSpot", fountain.transform);
            Object("Trees");
            Add<Camera>("GardenCamera");
            Add<AudioListener>("GardenListener");
            Add<Light>("GardenSun");
        }
    }
}
