/*
 * Plays the room scene through the GameTest helpers, which issue text commands to Run such as
 * click, wait, frames, drag, key, scroll and walk, look up objects with Find and Get, and add
 * remote peers through FusionHost. Five facts enter the room through EnterRoom; the animation fact
 * does the same two steps itself, with an avatar spawned in between. The facts then check the day
 * and night cycle, the desktop camera, animation sync to remote copies, the tablet carousel and
 * the lock screen swipe. The wait lengths are derived from a one-minute day and the carousel's
 * five-second tick, so they must change if those do.
 */
using Example;
using Fusion;
using Fusion.XR.Shared.Desktop;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class BehavioursTests : GameTest
    {
        /// <summary>
        /// The animation fact repeats these two steps by hand so it can instantiate an avatar
        /// before the room is entered.
        /// </summary>
        static void EnterRoom()
        {
            StartGame();
            Run("click Canvas/StartPanel/RoomButton");
        }

        [Fact]
        public void DayAndNightStartsAtEightTurnsTheSunAndLightsLampsFromEighteenToSeven()
        {
            EnterRoom();
            var day = DayAndNightController.Instance;
            var lamp = Find("Lamps/StreetLamp1");
            var probe = Get<ReflectionProbe>("RoomProbe");
            int renders = probe.renderCount;
            var sun = Find("Sun").transform;
            // sin 30° is 0.5, so a sun 30 degrees up at 8:00 points its light down by 0.5.
            Assert.Equal(-0.5f, sun.forward.y, 2); // 8:00, 30 degrees up
            // 25.5 s of a 60 s day is 10.2 hours, and 8:00 plus 10:12 gives 18:12; the lamp is on,
            // the probe has re-rendered, and the sun is below the horizon.
            Run("wait 25.5"); // a one-minute day: 18:12
            Assert.True(lamp.activeSelf && probe.renderCount > renders && sun.forward.y > 0f);
            // 31 s is 12.4 hours, so 18:12 becomes 06:36, which is still before the lamps go out
            // at seven.
            Run("wait 31"); // 06:36
            Assert.True(lamp.activeSelf);
            // 1.5 s is 36 minutes, giving 07:12, a TimeOfDay of 7.2 / 24 = 0.3.
            Run("wait 1.5"); // 07:12
            Assert.False(lamp.activeSelf || day.TimeOfDay > 0.31f);
        }

        [Fact]
        public void DayAndNightCopyOfAnotherPeerOnlyShowsTheNetworkedTime()
        {
            EnterRoom();
            var lamp = Find("Lamps/StreetLamp1");
            var prefab = EngineHost.MakePrefab("RemoteDayAndNight");
            prefab.AddComponent<NetworkObject>();
            prefab.AddComponent<DayAndNightController>();
            // The copy belongs to a joined remote peer, so this client does not advance its time.
            var copy = FusionHost.SpawnRemote(FusionHost.JoinRemote(prefab: null), prefab).GetComponent<DayAndNightController>();
            Run("frames 30");
            Assert.Equal(0f, copy.TimeOfDay);
            copy.TimeOfDay = 0.5f; // noon from the owner
            copy.LightState = true;
            Run("frames 1");
            // Noon points the sun straight down, and LightState alone turns the lamp on.
            Assert.True(Find("Sun").transform.forward.y < -0.999f && lamp.activeSelf && copy.TimeOfDay == 0.5f);
        }

        [Fact]
        public void DesktopCameraLooksZoomsPullsInBeforeWallsAndTogglesView()
        {
            EnterRoom();
            Assert.False(Cursor.visible);
            var fps = Find("Rigs/DesktopRig/Camera").transform;
            var tps = Find("Rigs/DesktopRig/TPSCamera").transform;
            // DeltaAngle maps eulerAngles.x from 0..360 to -180..180, so looking up reads as a
            // negative pitch.
            float Look(string drag) { Run("drag " + drag); Run("frames 30"); return Mathf.DeltaAngle(0, fps.eulerAngles.x); }
            Look("3 0"); // forced: 10 frames of 3 degrees
            Assert.Equal(30f, fps.eulerAngles.y, 0);
            // The upward drag stops at the -65 degree pitch limit.
            Assert.Equal(-65f, Look("0 100"), 1); // up, clamped
            // The mirror camera should look along the player's view reflected in the mirror plane,
            // whose normal is along z.
            Assert.True(Vector3.Angle(Vector3.Reflect(fps.forward, Vector3.back), Find("Mirror/MirrorCamera").transform.forward) < 0.1f);
            var mouse = Get<MouseCameraExtended>("Rigs/DesktopRig");
            mouse.forceRotation = false; // then only with the right button
            // Without forced rotation and with no right button, the drag leaves the pitch at -65.
            Assert.Equal(-65f, Look("0 -100"), 1);
            EngineHost.SetMouseButton(1, true);
            // 10 frames of 2 degrees move the pitch from -65 to -45.
            Assert.Equal(-45f, Look("0 -2"), 1);
            EngineHost.SetMouseButton(1, false);
            mouse.forceRotation = true;
            // 10 frames of 4.5 degrees bring the pitch back to level before the third-person
            // checks.
            Look("0 -4.5");

            Run("key V"); // third person behind the rig: the wall at z -2.5 pulls it in
            Run("frames 60");
            Assert.Same(tps.GetComponent<Camera>(), Camera.main);
            // The camera stops at about -2.07 on z, short of the wall at -2.5.
            Assert.Equal(-2.07f, tps.position.z, 1);
            Run("scroll 1"); // 3.5 - 2
            Run("frames 60");
            // After the scroll, the camera sits 1.5 from the pivot at head height (0, 1.6, 0).
            Assert.Equal(1.5f, Vector3.Distance(tps.position, new Vector3(0, 1.6f, 0)), 1);
            Run("scroll 1");
            // A second scroll does not take away another 2; tpsDistance ends at 1.4.
            Assert.Equal(1.4f, mouse.tpsDistance);

            var remote = FusionHost.JoinRemote(Prefabs.Player);
            Run("frames 2");
            var tag = FusionHost.Runner.GetPlayerObject(remote).transform.Find("NameTag");
            // The remote player's name tag faces along the line from the camera to the tag.
            Assert.True(Vector3.Angle(tag.forward, tag.position - tps.position) < 1f);
            Run("key V");
            Assert.True(fps.gameObject.activeSelf && !tps.gameObject.activeSelf);
        }

        [Fact]
        public void CharacterAnimationFollowsTheRigAndShowsOnRemoteCopies()
        {
            StartGame();
            var errors = new System.Collections.Generic.List<string>();
            // Records only exception logs, so that an avatar created outside a session is shown
            // not to throw.
            Application.logMessageReceived += (m, s, t) => { if (t == LogType.Exception) errors.Add(m); };
            Object.Instantiate(Prefabs.Player); // an avatar in a scene before any session spawns it
            Run("frames 2");
            Assert.Empty(errors);
            Run("click Canvas/StartPanel/RoomButton");
            var anim = NetworkedPlayer.Local.GetComponentInChildren<CharacterAnimationPropertyController>();
            var net = anim.GetComponent<PlayerAnimationNetworkSync>();
            var rig = Find("Rigs/DesktopRig").transform;
            // Moves the rig by step each frame and returns the animator's SpeedY.
            float Walk(float step, int frames)
            {
                for (int i = 0; i < frames; i++) { rig.position += new Vector3(0, 0, step); EngineHost.Frame(); }
                return anim.animator.GetFloat("SpeedY");
            }
            // 0.05 per frame over 60 frames reads as a SpeedY of 3.
            Assert.Equal(3f, Walk(0.05f, 60), 1);
            Assert.Equal(3f, net.NetSpeedY, 1);
            // A 5-unit jump in one frame is treated as a teleport, so the synced speed is 0.
            Walk(5f, 1); // a teleport
            Assert.Equal(0f, net.NetSpeedY, 2);
            Assert.Equal(0f, Walk(0.0002f, 30), 2); // deadzone
            // 0.5 per frame is 30 per second at the same 60-frame rate, and SpeedY stops at 15.
            Assert.Equal(15f, Walk(0.5f, 60), 1); // capped

            // Desktop first person: the left arm for the own view only
            Assert.Equal((1f, 0f, 0f), (anim.leftArmIKRig.weight, anim.rightArmIKRig.weight, anim.leftFootKRig.weight));
            Assert.False(net.NetLeftArmIK || net.NetRightArmIK || net.NetRightFootIK);
            Run("key V");
            // In third person, the left-arm rig weight drops to 0.
            Assert.Equal(0f, anim.leftArmIKRig.weight);
            Get<RigSelection>("Rigs").SwitchToVR();
            Run("frames 2");
            // In VR, all four IK flags are synced as on.
            Assert.True(net.NetLeftArmIK && net.NetRightArmIK && net.NetRightFootIK && net.NetLeftFootIK);

            // The remote peer's sync values are set as its owner would set them; after 60 frames
            // the copy's animator and rigs should follow them.
            var remote = FusionHost.JoinRemote(Prefabs.Player, o => { var s = o.GetComponentInChildren<PlayerAnimationNetworkSync>(); s.NetSpeedY = 2f; s.NetRightArmIK = true; });
            Run("frames 60");
            var copy = FusionHost.Runner.GetPlayerObject(remote).GetComponentInChildren<CharacterAnimationPropertyController>();
            Assert.Equal(2f, copy.animator.GetFloat("SpeedY"), 2);
            Assert.Equal((1f, 0f), (copy.rightArmIKRig.weight, copy.leftArmIKRig.weight));
        }

        [Fact]
        public void MenuCarouselStepsWrapsAndSizesItsItemsDotsAndPages()
        {
            EnterRoom();
            Find("TabletCanvas/Tablet").SetActive(true);
            Find("TabletCanvas/Tablet/Menu").SetActive(true);
            Run("frames 60");
            const string c = "TabletCanvas/Tablet/Menu/Carousel";
            float W(string name) => ((RectTransform)Find(c + "/" + name).transform).sizeDelta.x;
            (float, float, float) Sizes() => (Get<LayoutElement>(c + "/Viewport/Content/Item1").preferredWidth, W("Dot1"), W("Page1"));
            Assert.Equal((350f, 20f, 15f), Sizes());
            Run("wait 5"); // the timer's first tick
            Assert.Equal(0.5f, Get<ScrollRect>(c).horizontalNormalizedPosition, 2);
            // After the tick, Item1, Dot1 and Page1 grow to their selected sizes.
            Assert.Equal((400f, 125f, 150f), Sizes());
            Run("wait 5"); // the last page wraps to the first
            Assert.Equal(0f, Get<ScrollRect>(c).horizontalNormalizedPosition, 2);
            Assert.Equal((350f, 20f, 15f), Sizes());
            Get<UnityEventTimer>(c).StopTimer();
            Run("wait 6");
            // With the timer stopped, no further tick comes, and Page0 keeps its selected width of
            // 150.
            Assert.Equal(150f, W("Page0"));
        }

        [Fact]
        public void LockScreenSlidesUpOnAnUpwardSwipeAndBackAndFootstepsPlay()
        {
            EnterRoom();
            var lockScreen = Find("TabletCanvas/Tablet/LockScreen");
            Find("TabletCanvas/Tablet").SetActive(true);
            Run("frames 1");
            int raised = 0;
            lockScreen.GetComponent<SwipeUpEvent>().onSlideUpComplete.AddListener(() => raised++);
            var rect = (RectTransform)lockScreen.transform;
            // A swipe that is mostly sideways does not move the lock screen.
            EngineHost.Swipe(lockScreen, 80, 30); // sideways
            Run("wait 0.2");
            Assert.Equal(0f, rect.anchoredPosition.y);
            EngineHost.Swipe(lockScreen, 0, 100);
            Run("wait 0.31");
            // An upward swipe raises the completion event once and slides the screen above 250
            // within 0.31 s; 0.4 s later the screen is back at 0.
            Assert.True(raised == 1 && rect.anchoredPosition.y > 250f);
            Run("wait 0.4");
            Assert.Equal(0f, rect.anchoredPosition.y, 1);

            // Walking plays the Footstep clip through the AudioGameManager source.
            Run("walk 2"); // the walk cycle's footstep events on the player's avatar
            Assert.Equal("Footstep", Get<AudioSource>("AudioGameManager").lastPlayedClip.name);
        }
    }
}
