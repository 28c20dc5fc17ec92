using System.Collections.Generic;
using Fusion.XR.Shared.Rig;
using UnityEngine;
using UnityEngine.Animations.Rigging;
using static Example.Build;
using Category = CategoryItem.WardrobeCategory;
using Kind = WardrobeItem.WardrobeCategory;

namespace Example
{
    public static partial class Prefabs
    {
        static WardrobeData wardrobe;

        /// <summary>The wardrobe's items, one asset for the wardrobe scene and the player's AppearanceController.</summary>
        public static WardrobeData Wardrobe => wardrobe != null ? wardrobe : wardrobe = Set(Asset<WardrobeData>("WardrobeData"), "categories", new List<CategoryItem>
        {
            Group(Category.SkinColor, Item(101, "Light", Kind.SkinColor, "#F1C27D"), Item(102, "Tan", Kind.SkinColor, "#C68642"), Item(103, "Dark", Kind.SkinColor, "#8D5524")),
            Group(Category.EyeColor, Item(201, "Brown", Kind.Eyes, "#6B3E26"), Item(202, "Blue", Kind.Eyes, "#3A7BD5")),
            Group(Category.TopWear, Item(301, "TShirt", Kind.Top, top: Top("TShirt")), Item(302, "Hoodie", Kind.Top, top: Top("Hoodie"))),
        });

        static CategoryItem Group(Category category, params WardrobeItem[] items) =>
            Data<CategoryItem>("category", category, "iconSprite", Placeholder.Sprite(category.ToString()), "items", new List<WardrobeItem>(items));

        static WardrobeItem Item(int id, string name, Kind kind, string hex = "#FFFFFF", GameObject top = null)
        {
            var item = Asset<WardrobeItem>(name);
            foreach (var (field, value) in new (string, object)[] { ("itemID", id), ("itemName", name), ("categoryName", kind), ("hexColor", hex), ("itemPrefab", top), ("itemAvatar", Placeholder.Sprite(name)) })
                Set(item, field, value);
            return item;
        }

        static GameObject Top(string name)
        {
            var top = EngineHost.MakePrefab(name);
            top.AddComponent<MeshRenderer>().sharedMaterial = Mat("Top_" + name);
            return top;
        }

        static Material Mat(string name) => new Material(Shader.Find("Universal Render Pipeline/Lit")) { name = name };

        static partial void AddAvatar(GameObject root)
        {
            var male = Avatar("Male", root, true);
            var female = Avatar("Female", root, false);
            var appearance = root.AddComponent<AppearanceController>();
            Set(appearance, "maleProvider", male.avatarRoot.GetComponent<AvatarAppearanceProvider>());
            Set(appearance, "femaleProvider", female.avatarRoot.GetComponent<AvatarAppearanceProvider>());
            Set(appearance, "wardrobeData", Wardrobe);
            root.AddComponent<PlayerAnimationNetworkSync>();
            var animation = root.AddComponent<CharacterAnimationPropertyController>();
            animation.animator = male.animator;
            animation.rightArmIKRig = male.rightArmIK;
            animation.leftArmIKRig = male.leftArmIK;
            animation.rightFootIKRig = male.rightFootIK;
            animation.leftFootKRig = male.leftFootIK;
            var rig = root.AddComponent<NetworkRig>();
            rig.leftHand = male.leftHand.GetComponent<NetworkHand>();
            rig.rightHand = male.rightHand.GetComponent<NetworkHand>();
            rig.headset = male.headset.GetComponent<NetworkHeadset>();
            var gender = root.AddComponent<GenderController>();
            foreach (var (field, value) in new (string, object)[] { ("maleAvatar", male), ("femaleAvatar", female), ("networkRig", rig), ("animationController", animation), ("appearanceController", appearance) })
                Set(gender, field, value);
            root.AddComponent<AvatarRigSetter>();
        }

        /// <summary>One avatar body: skin/eye materials, a slot for the top, hands, headset, animator and IK rig.</summary>
        static AvatarSetup Avatar(string name, GameObject root, bool active)
        {
            var avatar = EngineHost.MakePrefab(name, root);
            avatar.SetActive(active);
            var body = EngineHost.MakePrefab("Body", avatar).AddComponent<SkinnedMeshRenderer>();
            body.sharedMaterials = new[] { Mat("Std_Skin_Body"), Mat("Std_Eye"), Mat("Std_Nails") };
            var provider = avatar.AddComponent<AvatarAppearanceProvider>();
            provider.materialProperties = new[]
            {
                Data<MaterialProperty>("categoryName", Kind.SkinColor, "targetRenderers", new Renderer[] { body }),
                Data<MaterialProperty>("categoryName", Kind.Eyes, "materialNameContains", "Std_Eye", "targetRenderers", new Renderer[] { body }),
            };
            provider.meshProperties = new[] { Data<MeshProperty>("categoryName", "Top", "parent", EngineHost.MakePrefab("TopSlot", avatar).transform) };
            Set(avatar.AddComponent<PlayerAudioController>(), "footStepClip", AudioClip.Create("Footstep", 4410, 1, 44100, false));
            var rig = EngineHost.MakePrefab("Rig", avatar);
            avatar.AddComponent<RigBuilder>().layers.Add(new RigLayer(rig.AddComponent<Rig>()));
            return new AvatarSetup
            {
                avatarRoot = avatar, animator = avatar.AddComponent<Animator>(),
                headset = Part<NetworkHeadset>("Headset", avatar).transform,
                leftHand = Part<NetworkHand>("LeftHand", avatar).transform, rightHand = Part<NetworkHand>("RightHand", avatar).transform,
                rightArmIK = Part<TwoBoneIKConstraint>("RightArmIK", rig), leftArmIK = Part<TwoBoneIKConstraint>("LeftArmIK", rig),
                rightFootIK = Part<TwoBoneIKConstraint>("RightFootIK", rig), leftFootIK = Part<TwoBoneIKConstraint>("LeftFootIK", rig),
            };
        }

        static T Part<T>(string name, GameObject parent) where T : Component => EngineHost.MakePrefab(name, parent).AddComponent<T>();
    }
}
