/*
 * Builds the wardrobe UI from WardrobeData: each category gets a button under every category
 * parent, and choosing a category rebuilds item buttons under the active item parents,
 * highlighting the player's stored item for that category. Clicking an item stores its ID on the
 * player's avatar visuals and applies it through AppearanceController. Toggle-panel groups let
 * each toggle show its paired panel and hide the others in its group. OnConfirm reads two
 * destination scene names, destroys the config object that supplied them, passes the names to
 * DestinationSettings and loads the loading scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

/// <summary>
/// A pair ties a toggle to the panel it reveals; both lookups go by the pair's index within its
/// group.
/// </summary>
[Serializable] public class TogglePanelPair { public Toggle toggle; public GameObject panel; }
[Serializable] public class TogglePanelGroup { public TogglePanelPair[] togglePanelPairs; }

public class WardrobeManager : MonoBehaviour
{
    #region SERIALIZABLE FIELDS

    [Header("Data")]
    [SerializeField]
    private WardrobeData wardrobeData;

    [SerializeField]
    private DestinationSettings destinationSettings;

    [Header("Prefabs")]
    [SerializeField]
    private GameObject categoryButtonPrefab;

    [SerializeField]
    private GameObject itemButtonPrefab;

    [Header("Parents")]
    [SerializeField]
    private Transform[] categoryButtonParents;

    [SerializeField]
    private Transform[] itemButtonParents;

    #endregion

    #region PRIVATE FIELDS

    /// <summary>
    /// Set to the first category's button on the first parent at start, then to whichever category
    /// button is clicked.
    /// </summary>
    private CategoryButtonUI selectedCategoryButton;

    /// <summary>
    /// The highlighted item button; cleared each time PopulateItems rebuilds the list.
    /// </summary>
    [SerializeField]
    private ItemButtonUI selectedItemButton;

    [Header("Toggle-Panel Groups")]
    [SerializeField]
    private TogglePanelGroup[] togglePanelGroups;

    private string loadingSceneName = "LoadingScreenSceneVR";
    #endregion

    #region UNITY
    // Start is called once before the first execution of Update after the MonoBehaviour is created.
    private void Start()
    {
        // Groups are set up before categories are populated, and PopulateItems skips item parents
        // whose ParentTransform is inactive, so which panels are active at that moment decides
        // where item buttons appear.
        WardrobeObjectSwitchController.Instance.SetGameobjects();

        if (togglePanelGroups != null)
        {
            for (int i = 0; i < togglePanelGroups.Length; i++)
            {
                SetupToggleGroup(i);
                ActivateInitialPanel(i);
            }
        }

        PopulateCategories();
    }

    private void SetupToggleGroup(int groupIndex)
    {
        // Indices out of range, or null groups and pair arrays, are ignored here and in the other
        // group methods.
        if (togglePanelGroups == null || groupIndex < 0 || groupIndex >= togglePanelGroups.Length) return;

        var group = togglePanelGroups[groupIndex];
        if (group == null || group.togglePanelPairs == null) return;

        for (int i = 0; i < group.togglePanelPairs.Length; i++)
        {
            // A for-loop variable is one variable shared by every iteration, so the index is
            // copied to give each listener its own value.
            int panelIndex = i;
            int capturedGroupIndex = groupIndex;
            var pair = group.togglePanelPairs[panelIndex];
            if (pair == null || pair.toggle == null) continue;

            // Only switching on reacts; a toggle turning off relies on the newly selected toggle's
            // event. Example: with three pairs, turning on toggle 2 shows panel 2 and hides panels
            // 0 and 1.
            pair.toggle.onValueChanged.AddListener((isOn) =>
            {
                if (isOn)
                {
                    ActivatePanel(capturedGroupIndex, panelIndex);
                }
            });
        }
    }

    private void ActivateInitialPanel(int groupIndex)
    {
        if (togglePanelGroups == null || groupIndex < 0 || groupIndex >= togglePanelGroups.Length) return;

        var group = togglePanelGroups[groupIndex];
        if (group == null || group.togglePanelPairs == null || group.togglePanelPairs.Length == 0) return;

        // The first toggle found on wins, even if a later one is also on.
        for (int i = 0; i < group.togglePanelPairs.Length; i++)
        {
            var pair = group.togglePanelPairs[i];
            if (pair != null && pair.toggle != null && pair.toggle.isOn)
            {
                ActivatePanel(groupIndex, i);
                return;
            }
        }

        // No toggle is on: default to first panel.
        ActivatePanel(groupIndex, 0);
    }

    private void ActivatePanel(int groupIndex, int activeIndex)
    {
        if (togglePanelGroups == null || groupIndex < 0 || groupIndex >= togglePanelGroups.Length) return;

        var group = togglePanelGroups[groupIndex];
        if (group == null || group.togglePanelPairs == null) return;

        for (int i = 0; i < group.togglePanelPairs.Length; i++)
        {
            var pair = group.togglePanelPairs[i];
            if (pair != null && pair.panel != null)
            {
                // Leaves at most one panel active; an activeIndex beyond the array hides all of
                // them.
                pair.panel.SetActive(i == activeIndex);
            }
        }
    }

    #endregion

    #region INIT
    #endregion

    #region REFRESH
    #endregion

    #region METHOD
    private void PopulateCategories()
    {
        if (wardrobeData == null)
        {
            Debug.LogError("WardrobeData is null.");
            return;
        }
        if (wardrobeData.Categories == null)
        {
            Debug.LogError("WardrobeData Categories list is null.");
            return;
        }

        Debug.Log($"Wardrobe Category Count: {wardrobeData.Categories.Count}");

        // Marks the first non-null category; a null first entry is skipped before the flag clears,
        // so the next category becomes first.
        bool isFirst = true;

        foreach (var category in wardrobeData.Categories)
        {
            if (category == null)
            {
                Debug.LogError("Category is null.");
                continue;
            }

            Debug.Log($"Creating Category: {category.category} | Items: {category.Items?.Count ?? 0}");

            // Each category gets one button under every parent, so three categories and two
            // parents make six buttons.
            foreach (var parent in categoryButtonParents)
            {
                if (parent == null)
                {
                    Debug.LogError("Category Button Parent is null.");
                    continue;
                }

                var go = Instantiate(categoryButtonPrefab, parent);
                var button = go.GetComponent<CategoryButtonUI>();

                if (button == null)
                {
                    Debug.LogError("CategoryButtonUI missing on prefab: " + categoryButtonPrefab.name);
                    continue;
                }

                var capturedCategory = category;
                var capturedButton = button;

                button.Setup(capturedCategory);
                // The first category's buttons appear selected under every parent, not only the
                // one stored as selectedCategoryButton.
                button.SetSelected(isFirst);

                button.Button.onClick.AddListener(() =>
                {
                    // Only the single recorded button is deselected, even though the same category
                    // has a button under each parent.
                    if (selectedCategoryButton != null) selectedCategoryButton.SetSelected(false);
                    selectedCategoryButton = capturedButton;
                    selectedCategoryButton.SetSelected(true);
                    PopulateItems(capturedCategory);

                });

                // Items are populated once at start, for the first parent's button, because
                // selectedCategoryButton is non-null after that.
                if (isFirst && selectedCategoryButton == null)
                {
                    selectedCategoryButton = capturedButton;
                    PopulateItems(capturedCategory);
                }
            }

            isFirst = false;
        }
    }
    private void PopulateItems(CategoryItem category)
    {
        // All three are needed, to read the stored item ID now and to write it when an item is
        // clicked.
        if (GlobalGameManager.Instance == null ||
            GlobalGameManager.Instance.PlayerProperty == null ||
            GlobalGameManager.Instance.PlayerProperty.avatarVisuals == null)
        {
            Debug.LogError("PopulateItems failed: GlobalGameManager / PlayerProperty / avatarVisuals is null.");
            return;
        }

        foreach (var itemParent in itemButtonParents)
        {
            foreach (Transform child in itemParent)
            {
                // Destroy is deferred to the end of the frame, so old buttons still exist during
                // this call but are gone before the next frame.
                Destroy(child.gameObject);
            }
        }

        selectedItemButton = null;

        int selectedItemID = GlobalGameManager.Instance.PlayerProperty.avatarVisuals.GetVisualByCategory(category.category);

        // ID 0 is taken to mean no stored choice, and the first item is highlighted instead; for
        // example, stored 0 with item IDs 7 and 9 highlights 7. Nothing is written back until an
        // item is clicked.
        if (selectedItemID == 0 && category.Items.Count > 0)
        {
            selectedItemID = category.Items[0].ItemID;
        }

        foreach (var item in category.Items)
        {
            foreach (var itemParent in itemButtonParents)
            {
                // Each item parent must carry a WardrobeRootProperty, and buttons are created only
                // where its ParentTransform is active in the hierarchy.
                if (itemParent.GetComponent<WardrobeRootProperty>().ParentTransform.gameObject.activeInHierarchy)
                {
                    GameObject go = Instantiate(itemButtonPrefab, itemParent);
                    ItemButtonUI itemBtnUI = go.GetComponent<ItemButtonUI>();

                    itemBtnUI.Setup(item);

                    bool isSelected = (item.ItemID == selectedItemID);
                    itemBtnUI.SetSelected(isSelected);

                    // If the matching item is created under several active parents, the last one
                    // created becomes selectedItemButton.
                    if (isSelected)
                    {
                        selectedItemButton = itemBtnUI;
                    }

                    // Saves the item's ID for its category on the player's avatar visuals, then
                    // applies the item to the avatar.
                    itemBtnUI.Button.onClick.AddListener(() =>
                    {
                        if (selectedItemButton != null)
                        {
                            selectedItemButton.SetSelected(false);
                        }

                        selectedItemButton = itemBtnUI;
                        selectedItemButton.SetSelected(true);

                        GlobalGameManager.Instance.PlayerProperty.avatarVisuals.SetVisualByCategory(category.category, item.ItemID);

                        AppearanceController.Instance.ApplyItem(item);
                    });
                }
            }
        }
    }

    public void OnConfirm()
    {
        // Both names are read before the config object is destroyed on the next line.
        string firstDest = BuildDestinationConfig.Instance.sceneLabelsData.FirstDestinationSceneName();
        string secondDest = BuildDestinationConfig.Instance.sceneLabelsData.ConnectedDestinations.SecondDestinationSceneName();

        Destroy(BuildDestinationConfig.Instance.gameObject);

        // The list is ordered first destination, then second.
        destinationSettings.DestinationScenes(new List<string> { firstDest, secondDest });

        // Single mode replaces all loaded scenes with the loading scene.
        Addressables.LoadSceneAsync(loadingSceneName, UnityEngine.SceneManagement.LoadSceneMode.Single);
    }

    #endregion
}
