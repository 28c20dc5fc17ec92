using System.Collections.Generic;
using Fusion;
using Fusion.XR.Shared.Desktop;
using Fusion.XR.Shared.Rig;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Example.Build;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>The room's behaviours: day and night, desktop camera, mirror, cursor, sound, the tablet's menu carousel.</summary>
        static partial void RoomBehaviours(RoomContext room)
        {
            var sun = GameObject.FindGameObjectWithTag("MainLight").GetComponent<Light>();
            sun.type = LightType.Directional;
            var dayNight = Object("DayAndNight", null, false);
            dayNight.AddComponent<NetworkObject>();
            Set(dayNight.AddComponent<DayAndNightController>(), "directionalLight", sun);
            dayNight.SetActive(true);

            // The desktop rig is a hardware rig whose headset is its camera; the third-person camera orbits it.
            var rig = room.DesktopRig.gameObject;
            rig.SetActive(false);
            var hardware = rig.AddComponent<HardwareRig>();
            hardware.headset = room.Camera.gameObject.AddComponent<HardwareHeadset>();
            var tps = Add<Camera>("TPSCamera", rig.transform);
            tps.tag = "MainCamera";
            var mouse = rig.AddComponent<MouseCameraExtended>();
            mouse.rig = hardware;
            mouse.fpsCameraObject = room.Camera.gameObject;
            mouse.tpsCameraObject = tps.gameObject;
            mouse.forceRotation = true; // the room hides the cursor: the mouse looks around
            rig.SetActive(true);
            var wall = Add<BoxCollider>("Wall");
            wall.size = new Vector3(10, 4, 0.2f);
            wall.transform.position = new Vector3(0, 2, -2.5f);

            var mirror = Object("Mirror");
            mirror.transform.position = new Vector3(0, 1.5f, 4);
            var mirrorView = mirror.AddComponent<MirrorViewController>();
            mirrorView.mainCamera = room.Camera;
            mirrorView.mirrorCamera = Add<Camera>("MirrorCamera", mirror.transform);

            Add<CursorController>("CursorController");
            var audio = Add<AudioGameManager>("AudioGameManager");
            Set(audio, "sfxSource", audio.gameObject.AddComponent<AudioSource>());

            Carousel(room.Menu.transform);
            var swipe = room.LockScreen.AddComponent<SwipeUpEvent>();
            swipe.panelToSlide = (RectTransform)room.LockScreen.transform;
            swipe.onSlideUpComplete = new UnityEvent();
            swipe.onSlideUpComplete.AddPersistentListener(room.TabletCanvas.GetComponent<TabletUIManager>(), "UnlockOrLockScreen", true);
        }

        /// <summary>The menu's carousel of three pages: items sized by distance, dots and page marks, stepped by a timer.</summary>
        static void Carousel(Transform menu)
        {
            var carousel = Panel("Carousel", menu, false);
            var viewport = Size(Panel("Viewport", carousel.transform), 300, new Vector2(0, 0.5f));
            var content = Size(Panel("Content", viewport), 900, new Vector2(0, 0.5f));
            var scroll = carousel.AddComponent<ScrollRect>();
            scroll.viewport = viewport;
            scroll.content = content;
            var dots = new RectTransform[3];
            var pages = new List<RectTransform>();
            for (int i = 0; i < 3; i++)
            {
                var item = Size(Panel("Item" + i, content), 300, new Vector2(0.5f, 0.5f));
                item.localPosition = new Vector3(150 + 300 * i, 0, 0);
                item.gameObject.AddComponent<LayoutElement>();
                dots[i] = Size(Panel("Dot" + i, carousel.transform), 20, new Vector2(0.5f, 0.5f));
                pages.Add(Size(Panel("Page" + i, carousel.transform), 15, new Vector2(0.5f, 0.5f)));
            }

            var resizer = carousel.AddComponent<ScrollViewItemResizer>();
            resizer.scrollRect = scroll;
            resizer.content = content;
            var ellipsis = carousel.AddComponent<EllipsisController>();
            ellipsis.scrollRect = scroll;
            ellipsis.content = content;
            ellipsis.ellipsisDots = dots;
            var pager = Set(carousel.AddComponent<PageUIHandler>(), "pageRects", pages);
            var auto = Set(carousel.AddComponent<AutoScrollHandler>(), "scrollRect", scroll);
            Set(auto, "numOfBackgrounds", 3);
            auto.OnScroll = new UnityEvent<int>();
            auto.OnScroll.AddPersistentListener(pager, "OpenPage");
            var timer = Set(carousel.AddComponent<UnityEventTimer>(), "initialDelay", 5f);
            timer.OnTimerStart = new UnityEvent();
            timer.OnTimerTick = new UnityEvent();
            timer.OnTimerTick.AddPersistentListener(auto, "ScrollToNextItem");
            carousel.SetActive(true);
        }

        static RectTransform Size(GameObject go, float width, Vector2 pivot)
        {
            var rect = (RectTransform)go.transform;
            rect.sizeDelta = new Vector2(width, 200);
            rect.pivot = pivot;
            return rect;
        }
    }
}
