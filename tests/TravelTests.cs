/*
 * Drives the game through scripted runs ("click", "idle", "wait", "drag" is absent here, "custom")
 * and checks travel between scenes: confirming the wardrobe, the tablet's navigation pages,
 * session lookup by scene, portal navigation and direct loads from the menu. Each test begins with
 * StartGame, and the tablet tests call OpenRoomNavigation, which enters the room and forces the
 * tablet and navigation app active before an idle step. A suffix such as "[1]" is used to reach a
 * later sibling with the same name, so Page alone is the first region page.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using Fusion;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class TravelTests : GameTest
    {
        const string Nav = "TabletCanvas/Tablet/NavigationApp", Page = Nav + "/Regions/RegionPage(Clone)";
        static string Text(string path) => Get<TextMeshProUGUI>(path).text;

        /// <summary>
        /// Activates the tablet and navigation app directly instead of through input, then runs an
        /// idle step before the tests read the built pages.
        /// </summary>
        static void OpenRoomNavigation()
        {
            Run("click Canvas/StartPanel/RoomButton");
            Find("TabletCanvas/Tablet").SetActive(true);
            Find(Nav).SetActive(true);
            Run("idle");
        }

        [Fact]
        public void WardrobeConfirmGoesOnlineToTheRoomAndKeepsOnlyTheGardensFountain()
        {
            StartGame();
            Run("click Canvas/LoginPanel/GoogleButton");
            // The handler is subscribed after login and just before Confirm, so the list holds
            // only the scenes the confirm loads, in order: loading screen, room, then garden.
            var loaded = new List<string>();
            SceneManager.sceneLoaded += (scene, mode) => loaded.Add(scene.name);
            // Captured before Confirm so the test can check that this runner no longer exists once
            // the room is reached.
            var wardrobeRunner = FusionHost.Runner;
            Run("click Canvas/Desktop/Confirm");

            Assert.Equal(new[] { "LoadingScreenSceneVR", "RoomScene", "GardenScene" }, loaded);
            Assert.Equal(new[] { "RoomScene", "GardenScene" }, Assets.DestinationSettings.Scenes);
            Assert.Null(EngineHost.Find("BuildDestinationConfig"));
            Assert.Equal("RoomScene", SceneManager.GetActiveScene().name);
            Assert.True(wardrobeRunner == null);
            Assert.Equal("RoomSession", Assets.RoomProperty.RoomName);
            Assert.Equal("RoomSession", FusionHost.Runner.SessionInfo.Name);
            // Of the garden only the Fountain under __KEEP_ONLY__ remains, still belonging to
            // GardenScene; the loop checks that the other garden objects and the fountain's
            // FountainSpot child are gone.
            Assert.Equal("GardenScene", Find("__KEEP_ONLY__/Fountain").scene.name);
            foreach (var path in new[] { "Trees", "GardenCamera", "GardenListener", "GardenSun", "__KEEP_ONLY__/Fountain/FountainSpot" })
                Assert.Null(EngineHost.Find(path));
            var probe = Get<ReflectionProbe>("__KEEP_ONLY__/Fountain/FountainProbe");
            // The render count is sampled before switching the light off; a higher count
            // afterwards shows the light change re-rendered the kept fountain's probe.
            int renders = probe.renderCount;
            // Turning the environment light off must deactivate both the fountain's lantern and
            // the room's own street lamp.
            EnvironmentLightController.Instance.SetLight(false);
            Assert.False(Find("__KEEP_ONLY__/Fountain/Lantern").activeSelf);
            Assert.False(Find("Lamps/StreetLamp1").activeSelf);
            Assert.True(probe.renderCount > renders);

            // The returned value is discarded; the idle step gives the unload time to finish
            // before the flag and the scene state are checked.
            _ = SceneStoreHandler.Instance.UnloadAdditiveIfLoaded();
            Run("idle");
            Assert.False(SceneStoreHandler.Instance.HasAdditiveLoaded);
            Assert.False(SceneManager.GetSceneByName("GardenScene").isLoaded);
        }

        [Fact]
        public void TabletHasAPagePerRegionWithNavigableScenesAndMapTogglesSetTheRegion()
        {
            StartGame();
            OpenRoomNavigation();

            // Two regions give two pages and two pagination dots; only the first page is active
            // and Previous is disabled on it.
            Assert.Equal(2, Find(Nav + "/Regions").transform.childCount);
            Assert.Equal("Plaza", Text(Page + "/RegionTitle"));
            Assert.Equal("Studio", Text(Page + "[1]/RegionTitle"));
            Assert.False(Find(Page + "[1]").activeSelf);
            Assert.Equal(2, Find(Nav + "/Pagination").transform.childCount);
            Assert.False(Get<Button>(Nav + "/PreviousButton").interactable);
            Assert.Equal("Lobby", Text(Page + "/Maps/Map(Clone)/Title"));
            // The first map (Lobby) has an empty status while the second is marked as the current
            // location; title and image start on the lobby and Navigate is enabled.
            Assert.Equal("", Text(Page + "/Maps/Map(Clone)/Status"));
            Assert.Equal("You are here", Text(Page + "/Maps/Map(Clone)[1]/Status"));
            Assert.Equal("Lobby", Text(Page + "/SubregionTitle"));
            Assert.Equal("LobbyBackground", Get<Image>(Page + "/RegionImage").sprite.name);
            Assert.True(Get<Button>(Page + "/NavigateButton").interactable);

            // Selecting the map marked as the current location switches title and image to it and
            // disables Navigate.
            Run($"click {Page}/Maps/Map(Clone)[1]");
            Assert.Equal("Showroom", Text(Page + "/SubregionTitle"));
            Assert.Equal("RoomBackground", Get<Image>(Page + "/RegionImage").sprite.name);
            Assert.False(Get<Button>(Page + "/NavigateButton").interactable);

            // After paging forward the second page is active, the first dot is drawn at 0.3 alpha,
            // and Next is disabled on the last page.
            Run($"click {Nav}/NextButton");
            Assert.True(Find(Page + "[1]").activeSelf);
            Assert.False(Find(Page).activeSelf);
            Assert.Equal(new Color(1, 1, 1, 0.3f), Get<Image>(Nav + "/Pagination/Dot(Clone)").color);
            Assert.False(Get<Button>(Nav + "/NextButton").interactable);
        }

        [Fact]
        public void SessionsAreFoundBySceneAndSetNavigableScenesLeavesNoPageForARegionWithoutThem()
        {
            StartGame();
            var sessions = Assets.SessionDataSettings;
            // A scene with no session yields an empty string rather than a name.
            Assert.Equal(new[] { "RoomSession", "OfflineSession", "" },
                new[] { "RoomScene", "LoadingScreenSceneVR", "Nowhere" }.Select(sessions.FindSessionNameBySceneName));
            // With only LobbyScene navigable, direct loading targets it and of the four local
            // session entries only the first stays navigable.
            sessions.SetNavigableScenes(new List<string> { "LobbyScene" });
            Assert.Equal(("LobbyScene", true), (sessions.DirectToSceneToLoad, sessions.DirectToScene));
            Assert.Equal(new[] { true, false, false, false }, sessions.RegionDatas.SelectMany(r => r.LocalSessionDatas).Select(s => s.IsNavigable));
            OpenRoomNavigation();

            // The second region has no navigable scene, so no page is built for it, the remaining
            // page has a single map, and Next stays disabled.
            Assert.Equal(1, Find(Nav + "/Regions").transform.childCount);
            Assert.Null(EngineHost.Find(Page + "/Maps/Map(Clone)[1]"));
            Assert.False(Get<Button>(Nav + "/NextButton").interactable);
        }

        [Fact]
        public void NavigatePlacesOnePortalOnTheFloorThatExpiresOrTakesThePlayerToTheLobby()
        {
            StartGame();
            OpenRoomNavigation();
            // Clicking twice must still leave exactly one portal, placed 2 units ahead and 0.02
            // above the floor.
            Run($"click {Page}/NavigateButton");
            Run($"click {Page}/NavigateButton");
            var portals = Object.FindObjectsByType<PortalNavigationController>(FindObjectsSortMode.None);
            Assert.Single(portals);
            Assert.Equal(new Vector3(0, 0.02f, 2), portals[0].transform.position);
            // Waiting just past 10 seconds lets the portal expire, after which the destroyed
            // component compares equal to null.
            Run("wait 10.1");
            Assert.True(portals[0] == null);

            Run($"click {Page}/NavigateButton");
            // Moving the desktop rig onto the portal's spot makes the idle step carry the player
            // to the lobby.
            Find("Rigs/DesktopRig").transform.position = new Vector3(0, 0, 2);
            Run("idle");

            Assert.Equal("LobbyScene", SceneManager.GetActiveScene().name);
            Assert.Equal("LobbySession", FusionHost.Runner.SessionInfo.Name);
            // The destination list holds the lobby followed by an empty second entry.
            Assert.Equal(new List<string> { "LobbyScene", "" }, Assets.DestinationSettings.Scenes);
            // The lobby runs on normal time again and its own lamps follow the day (off at 8:00).
            Assert.Equal(1f, Time.timeScale);
            Assert.False(Find("Lamps/StreetLamp1").activeSelf);
            Assert.True(Get<ReflectionProbe>("RoomProbe").renderCount > 0);
        }

        [Fact]
        public void CustomSceneFromTheMenuReachesItsFirstSceneThroughTheLoadingScene()
        {
            StartGame();
            // Loading WardrobeScene directly ends offline in single-player mode with no
            // BuildDestinationConfig; the lobby load below gets the shared LobbySession instead.
            Run("custom WardrobeScene");
            Assert.Equal("WardrobeScene", SceneManager.GetActiveScene().name);
            Assert.True(BuildDestinationConfig.Instance == null);
            Assert.Equal("OfflineSession", Assets.RoomProperty.RoomName);
            Assert.Equal(GameMode.Single, FusionHost.Runner.GameMode);

            // StartGame runs again so the second custom load starts from the menu.
            StartGame();
            Run("custom LobbyScene");
            Assert.Equal("LobbyScene", SceneManager.GetActiveScene().name);
            Assert.Equal("LobbySession", Fusion.FusionHost.Runner.SessionInfo.Name);
            Assert.Equal(GameMode.Shared, FusionHost.Runner.GameMode);
        }
    }
}
