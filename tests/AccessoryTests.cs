/*
 * Checks accessory behaviour by building scene objects with the Build helpers and stepping frames
 * with EngineHost. The facts cover equipping into a data set, spawning models into body slots,
 * sprite animation timing, and a selectable list whose items refresh when their data is marked.
 * AccessoryItem and AccessoryList are the concrete subclasses the list fact needs, and
 * AccessoryItem counts its SetupVisuals calls so refreshes can be asserted. The constructor loads
 * an empty scene and adds a Center-type Crown to the master accessory data, and every listed
 * accessory gets a prefab model named after it.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using UnityEngine;
using ValteLor;
using Xunit;
using static ValteLor.AccessoryData.ItemType;

namespace Tests;

public class AccessoryItem : ItemViewSelectable<AccessoryInstanceData>
{
    /// <summary>
    /// Goes up by one on each SetupVisuals call; the list fact reads it to count refreshes.
    /// </summary>
    public int visuals;
    protected override Sprite Icon => Data.GameData.Icon;
    protected override string ItemName => Data.GameData.ItemName;
    /// <summary>
    /// The null-conditional gives null for an item with no data instead of throwing.
    /// </summary>
    protected override UpdatableData UpdatableData => Data?.UpdatableData;
    protected override void SetupVisuals() => visuals++;
}

public class AccessoryList : ListUIController<AccessoryItem, AccessoryInstanceData> { }

public class AccessoryTests : GameTest
{
    class Frames : ISprites { public Sprite[] Sprites { get; set; } }
    /// <summary>
    /// A("Beak") gives the master ID "Accessory_Beak", which matches the master data names.
    /// </summary>
    static AccessoryInstanceData A(string name) => new("Accessory_" + name);

    /// <summary>
    /// Starts each fact with an empty list in the set's dataList field, so EquipItem begins from
    /// nothing.
    /// </summary>
    readonly AccessoryInstanceDataSet equipped = Build.Set(new AccessoryInstanceDataSet(), "dataList", new List<AccessoryInstanceData>());

    public AccessoryTests()
    {
        EngineHost.RegisterScene("Empty", () => { });
        EngineHost.LoadFirstScene("Empty");
        var accessories = MasterDataCollection.Instance.AccessoryDataCollection.dataList;
        // The Crown takes the Center slot, and the first fact expects it to push Hat out when
        // equipped.
        accessories.Add(Build.Set(Build.Asset<AccessoryData>("Accessory_Crown"), "itemType", Center));
        // Each model prefab is named "<accessory>Model", so spawned copies appear as, for example,
        // "Accessory_CrownModel(Clone)".
        foreach (var data in accessories) Build.Set(data, "prefabObject", EngineHost.MakePrefab(data.name + "Model"));
    }

    [Fact]
    public void EquippedAccessoriesShowOnePerBodySlot()
    {
        // The items are equipped in the order Hat, Beak, Crown, and the Crown replaces Hat in the
        // same slot, which leaves Beak and Crown.
        foreach (var id in new[] { "Hat", "Beak", "Crown" }) equipped.EquipItem(A(id));
        Assert.Equal(new[] { "Accessory_Beak", "Accessory_Crown" }, equipped.DataList.Select(a => a.MasterID));

        var avatar = Build.Add<AccessoryManagerSubComponent>("Avatar");
        // There are three slots, each parented to its own child object; nothing equipped uses
        // Tail, so that slot's instance stays null.
        var slots = new[] { Center, Beak, Tail }.Select(type => Build.Data<AccessoryManagerSubComponent.BodyPart>(
            "itemType", type, "itemParent", Build.Object(type + "Slot", avatar.transform).transform)).ToArray();
        Build.Set(avatar, "bodyParts", slots);
        avatar.Initialize(equipped);
        // Kept so the fact can check that re-initializing reuses the same Crown object.
        var crown = slots[0].itemParent.GetChild(0).gameObject;
        Assert.Equal(new[] { "Accessory_CrownModel(Clone)", "Accessory_BeakModel(Clone)", null },
            slots.Select(s => s.accessoryInstance?.name));

        equipped.UnequipItem(A("Beak"));
        avatar.Initialize(equipped);
        // The frame lets the removed Beak model go before the child counts are read.
        EngineHost.Frame();
        Assert.Same(crown, slots[0].accessoryInstance);
        Assert.Equal((1, 0), (slots[0].itemParent.childCount, slots[1].itemParent.childCount));
    }

    [Fact]
    public void SpriteAnimatorStepsThroughTheSpritesAtItsFrameRate()
    {
        var renderer = Build.Add<SpriteRenderer>("Bird");
        var animator = renderer.gameObject.AddComponent<SpriteAnimatorSubComponent>();
        // At 20 frames per second, each sprite should last 0.05 s.
        Build.Set(Build.Set(animator, "spriteRenderer", renderer), "framesPerSecond", 20f);
        animator.Initialize(new Frames { Sprites = new[] { "a", "b", "c" }.Select(Placeholder.Sprite).ToArray() });
        var shown = new List<string>();
        for (int i = 0; i < 9; i++) { EngineHost.Frame(); shown.Add(renderer.sprite?.name); }
        // No sprite shows for two frames, then each sprite holds for three host frames, starting
        // at "b" and wrapping from "c" back to "a".
        Assert.Equal(new[] { null, null, "b", "b", "b", "c", "c", "c", "a" }, shown);
    }

    [Fact]
    public void ListSelectsClickedItemsUnlessDisabledAndItemsRefreshWhenTheirDataIsMarked()
    {
        var updater = Build.Add<UpdatableDataManager>("Updater");
        // The item prefab gets a "Selected" child as its overlay; the fact later checks it through
        // GetChild(0).
        var prefab = EngineHost.MakePrefab("Item").AddComponent<AccessoryItem>();
        Build.Set(prefab, "selectedOverlay", EngineHost.MakePrefab("Selected", prefab.gameObject));
        var list = Build.Add<AccessoryList>("List");
        var content = Build.Object("Content", list.transform, false);
        Build.Set(Build.Set(list, "container", content), "prefab", prefab);
        Build.Set(list, "spawner", Build.Set(new Spawner<AccessoryItem>(), "container", content.transform));
        var hint = Build.Object("Hint", list.transform);
        // The hint object is active only while the list is in the Visible state, because SetActive
        // runs on every CurrentState change.
        var states = new StateObjects<AccessoryList.State> { dataList = new() { new() { item = hint, states = new() { AccessoryList.State.Visible } } } };
        list.CurrentState.OnValueChanged += states.SetActive;

        list.Show();
        list.Initialize(new[] { A("Hat"), A("Beak") }, null);
        // This second Initialize replaces the Hat and Beak items and their null click handler; a
        // click now equips the clicked item's data.
        list.Initialize(new[] { A("Tail"), A("Wings") }, item => equipped.EquipItem(item.Data));
        EngineHost.Frame();
        var items = content.GetComponentsInChildren<AccessoryItem>();
        var raised = new List<string>();
        items[0].OnStateUpdatedEvent += (item, state) => raised.Add(state.ToString());
        // A disabled item ignores the click, so only Tail gets equipped and only item 0 raises
        // Selected.
        items[1].SetState(AccessoryItem.State.Disabled);
        foreach (var item in items) EngineHost.Click(item.gameObject);
        Assert.Equal(new[] { "Accessory_Tail" }, equipped.DataList.Select(a => a.MasterID));
        Assert.Equal(new[] { "Selected" }, raised);
        Assert.True(hint.activeSelf && items[0].transform.GetChild(0).gameObject.activeSelf);

        list.Hide();
        // Hide deactivates both the content container and the state-bound hint.
        Assert.False(content.activeSelf || hint.activeSelf);

        // Marking the data twice before an update still gives a single refresh.
        items[0].Data.UpdatableData.MarkDirty();
        items[0].Data.UpdatableData.MarkDirty();
        // With the manager disabled, no refresh happens during the next second, so visuals stays
        // at its first setup count of 1.
        updater.enabled = false;
        EngineHost.Wait(1f);
        Assert.Equal(1, items[0].visuals);
        updater.enabled = true;
        // Once the manager is enabled again, one refresh lands within 1.2 s.
        EngineHost.Wait(1.2f);
        Assert.Equal(2, items[0].visuals);
    }
}
