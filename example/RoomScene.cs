/*
 * Builds the shared room and the wardrobe scene. Room fills a RoomContext step by step: first the
 * rigs and rig selection, then the session starter, then the main canvas, the tablet canvas and
 * every tablet panel. Only after all of these exist does it pass the context to the part builders,
 * which add components onto those panels. Rig and SessionStarter are reusable steps, and Wardrobe
 * reuses SessionStarter with a plain camera and canvas.
 */
using Fusion.XR.Shared.Desktop;
using Fusion.XR.Shared.Rig;
using UnityEngine;
using UnityEngine.EventSystems;
using static Example.Build;

namespace Example
{
    /// <summary>What a room scene holds, handed to the builders of its parts.</summary>
    public class RoomContext
    {
        /// <summary>
        /// Room fills these before any part builder runs; the builders read these objects and add
        /// components to them.
        /// </summary>
        public Camera Camera;
        public RigSource DesktopRig, VrRig;
        public RigSelection Rigs;
        public GameObject Canvas;
        public GameObject TabletCanvas, Tablet;
        public GameObject LockScreen, Menu, NavigationApp, FriendsApp, MapApp, SettingsApp, AIChatApp, ProductsApp, ProductDetailsApp;
    }

    public static partial class Scenes
    {
        /// <summary>LobbyScene and RoomScene: the shared rooms.</summary>
        public static void Room()
        {
            var room = new RoomContext();
            Add<EventSystem>("EventSystem");
            Add<Light>("Sun").gameObject.tag = "MainLight";
            // The floor collider is 40 by 1 by 40 and centred at y -0.5, so its top face lies at y
            // 0, where the spawn point is placed.
            var floor = Add<BoxCollider>("Floor");
            floor.size = new Vector3(40, 1, 40);
            floor.center = new Vector3(0, -0.5f, 0);

            // Rigs stays inactive while both rigs and RigSelection are wired, then is switched on,
            // so components on it wake with their fields already set.
            var rigs = Object("Rigs", null, false);
            room.DesktopRig = Rig("DesktopRig", rigs.transform, RigSource.RigSourceType.Desktop);
            room.VrRig = Rig("HardwareRig", rigs.transform, RigSource.RigSourceType.MetaXR);
            room.VrRig.gameObject.AddComponent<HardwareRig>();
            // includeInactive true finds the desktop camera while the rigs root is still inactive.
            room.Camera = room.DesktopRig.GetComponentInChildren<Camera>(true);
            room.Rigs = rigs.AddComponent<RigSelection>();
            Set(room.Rigs, "desktopRig", room.DesktopRig);
            Set(room.Rigs, "vrRig", room.VrRig);
            rigs.AddComponent<RigBridgeController>();
            rigs.SetActive(true);

            // Must come before RoomChat, which finds this starter with FindObjectOfType to give it
            // the runner prefab.
            SessionStarter(new Vector3(0, 0, 0));

            room.Canvas = Panel("Canvas");
            room.Canvas.AddComponent<Canvas>();
            room.TabletCanvas = Panel("TabletCanvas");
            room.TabletCanvas.AddComponent<Canvas>();
            // The tablet starts hidden; inside it only LockScreen is active, and the menu and
            // every app panel start off.
            room.Tablet = Panel("Tablet", room.TabletCanvas.transform, false);
            room.LockScreen = Panel("LockScreen", room.Tablet.transform);
            room.Menu = Panel("Menu", room.Tablet.transform, false);
            room.NavigationApp = Panel("NavigationApp", room.Tablet.transform, false);
            room.FriendsApp = Panel("FriendsApp", room.Tablet.transform, false);
            room.MapApp = Panel("MapApp", room.Tablet.transform, false);
            room.SettingsApp = Panel("SettingsApp", room.Tablet.transform, false);
            room.AIChatApp = Panel("AIChatApp", room.Tablet.transform, false);
            room.ProductsApp = Panel("ProductsApp", room.Tablet.transform, false);
            room.ProductDetailsApp = Panel("ProductDetailsApp", room.Tablet.transform, false);

            RoomTravel(room);
            RoomChat(room);
            RoomTablet(room);
            RoomFriends(room);
            RoomBehaviours(room);
        }

        /// <summary>A rig the player can use: its camera (the main camera while active) and right hand.</summary>
        static RigSource Rig(string name, Transform parent, RigSource.RigSourceType type)
        {
            var rig = Object(name, parent);
            rig.tag = "Player";
            // Unity reports trigger contacts only when a Rigidbody is involved; the kinematic one
            // lets the rig's 0.5 by 1.8 by 0.5 box enter triggers such as the portal's without
            // being moved by physics.
            rig.AddComponent<BoxCollider>().size = new Vector3(0.5f, 1.8f, 0.5f);
            rig.AddComponent<Rigidbody>().isKinematic = true;
            var source = rig.AddComponent<RigSource>();
            source.rigSourceType = type;
            var camera = Add<Camera>("Camera", rig.transform);
            camera.gameObject.tag = "MainCamera";
            // The camera sits 1.6 above the rig origin and the right hand at (0.3, 1.2, 0.3), both
            // local to the rig.
            camera.transform.localPosition = new Vector3(0, 1.6f, 0);
            source.rightHandTarget = Object("RightHand", rig.transform).transform;
            source.rightHandTarget.localPosition = new Vector3(0.3f, 1.2f, 0.3f);
            return source;
        }

        /// <summary>Starts the session that RoomProperty names and spawns the local player there.</summary>
        static NetworkSessionStarter SessionStarter(Vector3 spawnPosition)
        {
            // The starter stays inactive until the player prefab and spawn point are set; the
            // spawn point is a child placed at the given world position.
            var starter = Object("SessionStarter", null, false);
            var spawnPoint = Object("SpawnPoint", starter.transform);
            spawnPoint.transform.position = spawnPosition;
            var sessionStarter = starter.AddComponent<NetworkSessionStarter>();
            Set(sessionStarter, "playerPrefab", Prefabs.Player.GetComponent<Fusion.NetworkObject>());
            Set(sessionStarter, "spawnPoint", spawnPoint.transform);
            starter.SetActive(true);
            return sessionStarter;
        }

        static partial void RoomTravel(RoomContext room);
        static partial void RoomChat(RoomContext room);
        static partial void RoomTablet(RoomContext room);
        static partial void RoomFriends(RoomContext room);
        static partial void RoomBehaviours(RoomContext room);

        /// <summary>WardrobeScene: dress the avatar.</summary>
        public static void Wardrobe()
        {
            Add<Camera>("Main Camera").gameObject.tag = "MainCamera";
            Panel("Canvas").AddComponent<Canvas>();
            SessionStarter(Vector3.zero);
            WardrobeParts();
        }

        static partial void WardrobeParts();
    }
}
