/*
 * Keeps an avatar's skin color, eyes and top matched on every peer by replicating one item id per
 * category with Fusion. On spawn the owning peer sets IsFemale from the saved player appearance,
 * picks a provider from it, and loads the saved outfit. Owner changes go through ApplyItem, which
 * writes the id, applies it at once, sends it to the state authority by RPC and saves it to
 * PlayerProperty. Every frame Render calls ApplyAll, which turns the networked ids back into
 * wardrobe items and hands them to the current provider, so proxies follow the owner's changes.
 */
using Fusion;
using TMPro;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Scripting;
using UnityEngine.UI;
using static WardrobeItem;

public class AppearanceController : NetworkBehaviour
{
    /// <summary>
    /// Set only on the peer with input authority, so it points at the local player's avatar; it is
    /// null on other peers and after that avatar is destroyed.
    /// </summary>
    public static AppearanceController Instance { get; private set; }

    [Header("Gender Providers")]
    [SerializeField] private AvatarAppearanceProvider femaleProvider;
    [SerializeField] private AvatarAppearanceProvider maleProvider;

    [Header("Global Provider")]
    [SerializeField] private AvatarAppearanceProvider globalProvider;

    /// <summary>
    /// When false, globalProvider is used whatever IsFemale holds.
    /// </summary>
    [SerializeField] private bool useGenderProviders = true;

    [Header("Data")]
    [SerializeField] private WardrobeData wardrobeData;

    /// <summary>
    /// Assigned by SetCurrentAvatar; while it is null, ApplyItem and ApplyAll return without doing
    /// anything.
    /// </summary>
    private AvatarAppearanceProvider currentProvider;

    /// <summary>
    /// Until written, the ids keep their default of 0; ApplyAll skips any category whose id matches
    /// no item.
    /// </summary>
    [Networked]
    private int SkinId { get; set; }

    [Networked]
    private int EyeId { get; set; }

    [Networked]
    private int TopId { get; set; }

    [Networked]
    public bool IsFemale { get; set; }

    public override void Spawned()
    {
        if (Object.HasInputAuthority)
        {
            Instance = this;
            // The owner's saved gender is networked, so proxies pick the same provider.
            IsFemale = GlobalGameManager.Instance.PlayerProperty.playerAppearance.gender == PlayerAppearance.Gender.female;
        }
       
        // Runs on every peer; a proxy reads IsFemale as replicated from the owner.
        SetCurrentAvatar(IsFemale);

        // Must follow SetCurrentAvatar, because ApplyVisualImmediate uses currentProvider without
        // a null check.
        LoadSavedVisuals();
    }


    private void OnDestroy()
    {
        // The check stops a proxy's destruction from clearing the local player's reference.
        if (Instance == this)
        {
            Instance = null;
        }
    }

    /// <summary>
    /// Picks the provider and re-applies the current ids to it straight away.
    /// </summary>
    public void SetCurrentAvatar(bool isFemale)
    {
        currentProvider = GetProvider(isFemale);
        ApplyAll();
    }

    private AvatarAppearanceProvider GetProvider(bool isFemale)
    {
        if (!useGenderProviders)
        {
            return globalProvider;
        }

        return isFemale ? femaleProvider : maleProvider;
    }

    public void ApplyItem(WardrobeItem item)
    {
        // Only the owning peer may change its appearance; calls on proxies are ignored.
        if (!Object.HasInputAuthority)
        {
            return;
        }

        if (currentProvider == null)
        {
            return;
        }

        if (item == null)
        {
            return;
        }

        // Categories other than SkinColor, Eyes and Top match no case and change no id, but
        // SaveVisual below still stores them.
        switch (item.CategoryName)
        {
            case WardrobeItem.WardrobeCategory.SkinColor:
                // Written locally for the owner's own view, and sent by RPC so the state authority
                // writes the same property.
                SkinId = item.ItemID;
                currentProvider.ApplyMaterial(WardrobeItem.WardrobeCategory.SkinColor, item);
                RPC_SetSkin(item.ItemID);
                break;

            case WardrobeItem.WardrobeCategory.Eyes:
                EyeId = item.ItemID;
                currentProvider.ApplyMaterial(WardrobeItem.WardrobeCategory.Eyes, item);
                RPC_SetEyes(item.ItemID);
                break;

            case WardrobeItem.WardrobeCategory.Top:
                TopId = item.ItemID;
                currentProvider.ApplyMesh(WardrobeItem.WardrobeCategory.Top, item);
                RPC_SetTop(item.ItemID);
                break;
        }

        SaveVisual(item);
    }

    /// <summary>
    /// Re-applying every frame lets proxies pick up new replicated ids; MeshProperty.Apply returns
    /// early when the item has not changed, so the top is not spawned again each frame.
    /// </summary>
    public override void Render()
    {
        ApplyAll();
    }

    private void ApplyAll()
    {
        if (currentProvider == null)
        {
            return;
        }

        // Each lookup scans the whole wardrobe, so this is three linear searches per frame.
        WardrobeItem skin = GetItem(WardrobeItem.WardrobeCategory.SkinColor, SkinId);
        WardrobeItem eye = GetItem(WardrobeItem.WardrobeCategory.Eyes, EyeId);
        WardrobeItem top = GetItem(WardrobeItem.WardrobeCategory.Top, TopId);

        if (skin != null)
        {
            currentProvider.ApplyMaterial(WardrobeItem.WardrobeCategory.SkinColor, skin);
        }

        if (eye != null)
        {
            currentProvider.ApplyMaterial(WardrobeItem.WardrobeCategory.Eyes, eye);
        }

        if (top != null)
        {
            currentProvider.ApplyMesh(WardrobeItem.WardrobeCategory.Top, top);
        }
    }

    private void LoadSavedVisuals()
    {
        PlayerProperty playerProperty = GlobalGameManager.Instance?.PlayerProperty;

        // Only the owner's avatar wears the saved outfit; other peers keep the networked ids.
        if (wardrobeData == null || playerProperty == null || !Object.HasInputAuthority)
        {
            return;
        }

        foreach (CategoryItem category in wardrobeData.Categories)
        {
            // The saved id for this category is matched against item ids; for example, a saved 7
            // selects the item whose ItemID is 7.
            int savedId = playerProperty.avatarVisuals.GetVisualByCategory(category.category);

            WardrobeItem selectedItem = null;

            foreach (WardrobeItem item in category.Items)
            {
                if (item == null)
                {
                    continue;
                }

                if (item.ItemID == savedId)
                {
                    selectedItem = item;
                    break;
                }
            }

            // Fallback example: saved id 7 with items of ids 3 and 4 picks the id-3 entry at index
            // 0; if that entry is null, nothing is applied for the category.
            if (selectedItem == null && category.Items.Count > 0)
            {
                selectedItem = category.Items[0];
            }

            if (selectedItem != null)
            {
                ApplyVisualImmediate(selectedItem);
                // Saving here stores the fallback choice, so the next load finds a real id.
                SaveVisual(selectedItem);
            }
        }
    }

    /// <summary>
    /// Like ApplyItem, this also sends the id to the state authority; unlike it, this does not
    /// check for a null provider.
    /// </summary>
    private void ApplyVisualImmediate(WardrobeItem item)
    {
        switch (item.CategoryName)
        {
            case WardrobeItem.WardrobeCategory.SkinColor:
                SkinId = item.ItemID;
                currentProvider.ApplyMaterial(WardrobeItem.WardrobeCategory.SkinColor, item);
                RPC_SetSkin(item.ItemID);
                break;

            case WardrobeItem.WardrobeCategory.Eyes:
                EyeId = item.ItemID;
                currentProvider.ApplyMaterial(WardrobeItem.WardrobeCategory.Eyes, item);
                RPC_SetEyes(item.ItemID);
                break;

            case WardrobeItem.WardrobeCategory.Top:
                TopId = item.ItemID;
                currentProvider.ApplyMesh(WardrobeItem.WardrobeCategory.Top, item);
                RPC_SetTop(item.ItemID);
                break;
        }
    }

    private void SaveVisual(WardrobeItem item)
    {
        PlayerProperty playerProperty = GlobalGameManager.Instance?.PlayerProperty;

        if (playerProperty == null)
        {
            return;
        }

        // Saved visuals are keyed by CategoryItem's enum, so the item's category is translated
        // first.
        playerProperty.avatarVisuals.SetVisualByCategory(
            ConvertCategory(item.CategoryName),
            item.ItemID
        );
    }

    private WardrobeItem GetItem(WardrobeItem.WardrobeCategory categoryName, int itemId)
    {
        if (wardrobeData == null)
        {
            return null;
        }

        // The match needs both category and id, so the same id used in two categories cannot pick
        // the wrong item.
        foreach (CategoryItem category in wardrobeData.Categories)
        {
            foreach (WardrobeItem item in category.Items)
            {
                if (item == null)
                {
                    continue;
                }

                if (item.CategoryName == categoryName && item.ItemID == itemId)
                {
                    return item;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// The two enums name some members differently, e.g. Eyes becomes EyeColor and Top becomes
    /// TopWear; any value not listed maps to Accessories.
    /// </summary>
    private CategoryItem.WardrobeCategory ConvertCategory(WardrobeItem.WardrobeCategory category)
    {
        switch (category)
        {
            case WardrobeItem.WardrobeCategory.SkinColor:
                return CategoryItem.WardrobeCategory.SkinColor;

            case WardrobeItem.WardrobeCategory.Eyes:
                return CategoryItem.WardrobeCategory.EyeColor;

            case WardrobeItem.WardrobeCategory.Top:
                return CategoryItem.WardrobeCategory.TopWear;

            case WardrobeItem.WardrobeCategory.Bottom:
                return CategoryItem.WardrobeCategory.BottomWear;

            case WardrobeItem.WardrobeCategory.Hat:
                return CategoryItem.WardrobeCategory.HeadWear;

            case WardrobeItem.WardrobeCategory.Shoes:
                return CategoryItem.WardrobeCategory.Shoes;

            case WardrobeItem.WardrobeCategory.Accessory:
                return CategoryItem.WardrobeCategory.Accessories;

            default:
                return CategoryItem.WardrobeCategory.Accessories;
        }
    }

    /// <summary>
    /// The state authority writes the id, which then replicates to all peers, where Render applies
    /// it.
    /// </summary>
    [Rpc(RpcSources.InputAuthority, RpcTargets.StateAuthority)]
    private void RPC_SetSkin(int id)
    {
        SkinId = id;
    }

    [Rpc(RpcSources.InputAuthority, RpcTargets.StateAuthority)]
    private void RPC_SetEyes(int id)
    {
        EyeId = id;
    }

    [Rpc(RpcSources.InputAuthority, RpcTargets.StateAuthority)]
    private void RPC_SetTop(int id)
    {
        TopId = id;
    }

 
}
