/*
 * Tests the tablet: lock screen and placement, one open app at a time, the key lock, VR mode,
 * settings that persist across a restart, and the marketplace lists and details. ToRoom starts the
 * game and enters the room, and Settings opens the tablet, unlocks it, opens the Settings app and
 * selects a tab. Settings therefore expects the tablet to be closed and locked when it is called.
 * Assertions read UI text, active flags and engine state such as quality level, screen width and
 * the voice recorder.
 */
using Example;
using Fusion;
using Photon.Voice.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using ValteLor;
using Xunit;

namespace Tests
{
    public class TabletTests : GameTest
    {
        const string T = "TabletCanvas/Tablet/", S = T + "SettingsApp/";

        /// <summary>
        /// A room is entered through the menu's Room button, with no login first.
        /// </summary>
        static void ToRoom() { StartGame(); Run("click Canvas/StartPanel/RoomButton"); }
        static string Text(string path) => Get<TMP_Text>(path).text;
        static bool Active(string path) => Find(path).activeSelf;
        /// <summary>
        /// The first click toggles the tablet open, so the caller must leave it closed.
        /// </summary>
        static void Settings(string tab) { Run("click Canvas/TabletButton"); Run($"click {T}LockScreen/UnlockButton"); Run($"click {T}Menu/Apps/Content/SettingsButton"); Run($"click {S}Tabs/{tab}"); }

        [Fact]
        public void TabletShowsLockScreenUnlocksAndOpensOneAppAtATime()
        {
            ToRoom();
            Run("click Canvas/TabletButton");
            Assert.True(Active(T) && Active(T + "LockScreen") && Cursor.visible);
            Assert.Equal("Server Region: auto", Text(T + "LockScreen/ServerRegion"));
            var cam = Camera.main.transform;
            // The tablet canvas sits 1.5 units in front of the camera and 0.2 below it, checked to
            // within 1 cm.
            Assert.True(Vector3.Distance(cam.position + cam.forward * 1.5f - cam.up * 0.2f, Find("TabletCanvas").transform.position) < 0.01f);

            Run($"click {T}LockScreen/UnlockButton");
            Assert.True(Active(T + "Menu") && !Active(T + "LockScreen"));
            Assert.Equal("Apps", TabletUIManager.Instance.ActiveScrollRect.name);
            // The boutique button switches the open tablet to the products app instead of closing
            // it.
            Run("click Canvas/SampleBoutiqueButton"); // the open tablet stays open on the products
            Assert.True(Active(T) && Active(T + "ProductsApp"));
            Run($"click {T}HomeButton");
            Run($"click {T}Menu/Apps/Content/MapButton");
            Assert.True(Active(T + "MapApp") && !Active(T + "Menu") && !Active(T + "ProductsApp"));
            // The map app has no scroll rect, so the active one becomes null.
            Assert.Null(TabletUIManager.Instance.ActiveScrollRect);
            Run($"click {T}HomeButton");
            Run($"click {T}Menu/LockButton");
            Assert.True(Active(T + "LockScreen") && !Active(T + "Menu"));
            Run("click Canvas/TabletButton");
            // Closing the tablet also hides the cursor.
            Assert.False(Active(T) || Cursor.visible);
        }

        [Fact]
        public void TabletKeyLockConvaiSettingsAndVrHand()
        {
            ToRoom();
            var group = Get<CanvasGroup>("Canvas/ConvaiSettings/Panel");
            Run("click Canvas/ConvaiSettings/OpenButton");
            Run("click Canvas/TabletButton");
            // Opening the tablet hides the Convai panel (alpha 0), and closing it restores alpha
            // 1.
            Assert.Equal(0, group.alpha);
            Run("click Canvas/TabletButton");
            Assert.Equal(1, group.alpha);

            Settings("General");
            // With the key lock set, Lock no longer leaves the menu for the lock screen.
            Build.Set(TabletUIManager.Instance, "isTabletKeyLock", true);
            Run($"click {T}HomeButton");
            Run($"click {T}Menu/LockButton");
            Assert.True(Active(T + "Menu") && !Active(T + "LockScreen"));

            Run($"click {T}Menu/Apps/Content/SettingsButton");
            Run($"click {S}General/VRModeToggle");
            Run("click Canvas/TabletButton");
            Run("click Canvas/TabletButton");
            // The tablet is closed and reopened after the VR toggle, and 300 frames pass before
            // the rig and tablet placement are checked.
            Run("frames 300");
            var hand = Find("Rigs/HardwareRig/RightHand").transform;
            Assert.True(GlobalGameManager.Instance.GameManager.IsVRMode && Active("Rigs/HardwareRig") && !Active("Rigs/DesktopRig"));
            Assert.Same(Get<Camera>("Rigs/HardwareRig/Camera"), Get<Canvas>("TabletCanvas").worldCamera);
            // In VR the tablet sits 0.2 units along the right hand's local z axis and renders
            // through the hardware rig's camera.
            Assert.True(Vector3.Distance(hand.TransformPoint(new Vector3(0, 0, 0.2f)), Find(T).transform.position) < 0.01f);
        }

        [Fact]
        public void SettingsStepSaveAndComeBackAfterRestart()
        {
            // Level 5 shows as "Ultra", and Next wraps to "Very Low", which is level 0 after the
            // restart.
            QualitySettings.SetQualityLevel(5);
            ToRoom();
            Settings("Video");
            Assert.Equal("Ultra", Text(S + "Video/Quality/Value"));
            Run($"click {S}Video/Quality/Next");
            Assert.Equal("Very Low", Text(S + "Video/Quality/Value"));
            Run($"click {S}Video/Resolution/Prev");
            // Stepping the resolution back selects 2560 x 1440 and applies it to the screen.
            Assert.Equal("2560 x 1440 @ 60Hz", Text(S + "Video/Resolution/Value"));
            Assert.Equal(2560, Screen.width);
            Run($"click {S}Video/Brightness/Next");
            Assert.Equal("55%", Text(S + "Video/Brightness/Value"));
            // 55% brightness gives an overlay alpha of 0.45, the remaining 1 − 0.55, compared to
            // three decimals.
            Assert.Equal(0.45f, Get<Image>("Canvas/BrightnessOverlay").color.a, 3);
            Run($"click {S}Tabs/Audio");
            Assert.True(Active(S + "Audio") && !Active(S + "Video") && Get<TMP_Text>(S + "Tabs/Video/Label").color == Color.white);
            Run($"click {S}Audio/Microphone/Prev");
            Assert.Equal("USB Headset", Text(S + "Audio/Microphone/Value"));
            Assert.Equal("USB Headset", Get<Recorder>("Rigs/Voice").MicrophoneDevice.Name);
            // Ten Prev steps bring the mic volume to 0%, which turns voice transmission off.
            for (int i = 0; i < 10; i++) Run($"click {S}Audio/MicVolume/Prev");
            Assert.False(Get<Recorder>("Rigs/Voice").TransmitEnabled);

            // The restart resets the hosts without a new test instance, so DataPath and the saved
            // settings are kept.
            Scenes.Stop();
            EngineHost.Reset(); FusionHost.Reset(); Assets.Reset();
            // Quality is set to 2 before the restart, so reading 0 afterwards proves the saved
            // level was restored.
            QualitySettings.SetQualityLevel(2);
            ToRoom();
            Assert.Equal(0, QualitySettings.GetQualityLevel());
            Assert.False(Get<Recorder>("Rigs/Voice").TransmitEnabled);
            Assert.Equal("USB Headset", Get<Recorder>("Rigs/Voice").MicrophoneDevice.Name);
            Settings("Audio");
            Assert.Equal("0%", Text(S + "Audio/MicVolume/Value"));
            Assert.Equal("2560 x 1440 @ 60Hz", Text(S + "Video/Resolution/Value"));
            Assert.Equal("55%", Text(S + "Video/Brightness/Value"));
        }

        [Fact]
        public void SettingsGeneralTogglesDropdownAndQuit()
        {
            ToRoom();
            Settings("General");
            Assert.True(Get<Toggle>(S + "General/AIAssistantToggle").isOn && Active("AIAssistant"));
            Run($"click {S}General/AIAssistantToggle");
            Assert.False(Active("AIAssistant"));
            Run($"click {S}Tabs/Controls");
            // Dropdown index 1 shows the VR controls and index 0 the desktop ones.
            EngineHost.SelectDropdown(Find(S + "Controls/Mode"), 1);
            Assert.True(Active(S + "Controls/VRControls") && !Active(S + "Controls/DesktopControls"));
            EngineHost.SelectDropdown(Find(S + "Controls/Mode"), 0);
            Assert.True(!Active(S + "Controls/VRControls") && Active(S + "Controls/DesktopControls"));
            Run($"click {S}Tabs/General");
            Run($"click {S}General/QuitButton");
            Assert.True(Application.QuitRequested);
        }

        [Fact]
        public void MarketplaceListsBrandShowsDetailsAndOpensLink()
        {
            ToRoom();
            Run("click Canvas/HarborOutfittersButton");
            var items = Find(T + "ProductsApp/List/Content").GetComponentsInChildren<ProductItemViewSelectableIcon>();
            Assert.Equal(new[] { "Canvas Sailing Jacket", "Deck Shoes" }, System.Array.ConvertAll(items, i => i.Data.productName));
            // Each product icon must hold a loaded texture wider than 4 pixels.
            Assert.All(items, i => Assert.True(i.GetComponent<Image>().sprite.texture.width > 4));
            Run($"click {T}ProductsApp/List/Content/ProductItem(Clone)");
            Assert.False(Active(T + "ProductsApp"));
            Assert.Equal("149.00 EUR", Text(T + "ProductDetailsApp/Details/PriceDefault"));
            Assert.Equal("Color: <b>#FFD700</b>", Text(T + "ProductDetailsApp/Details/Color"));
            Assert.Equal("FFD700", ColorUtility.ToHtmlStringRGB(Get<Image>(T + "ProductDetailsApp/Details/ColorPalette").color));
            Run($"click {T}ProductDetailsApp/Details/Icon");
            // Clicking the details icon opens the marketplace item page for this product's id.
            Assert.Equal("https://vr-marketplace.example/marketplace/item/?id=p5", Application.LastOpenedUrl);
            Run($"click {T}ProductDetailsApp/BackButton");
            Assert.True(Active(T + "ProductsApp") && !Active(T + "ProductDetailsApp"));
            // Going back still shows two items, so returning does not add the list a second time.
            Assert.Equal(2, Find(T + "ProductsApp/List/Content").transform.childCount);
        }

        [Fact]
        public void MarketplacePagesFromSeedAndShowsAFailedRequest()
        {
            ToRoom();
            // With page 2 and a limit of 3, the first item shown is "Wool Scarf".
            TabletUIManager.Instance.OpenProductsPanel(new ProductsWebQuery { brand = "Sample Boutique", page = 2, limit = 3 });
            EngineHost.RunUntilIdle();
            Assert.Equal("Wool Scarf", Text(T + "ProductsApp/List/Content/ProductItem(Clone)/Name"));
            var key = APISettings.Environment.key;
            // With the wrong API key, the product request fails and the error box body shows the
            // 401.
            APISettings.Environment.key = "wrong";
            Run("click Canvas/SampleBoutiqueButton");
            Run("click Canvas/SampleBoutiqueButton");
            // The key is restored before the assertion so it does not stay wrong for the code that
            // runs after it.
            APISettings.Environment.key = key;
            Assert.Contains("401", Text("MessageBoxCanvas/MessageBoxPopup/MessageBoxItem/Body"));
        }
    }
}
