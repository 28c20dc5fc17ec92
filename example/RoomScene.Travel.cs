/*
 * Wires the tablet's navigation app and the room's environment lights. RoomTravel gives
 * TabletNavigationController its session data, region and pagination parents, previous and next
 * buttons, and two templates. One template is a page dot; the other is the region page that
 * RegionPage builds, which carries an inactive map-entry template with its own portal prefab. The
 * lamps are two tagged Light objects, handed together with one reflection probe to an
 * EnvironmentLightController.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Example.Build;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>The room's travel parts: the tablet's navigation app (region pages, maps, portal) and the environment lamps.</summary>
        static partial void RoomTravel(RoomContext room)
        {
            var app = room.NavigationApp.transform;
            var nav = room.NavigationApp.AddComponent<TabletNavigationController>();
            Set(nav, "sessionDataSettings", Assets.SessionDataSettings);
            Set(nav, "regionParent", Panel("Regions", app).transform);
            Set(nav, "regionPrefab", RegionPage());
            Set(nav, "paginationParent", Panel("Pagination", app).transform);
            var dot = UiPrefab("Dot", null);
            dot.AddComponent<Image>();
            Set(nav, "paginationDotPrefab", dot);
            Set(nav, "previousButton", Button("PreviousButton", app, "<"));
            Set(nav, "nextButton", Button("NextButton", app, ">"));

            var lamps = Object("Lamps");
            var lights = new GameObject[2];
            for (int i = 0; i < lights.Length; i++)
            {
                // Names count from 1 (StreetLamp1, StreetLamp2); each lamp is tagged and also
                // passed to the controller directly.
                lights[i] = Add<Light>("StreetLamp" + (i + 1), lamps.transform).gameObject;
                lights[i].tag = "EnvironmentLight";
            }
            // The controller's object stays inactive until its lights and probes are set, and is
            // then switched on.
            var env = Object("EnvironmentLights", null, false);
            var controller = env.AddComponent<EnvironmentLightController>();
            Set(controller, "lights", lights);
            Set(controller, "reflectionProbes", new[] { Add<ReflectionProbe>("RoomProbe") });
            env.SetActive(true);
        }


        /// <summary>
        /// Prefab-side counterpart of Text: the text object is made with UiPrefab under the given
        /// parent.
        /// </summary>
        static TextMeshProUGUI PrefabText(string name, GameObject parent) => UiPrefab(name, parent).AddComponent<TextMeshProUGUI>();

        /// <summary>One region's page: titles, image, navigate button and its map list with an inactive map template.</summary>
        static GameObject RegionPage()
        {
            var page = UiPrefab("RegionPage", null);
            var region = page.AddComponent<NavigationRegionProperty>();
            Set(region, "regionTitle", PrefabText("RegionTitle", page));
            Set(region, "subregionTitle", PrefabText("SubregionTitle", page));
            Set(region, "regionDisplay", UiPrefab("RegionImage", page).AddComponent<Image>());
            var navigate = UiPrefab("NavigateButton", page);
            navigate.AddComponent<Image>();
            Set(region, "navigateButton", navigate.AddComponent<Button>());
            var maps = UiPrefab("Maps", page);
            Set(region, "contentParent", maps.transform);
            Set(region, "navigationMapPropertyToggles", new List<NavigationMapProperty>());

            var map = UiPrefab("Map", maps);
            // The map template is inactive inside Maps, so as part of the page it is not shown as
            // an entry itself.
            map.SetActive(false);
            map.AddComponent<Image>();
            var toggle = map.AddComponent<Toggle>();
            // The ToggleGroup sits on Maps, so map toggles in it turn each other off; each change
            // of a toggle calls OnClickToggle on that map's property.
            toggle.group = maps.AddComponent<ToggleGroup>();
            var property = map.AddComponent<NavigationMapProperty>();
            toggle.onValueChanged.AddPersistentListener(property, nameof(NavigationMapProperty.OnClickToggle));
            Set(property, "destination", Assets.DestinationSettings);
            Set(property, "mapTitleText", PrefabText("Title", map));
            Set(property, "statusText", PrefabText("Status", map));
            Set(property, "bgPanel", UiPrefab("Background", map));
            Set(property, "youarehereSprite", Placeholder.Sprite("YouAreHere"));
            Set(property, "normalSprite", Placeholder.Sprite("MapEntry"));
            var portal = EngineHost.MakePrefab("Portal");
            var trigger = portal.AddComponent<BoxCollider>();
            trigger.isTrigger = true;
            // The trigger box is 1.5 wide, 2.2 tall and 0.4 deep. Centring it at y 1.1, half the
            // height, puts its base at the portal's origin, so it spans y 0 to 2.2.
            trigger.size = new Vector3(1.5f, 2.2f, 0.4f);
            trigger.center = new Vector3(0, 1.1f, 0);
            Set(portal.AddComponent<PortalNavigationController>(), "destination", Assets.DestinationSettings);
            // The portal is a separate prefab asset, and both it and the map property point at the
            // same DestinationSettings asset.
            Set(property, "portalPrefab", portal);
            Set(region, "mapPrefab", map);
            return page;
        }
    }
}
