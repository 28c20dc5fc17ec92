/*
 * Builds the tablet UI on the room's panels and ties it to TabletUIManager. At the end of
 * RoomTablet, the manager receives every app panel plus the products and product-details
 * components. Buttons on the room canvas and the tablet call manager methods by name through
 * persistent listeners: opening an app passes that app's GameObject, and unlock or lock passes
 * true or false. Voice, the AI settings panel and a black brightness overlay are also created
 * here. The overlay is passed on to Settings, which builds the settings app's tabs, steppers and
 * controls dropdown, while Scroll and ProductItemPrefab serve the product list.
 */
using System.Collections.Generic;
using Convai.Scripts.Runtime.UI;
using Photon.Voice.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using ValteLor;
using static Example.Build;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>The tablet: lock screen, menu, apps, settings and the product marketplace.</summary>
        static partial void RoomTablet(RoomContext room)
        {
            Microphone.HostDevices = new[] { "Built-in Microphone", "USB Headset" };
            var canvas = room.Canvas.transform;
            var voice = Object("Voice", room.Rigs.transform);
            // Voice sits under the rigs root, and the push-to-talk controller is given the
            // Recorder on the same object.
            Set(voice.AddComponent<PushToTalkController>(), "recorder", voice.AddComponent<Recorder>());
            // Only the tag is set on this object here.
            Object("AIAssistant").tag = "DreamAI";
            var convai = Panel("ConvaiSettings", canvas).AddComponent<UISettingsPanel>();
            // Alpha 0 makes the inner panel invisible at start while it stays active.
            Panel("Panel", convai.transform).AddComponent<CanvasGroup>().alpha = 0;
            Button("OpenButton", convai.transform, "AI settings", convai, nameof(UISettingsPanel.ToggleSettingsPanel), true);
            var overlay = Panel("BrightnessOverlay", canvas).AddComponent<Image>();
            overlay.color = Color.black;
            var tc = room.TabletCanvas;
            var follower = tc.AddComponent<TabletUIFollower>();
            // Both follower fields point at the same Tablet panel.
            follower.tabletCanvas = follower.tabletUIParent = room.Tablet;
            var manager = tc.AddComponent<TabletUIManager>();
            var trigger = tc.AddComponent<RigCanvasTrigger>();
            trigger.canvas = tc.GetComponent<Canvas>();
            trigger.rigSelection = room.Rigs;
            trigger.desktopRigCamera = room.Camera;
            // includeInactive true lets the lookup find the hardware camera even if part of that
            // rig is inactive at this point.
            trigger.hardwareRigCamera = room.VrRig.GetComponentInChildren<Camera>(true);
            // Persistent listener: selecting a rig calls OnSelectRig on the trigger, which holds
            // the canvas and both rig cameras.
            room.Rigs.onRigSelected.AddPersistentListener(trigger, nameof(RigCanvasTrigger.OnSelectRig));
            Button("TabletButton", canvas, "Tablet", follower, nameof(TabletUIFollower.ToggleTablet));
            // One canvas button per brand. The button name drops the spaces ("Harbor Outfitters"
            // becomes HarborOutfittersButton), and the brand string itself is the argument
            // OpenProductsPanelButton receives.
            foreach (var brand in new[] { "Sample Boutique", "Harbor Outfitters" })
                Button(brand.Replace(" ", "") + "Button", canvas, brand, manager, nameof(TabletUIManager.OpenProductsPanelButton), brand);

            var lockScreen = room.LockScreen.AddComponent<TabletLockScreenController>();
            lockScreen.serverRegionSettings = Assets.ServerRegionSettings;
            // Each name yields the field f + "Text" and a Text object whose name has a capital
            // first letter; for example, serverRegion gives field serverRegionText on an object
            // named ServerRegion.
            foreach (var f in new[] { "day", "time", "date", "serverRegion" })
                Set(lockScreen, f + "Text", Text(char.ToUpper(f[0]) + f[1..], room.LockScreen.transform));
            Button("UnlockButton", room.LockScreen.transform, "Unlock", manager, nameof(TabletUIManager.UnlockOrLockScreen), true);
            var apps = Scroll("Apps", room.Menu.transform);
            // The button name replaces App with Button (AIChatApp becomes AIChatButton). The label
            // is the panel's name, and the panel itself is the argument OpenApplicationPanel
            // receives.
            foreach (var app in new[] { room.NavigationApp, room.FriendsApp, room.MapApp, room.SettingsApp, room.AIChatApp })
                Button(app.name.Replace("App", "Button"), apps, app.name, manager, nameof(TabletUIManager.OpenApplicationPanel), app);
            Button("LockButton", room.Menu.transform, "Lock", manager, nameof(TabletUIManager.UnlockOrLockScreen), false);
            // Home sits on the tablet itself, outside every app, and reopens the Menu panel
            // through the same OpenApplicationPanel call.
            Button("HomeButton", room.Tablet.transform, "Home", manager, nameof(TabletUIManager.OpenApplicationPanel), room.Menu);

            var products = room.ProductsApp.AddComponent<Products_Panel>();
            Set(products, "container", room.ProductsApp);
            // The spawner is a data value whose container is the Content transform that Scroll
            // returns for the List view.
            Set(products, "spawner", Data<Spawner<ProductItemViewSelectableIcon>>("container", Scroll("List", room.ProductsApp.transform)));
            Set(products, "prefab", ProductItemPrefab());
            var details = room.ProductDetailsApp.AddComponent<ProductDetails_Panel>();
            Set(details, "container", room.ProductDetailsApp);
            var view = Panel("Details", room.ProductDetailsApp.transform).AddComponent<ProductDetailsItemViewSelectableIcon>();
            Set(details, "itemViewSelectableIcon", view);
            Set(view, "defaultIcon", Placeholder.Sprite("ProductIcon"));
            Set(view, "image", Button("Icon", view.transform, null, view, nameof(ProductDetailsItemViewSelectableIcon.OnClick)).GetComponent<Image>());
            // Fourteen text fields, each a Text child named with a capital first letter; for
            // example, priceDefault becomes PriceDefault.
            foreach (var f in new[] { "itemName", "city", "country", "description", "soldBy", "brand", "color", "type", "wearType", "material", "size", "wearable", "placeable", "priceDefault" })
                Set(view, f, Text(char.ToUpper(f[0]) + f[1..], view.transform));
            Set(view, "colorPalette", Panel("ColorPalette", view.transform).AddComponent<Image>());
            // The cast relies on Panel giving the view a RectTransform; the array holds only the
            // view's own rect.
            Set(view, "contentRects", new[] { (RectTransform)view.transform });
            var back = Button("BackButton", room.ProductDetailsApp.transform, "Back", details, nameof(ProductDetails_Panel.Hide));
            // Back carries two persistent listeners, invoked in the order added: Hide on the
            // details panel, then ShowCachedQuery on the products panel.
            back.onClick.AddPersistentListener(products, nameof(Products_Panel.ShowCachedQuery));

            // The manager is wired last, once every panel and both product components exist.
            Set(manager, "tabletUIFollower", follower);
            foreach (var (f, panel) in new[] { ("lockscreenPanel", room.LockScreen), ("menuPanel", room.Menu), ("navigationPanel", room.NavigationApp),
                ("friendsPanel", room.FriendsApp), ("mapPanel", room.MapApp), ("settingsPanel", room.SettingsApp), ("aiChatPanel", room.AIChatApp) })
                Set(manager, f, panel);
            Set(manager, "productsPanel", products);
            Set(manager, "productDetailsPanel", details);
            Settings(room, overlay);
        }

        /// <summary>The settings app: tabs, video and audio steppers, general toggles and the controls dropdown.</summary>
        static void Settings(RoomContext room, Image overlay)
        {
            var app = room.SettingsApp.transform;
            var settings = room.SettingsApp.AddComponent<TabletSettingsController>();
            var tabs = room.SettingsApp.AddComponent<SettingsUIToggleController>();
            // All four tab toggles join one ToggleGroup, so turning one on turns the others off.
            var group = Panel("Tabs", app).AddComponent<ToggleGroup>();
            var names = new[] { "General", "Video", "Audio", "Controls" };
            var panels = new GameObject[4];
            for (int i = 0; i < 4; i++)
            {
                panels[i] = Panel(names[i], app, i == 0);
                var toggle = Toggle(names[i], group.transform, names[i], i == 0, group);
                // Each tab toggle calls ShowPanel with its own page and ChangeToggleFontColor with
                // itself whenever its value changes.
                toggle.onValueChanged.AddPersistentListener(tabs, nameof(SettingsUIToggleController.ShowPanel), panels[i]);
                toggle.onValueChanged.AddPersistentListener(tabs, nameof(SettingsUIToggleController.ChangeToggleFontColor), toggle);
                // Only General starts on with its page active, so its label colour is set here
                // directly.
                if (i == 0) toggle.GetComponentInChildren<TextMeshProUGUI>(true).color = Color.black;
            }
            (tabs.generalPanel, tabs.videoPanel, tabs.audioPanel, tabs.controlsPanel) = (panels[0], panels[1], panels[2], panels[3]);

            var general = panels[0].transform;
            Set(settings, "aiAssistantToggle", Toggle("AIAssistantToggle", general, "AI assistant"));
            Set(settings, "vrModeToggle", Toggle("VRModeToggle", general, "VR mode"));
            Set(settings, "rigSelection", room.Rigs);
            Button("QuitButton", general, "Quit", settings, nameof(TabletSettingsController.QuitApp));
            // Adds a row of previous, value and next controls and wires them into three named
            // fields of TabletSettingsController; for Quality these are qualityPrevBtn,
            // qualityValueText and qualityNextBtn.
            void Stepper(Transform page, string name, string prev, string value, string next)
            {
                var row = Panel(name, page).transform;
                Set(settings, prev, Button("Prev", row, "<"));
                Set(settings, value, Text("Value", row));
                Set(settings, next, Button("Next", row, ">"));
            }
            Stepper(panels[1].transform, "Quality", "qualityPrevBtn", "qualityValueText", "qualityNextBtn");
            Stepper(panels[1].transform, "Resolution", "resolutionPrevBtn", "resolutionValueText", "resolutionNextBtn");
            Stepper(panels[1].transform, "Brightness", "brightnessDecreaseBtn", "brightnessValueText", "brightnessIncreaseBtn");
            Set(settings, "brightnessOverlay", overlay);
            Stepper(panels[2].transform, "Microphone", "inputPrevBtn", "inputValueText", "inputNextBtn");
            Stepper(panels[2].transform, "MicVolume", "micVolDecreaseBtn", "micVolumeValueText", "micVolIncreaseBtn");

            var controls = panels[3].transform;
            var dropdown = Panel("Mode", controls).AddComponent<TMP_Dropdown>();
            // Option 0 is Desktop and option 1 is VR, matching the desktop controls panel starting
            // active and the VR panel hidden.
            dropdown.AddOptions(new List<string> { "Desktop", "VR" });
            Set(tabs, "dropdown", dropdown);
            Set(tabs, "desktopPanel", Panel("DesktopControls", controls));
            Set(tabs, "vrPanel", Panel("VRControls", controls, false));
        }

        /// <summary>A scroll view; returns its content.</summary>
        static Transform Scroll(string name, Transform parent)
        {
            // Returns the content rather than the scroll view; the cast relies on Panel creating a
            // RectTransform.
            var scroll = Panel(name, parent).AddComponent<ScrollRect>();
            scroll.content = (RectTransform)Panel("Content", scroll.transform).transform;
            return scroll.content;
        }

        static ProductItemViewSelectableIcon ProductItemPrefab()
        {
            // Built as a prefab with its own RectTransform. The root Image serves as the item's
            // image, and Name and Brand are child texts.
            var go = EngineHost.MakePrefab("ProductItem");
            go.AddComponent<RectTransform>();
            var item = go.AddComponent<ProductItemViewSelectableIcon>();
            Set(item, "image", go.AddComponent<Image>());
            Set(item, "defaultIcon", Placeholder.Sprite("ProductIcon"));
            Set(item, "itemName", Text("Name", go.transform));
            Set(item, "brand", Text("Brand", go.transform));
            return item;
        }
    }
}
