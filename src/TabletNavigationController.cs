/*
 * Builds a paged tablet menu that has one panel per region from SessionDataSettings, each filled
 * with map entries for that region's navigable scenes, plus one pagination dot per panel. Start
 * runs the steps in order: panels are created first, dots are counted from them, then page 0 is
 * shown and the next and previous buttons are wired. ShowPage is the one place that sets
 * currentPage and refreshes panel visibility, dot colors and button interactability together.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TabletNavigationController : MonoBehaviour
{

    [Header("Region")]
    [SerializeField]
    private Transform regionParent;

    [SerializeField]
    private GameObject regionPrefab;

    [Header("Pagination")]
    [SerializeField]
    private Transform paginationParent;

    [SerializeField]
    private GameObject paginationDotPrefab;

    [SerializeField]
    private Button nextButton;

    [SerializeField]
    private Button previousButton;

    [Header("Settings")]
    [SerializeField]
    private SessionDataSettings sessionDataSettings;

    private List<GameObject> regionPanels = new List<GameObject>();
    private List<Image> paginationDots = new List<Image>();
    /// <summary>
    /// Indexes into regionPanels, not into the settings' RegionDatas, because regions with no
    /// navigable scene get no panel.
    /// </summary>
    private int currentPage = 0;

    private void Awake()
    {
        // When the global manager exists, its settings replace any asset assigned in the
        // Inspector.
        if (GlobalGameManager.Instance != null)
            sessionDataSettings = GlobalGameManager.Instance.SessionDataSettings;
    }

    private void Start()
    {
        PopulateRegionList();
        CreatePagination(); // call after panels are created
        ShowPage(0);

        nextButton.onClick.AddListener(NextPage);
        previousButton.onClick.AddListener(PreviousPage);
    }

    private void PopulateRegionList()
    {
        foreach (var regionData in sessionDataSettings.RegionDatas)
        {
            if (regionData.LocalSessionDatas == null || regionData.LocalSessionDatas.Count == 0)
                continue;

            // A region is skipped unless at least one of its scenes is navigable, so no empty
            // panels are created.
            bool hasNavigable = false;
            foreach (var scene in regionData.LocalSessionDatas)
            {
                if (scene.IsNavigable)
                {
                    hasNavigable = true;
                    break;
                }
            }

            if (!hasNavigable)
                continue;

            GameObject regionPanel = Instantiate(regionPrefab, regionParent);
            regionPanels.Add(regionPanel);

            var navRegionProperty = regionPanel.GetComponent<NavigationRegionProperty>();
            navRegionProperty.RegionTitle.text = regionData.RegionName;

            foreach (var scene in regionData.LocalSessionDatas)
            {
                if (!scene.IsNavigable)
                    continue;

                GameObject mapObj = Instantiate(navRegionProperty.MapPrefab, navRegionProperty.ContentParent);
                var mapProp = mapObj.GetComponent<NavigationMapProperty>();

                // Each map receives its region panel, the scene's names and its additive scene
                // name, so AdditiveSceneData must be non-null for every navigable scene.
                mapProp.SetMapSettings(regionPanel, scene.DisplayName, scene.SceneName, scene.AdditiveSceneData.AdditiveSceneName);
                mapObj.SetActive(true);
                navRegionProperty.AddNavMapProperty(mapProp);
            }

            // Panels start hidden, and ShowPage later activates only the current one.
            regionPanel.SetActive(false);
        }


    }


    private void CreatePagination()
    {
        // Clear old dots
        foreach (Transform child in paginationParent)
            Destroy(child.gameObject);

        paginationDots.Clear();

        // Create a dot for each panel
        for (int i = 0; i < regionPanels.Count; i++)
        {
            Image dot = Instantiate(paginationDotPrefab, paginationParent).GetComponent<Image>();
            dot.enabled = true;
            paginationDots.Add(dot);
        }
    }

    private void ShowPage(int index)
    {
        // With no panels the range is 0 to -1, so currentPage ends at -1: nothing is shown and
        // both buttons are disabled.
        index = Mathf.Clamp(index, 0, regionPanels.Count - 1);
        currentPage = index;

        for (int i = 0; i < regionPanels.Count; i++)
        {
            regionPanels[i].SetActive(i == currentPage);
        }

        UpdatePaginationVisuals();
        UpdateButtons();
    }

    private void UpdatePaginationVisuals()
    {
        for (int i = 0; i < paginationDots.Count; i++)
        {
            // The current dot is opaque white; the other dots are white at 30 percent alpha.
            paginationDots[i].color = (i == currentPage) ? Color.white : new Color(1, 1, 1, 0.3f);
        }
    }

    private void UpdateButtons()
    {
        previousButton.interactable = (currentPage > 0);
        // For 3 panels, next is enabled on pages 0 and 1 and disabled on page 2.
        nextButton.interactable = (currentPage < regionPanels.Count - 1);
    }

    public void NextPage()
    {
        if (currentPage < regionPanels.Count - 1)
            ShowPage(currentPage + 1);
    }

    public void PreviousPage()
    {
        if (currentPage > 0)
            ShowPage(currentPage - 1);
    }
}
