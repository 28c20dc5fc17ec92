/*
 * Exercises the wardrobe: outfit categories and items on the desktop and VR canvases, saved
 * visuals and VR mode read at start, the gender toggle, and the orbiting camera. Helpers read
 * state through scene paths: Highlighted counts an item as selected when its Highlight image is
 * fully opaque, Body describes the body renderer's materials and colors, and Rigs gathers every
 * RigBuilder under the player, inactive ones included. Player is the shared PlayerProperty asset
 * the tests set before login and read afterwards.
 */
using System.Linq;
using Fusion;
using Fusion.XR.Shared.Rig;
using UnityEngine;
using UnityEngine.Animations.Rigging;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class WardrobeTests : GameTest
    {
        const string Outfit = "Canvas/Desktop/Outfit/", Male = "Player(Clone)/Male", Female = "Player(Clone)/Female";

        static PlayerProperty Player => Example.Assets.PlayerProperty;

        static void Login() { StartGame(); Run("click Canvas/LoginPanel/GoogleButton"); }

        static bool Highlighted(string item) => Get<Image>(item + "/Highlight").color.a == 1f;

        static string Body(string avatar) => Get<Renderer>(avatar + "/Body").HostDescribe();

        /// <summary>
        /// Compares positions by the length of their difference, within a thousandth of a unit,
        /// rather than exact equality.
        /// </summary>
        static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 1e-3f);

        static RigBuilder[] Rigs => Find("Player(Clone)").GetComponentsInChildren<RigBuilder>(true);

        /// <summary>
        /// Returns the direct children's names in sibling order by iterating the Transform.
        /// </summary>
        static string[] Children(string path) => Find(path).transform.Cast<Transform>().Select(t => t.name).ToArray();

        [Fact]
        public void OutfitListsTheCategoriesAndDressesTheAvatar()
        {
            Login();
            // Both canvases list three categories, but outside VR mode only the desktop item list
            // is filled; its first item starts highlighted.
            Assert.Equal(3, Children(Outfit + "Categories").Length);
            Assert.Equal(3, Children("Canvas/VR/Categories").Length);
            Assert.Equal(3, Children(Outfit + "Items").Length);
            Assert.Empty(Children("Canvas/VR/Items"));
            Assert.True(Highlighted(Outfit + "Items/Item(Clone)[0]"));

            // Second category, second item: the highlight moves, the eye color becomes 202, and
            // only the eye material's color changes while skin and nails keep theirs.
            Run("click " + Outfit + "Categories/Category(Clone)[1]");
            Run("click " + Outfit + "Items/Item(Clone)[1]");
            Assert.False(Highlighted(Outfit + "Items/Item(Clone)[0]"));
            Assert.True(Highlighted(Outfit + "Items/Item(Clone)[1]"));
            Assert.Equal(202, Player.avatarVisuals.EyeColor);
            Assert.Equal("materials: Std_Skin_Body (Instance) #F1C27D; Std_Eye (Instance) #3A7BD5; Std_Nails (Instance) #FFFFFF", Body(Male));

            // In the third category each chosen item replaces the TopSlot's child, so one garment
            // is present at a time.
            Run("click " + Outfit + "Categories/Category(Clone)[2]");
            Run("click " + Outfit + "Items/Item(Clone)[1]");
            Assert.Equal(new[] { "Hoodie(Clone)" }, Children(Male + "/TopSlot"));
            Run("click " + Outfit + "Items/Item(Clone)[0]");
            Assert.Equal(new[] { "TShirt(Clone)" }, Children(Male + "/TopSlot"));
            // Outside VR mode the first layer of every rig stays inactive.
            Assert.All(Rigs, r => Assert.False(r.layers[0].active));
        }

        [Fact]
        public void SavedVisualsAndVrModeAreTakenAtTheStart()
        {
            StartGame();
            // Visual and VR mode are set before login, so the wardrobe reads them at start: the VR
            // item list is filled, the second item highlighted, and every rig's first layer
            // active.
            Player.avatarVisuals.SetVisualByCategory(CategoryItem.WardrobeCategory.SkinColor, 102);
            GlobalGameManager.Instance.GameManager.IsVRMode = true;
            Run("click Canvas/LoginPanel/GoogleButton");
            Assert.Equal(3, Children("Canvas/VR/Items").Length);
            Assert.True(Highlighted("Canvas/VR/Items/Item(Clone)[1]"));
            Assert.Contains("Std_Skin_Body (Instance) #C68642", Body(Male));
            Assert.All(Rigs, r => Assert.True(r.layers[0].active));
        }

        [Fact]
        public void GenderTogglesSwapTheAvatar()
        {
            StartGame();
            // Starting as female, opening the Gender tab resets gender to male and hides the
            // outfit panel.
            Player.playerAppearance.gender = PlayerAppearance.Gender.female;
            Run("click Canvas/LoginPanel/GoogleButton");
            Run("click Canvas/Desktop/Tabs/GenderTab");
            Assert.Equal(PlayerAppearance.Gender.male, Player.playerAppearance.gender);
            Assert.False(Find(Outfit).activeSelf);
            Run("click Canvas/Desktop/Gender/Female");
            Assert.False(Find(Male).activeSelf);
            Assert.True(Find(Female).activeSelf);
            // Choosing female swaps the active avatar and rebinds the network rig's left hand and
            // the animation controller's animator and foot IK to the female model.
            Assert.Same(Get<NetworkHand>(Female + "/LeftHand"), Get<NetworkRig>("Player(Clone)").leftHand);
            var animation = Get<CharacterAnimationPropertyController>("Player(Clone)");
            Assert.Same(Get<Animator>(Female), animation.animator);
            Assert.Same(Get<TwoBoneIKConstraint>(Female + "/Rig/LeftFootIK"), animation.leftFootKRig);
            Assert.Equal(PlayerAppearance.Gender.female, Player.playerAppearance.gender);

            Run("click Canvas/Desktop/Tabs/OutfitTab");
            // The third item tints only the female body; the male avatar keeps its color.
            Run("click " + Outfit + "Items/Item(Clone)[2]");
            Assert.Contains("#8D5524", Body(Female));
            Assert.DoesNotContain("#8D5524", Body(Male));

            // Sent RPCs are cleared so the check after Confirm sees only calls made while
            // travelling to the room, including RPC_SetSkin with 103.
            FusionHost.Runner.SentRpcs.Clear();
            Run("click Canvas/Desktop/Confirm");
            Assert.Equal("RoomScene", SceneManager.GetActiveScene().name);
            Assert.True(Find(Female).activeSelf && !Find(Male).activeSelf);
            Assert.Contains("#8D5524", Body(Female));
            Assert.Contains(FusionHost.Runner.SentRpcs, r => r.Method == "RPC_SetSkin" && (int)r.Args[0] == 103);

            // Another player, male with no outfit chosen, keeps his own gender and outfit here.
            var other = FusionHost.Runner.GetPlayerObject(FusionHost.JoinRemote(Example.Prefabs.Player)).transform;
            // The idle step lets the remote player's object settle; its avatar stays male and
            // lacks the local skin color.
            Run("idle");
            Assert.True(other.Find("Male").gameObject.activeSelf && !other.Find("Female").gameObject.activeSelf);
            Assert.DoesNotContain("#8D5524", other.Find("Male/Body").GetComponent<Renderer>().HostDescribe());
        }

        [Fact]
        public void CameraGoesToTheCategoryPointAndOrbitsOnDrag()
        {
            Login();
            // Waiting 1.2 seconds lets the camera reach its point before positions are compared.
            Run("wait 1.2");
            var camera = Find("Main Camera").transform;
            Near(new Vector3(0, 1.1f, 2.2f), camera.position);
            Run("click " + Outfit + "Categories/Category(Clone)[1]");
            Run("wait 1.2");
            Near(Find("CameraPoints/Eyes").transform.position, camera.position);
            Get<CategoryButtonUI>(Outfit + "Categories/Category(Clone)[2]").SetSelected(false); // a deselected category stays put
            Run("wait 1.2");
            Near(Find("CameraPoints/Eyes").transform.position, camera.position);

            // After a drag with the pointer over UI the camera sits at (0, 1.6, 0.6).
            EngineHost.PointerOverUI = true;
            Run("drag 200 0");
            EngineHost.PointerOverUI = false;
            Near(new Vector3(0, 1.6f, 0.6f), camera.position);

            Run("drag 200 0");
            // The yaw is read right after the drag and again after a second: the first reading
            // must be at least 50 degrees and half a degree below the later one, so the camera
            // keeps turning, while the horizontal radius stays 0.6.
            float angle = camera.eulerAngles.y - 180f;
            Run("wait 1");
            Assert.InRange(angle, 50f, camera.eulerAngles.y - 180.5f);
            Assert.Equal(0.6f, new Vector2(camera.position.x, camera.position.z).magnitude, 3);

            // A further 800-pixel drag leaves the camera on the x axis at the same radius and
            // height.
            Run("drag 800 0");
            Near(new Vector3(0.6f, 1.6f, 0), camera.position);

            // Touch input also orbits: a began frame then a moved frame of -100 pixels sets the
            // yaw to 255 degrees.
            EngineHost.SetTouches(new Touch { phase = TouchPhase.Began });
            EngineHost.Frame();
            EngineHost.SetTouches(new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(-100, 0) });
            EngineHost.Frame();
            Assert.Equal(270f - 15f, camera.eulerAngles.y, 2);
        }
    }
}
