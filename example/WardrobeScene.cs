/*
 * Builds the wardrobe scene's interface in code under the Canvas already in the scene: a desktop
 * panel and a VR panel, each with its own category and item lists, plus tabs, gender toggles, a
 * confirm button and camera points. Every part is handed to components on one manager object,
 * which is activated only after all of them are filled in. ItemList, Point, ButtonPrefab and
 * UiPart are helpers that each create one part and return the value a manager field takes.
 * ButtonPrefab builds the two button templates from UiPart children.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Example.Build;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>The wardrobe's parts: outfit lists, tabs, gender toggles, camera points, desktop/VR switch, confirm.</summary>
        static partial void WardrobeParts()
        {
            Add<EventSystem>("EventSystem");
            var canvas = EngineHost.Find("Canvas").transform;
            var desktop = Panel("Desktop", canvas, false);
            var vr = Panel("VR", canvas, false);
            var managerObject = Object("WardrobeManager", null, false);
            var manager = managerObject.AddComponent<WardrobeManager>();
            var switcher = managerObject.AddComponent<WardrobeObjectSwitchController>();
            // The switch controller receives the desktop panel as its desktop objects and the VR
            // panel as its VR objects.
            Set(switcher, "DesktopObjects", new[] { desktop });
            Set(switcher, "VRObjects", new[] { vr });

            var tabs = Panel("Tabs", desktop.transform).AddComponent<ToggleGroup>();
            var outfit = Panel("Outfit", desktop.transform);
            var genderPanel = Panel("Gender", desktop.transform, false);
            // One panel group holds two pairs: the Outfit tab starts on with the outfit panel, and
            // the Gender tab starts off. Both tabs share the tabs ToggleGroup.
            Set(manager, "togglePanelGroups", new[] { new TogglePanelGroup { togglePanelPairs = new[] {
                new TogglePanelPair { toggle = Toggle("OutfitTab", tabs.transform, "Outfit", true, tabs), panel = outfit },
                new TogglePanelPair { toggle = Toggle("GenderTab", tabs.transform, "Gender", false, tabs), panel = genderPanel } } } });
            Set(manager, "wardrobeData", Prefabs.Wardrobe);
            Set(manager, "destinationSettings", Assets.DestinationSettings);
            Set(manager, "categoryButtonPrefab", ButtonPrefab<CategoryButtonUI>("Category", "label", "icon"));
            Set(manager, "itemButtonPrefab", ButtonPrefab<ItemButtonUI>("Item", "itemName", "avatarImg"));
            // Both parent arrays list the desktop entry first and the VR entry second, so index 0
            // and index 1 line up across category and item parents.
            Set(manager, "categoryButtonParents", new[] { Panel("Categories", outfit.transform).transform, Panel("Categories", vr.transform).transform });
            Set(manager, "itemButtonParents", new[] { ItemList(outfit, desktop), ItemList(vr, vr) });
            Button("Confirm", desktop.transform, "Confirm", manager, nameof(WardrobeManager.OnConfirm));

            var genders = genderPanel.AddComponent<ToggleGroup>();
            var genderUI = managerObject.AddComponent<GenderSelectionUI>();
            // Male starts on and Female off, both in one ToggleGroup; each array holds a single
            // toggle.
            Set(genderUI, "maleToggles", new[] { Toggle("Male", genderPanel.transform, "Male", true, genders) });
            Set(genderUI, "femaleToggles", new[] { Toggle("Female", genderPanel.transform, "Female", false, genders) });

            var camera = managerObject.AddComponent<CameraOffsetController>();
            Set(camera, "cameraOffsetTarget", EngineHost.Find("Main Camera").transform);
            Set(camera, "orbitTarget", EngineHost.Find("SessionStarter/SpawnPoint").transform);
            Set(camera, "maximumOrbitAngle", 90f);
            var points = Object("CameraPoints").transform;
            // Traced through Point: Eyes sits at height 1.6 and 0.6 along Z, and Legs at 0.5 and
            // 1.5, each turned 180 degrees about Y.
            camera.eyesPoint = Point("Eyes", points, 1.6f, 0.6f);
            camera.headPoint = Point("Head", points, 1.6f, 1f);
            camera.bodyPoint = Point("Body", points, 1.1f, 2.2f);
            camera.legsPoint = Point("Legs", points, 0.5f, 1.5f);
            // Unity runs Awake and OnEnable on these components when the object becomes active, so
            // they run after every field above is set.
            managerObject.SetActive(true);
        }

        /// <summary>An item list whose buttons are made only while its root (desktop or VR UI) is active.</summary>
        static Transform ItemList(GameObject parent, GameObject root)
        {
            var items = Panel("Items", parent.transform);
            // For the desktop list the parent is the outfit panel, but the root is the whole
            // desktop panel.
            Set(items.AddComponent<WardrobeRootProperty>(), "parentTransform", root.transform);
            return items.transform;
        }

        static CameraOffsetController.CameraPoint Point(string name, Transform parent, float height, float distance)
        {
            var point = Object(name, parent).transform;
            // SetPositionAndRotation works in world space, and the 180-degree turn about Y points
            // each point's forward along negative Z.
            point.SetPositionAndRotation(new Vector3(0, height, distance), Quaternion.Euler(0, 180, 0));
            return new CameraOffsetController.CameraPoint { pointName = name, point = point };
        }

        /// <summary>A category or item button prefab: its label, picture and highlight.</summary>
        static GameObject ButtonPrefab<T>(string name, string labelField, string imageField) where T : Component
        {
            var go = EngineHost.MakePrefab(name);
            go.AddComponent<RectTransform>();
            go.AddComponent<Image>();
            var ui = go.AddComponent<T>();
            Set(ui, "button", go.AddComponent<Button>());
            // The field names differ per button type: CategoryButtonUI takes label and icon, and
            // ItemButtonUI takes itemName and avatarImg, matching the Label and Picture children.
            Set(ui, labelField, UiPart<TMPro.TextMeshProUGUI>("Label", go));
            Set(ui, imageField, UiPart<Image>("Picture", go));
            var highlight = UiPart<Image>("Highlight", go);
            highlight.sprite = Placeholder.Sprite("Highlight");
            // The Highlight child gets a placeholder sprite, and its whole object goes to
            // toggleGraphics.
            Set(ui, "toggleGraphics", highlight.gameObject);
            return go;
        }

        static T UiPart<T>(string name, GameObject parent) where T : Component
        {
            var go = EngineHost.MakePrefab(name, parent);
            go.AddComponent<RectTransform>();
            return go.AddComponent<T>();
        }
    }
}
