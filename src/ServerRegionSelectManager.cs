/*
 * Lets the player pick a Photon server region from a list of buttons and apply it to both a
 * ServerRegionSettings asset and the global Fusion app settings. Awake builds one button per
 * regions entry, highlights the entry whose code matches the asset's current RegionToUse, and
 * wires the apply button. Clicking a region button only moves the highlight and _selectedIndex.
 * Nothing is saved until ApplyRegion runs.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Fusion.Photon.Realtime;

public class ServerRegionSelectManager : MonoBehaviour
{
    [Header("DATA")]
    public ServerRegionSettings serverRegionSettings;

    [Header("UI")]
    public Transform buttonsParent;
    public GameObject buttonPrefab;
    public Button applyButton;
    public TextMeshProUGUI notificationText;

    [Header("Regions")]
    public Region[] regions = new[]
    {
        new Region { name = "Auto (Best)", code = "" },
        new Region { name = "Asia", code = "asia" },
        new Region { name = "Europe", code = "eu" },
        new Region { name = "US West", code = "usw" },
        new Region { name = "US East", code = "use" },
    };

    [Header("Colors")]
    public Color normalColor = Color.white;
    public Color selectedColor = Color.green;

    private Button[] _buttons;
    /// <summary>
    /// -1 means nothing is selected, and ApplyRegion refuses to save while the value stays there.
    /// </summary>
    private int _selectedIndex = -1;

    [System.Serializable]
    public struct Region
    {
        public string name;   // displayed
        public string code;   // used by PhotonAppSettings
    }

    void Awake()
    {
        CreateButtons();
        LoadInitialSelection();

        applyButton.onClick.AddListener(ApplyRegion);
    }

    void CreateButtons()
    {
        _buttons = new Button[regions.Length];
        
        for (int i = 0; i < regions.Length; i++)
        {
            // Copied on each iteration so that each click handler captures its own index rather
            // than the loop variable's final value.
            int index = i;
            GameObject obj = Instantiate(buttonPrefab, buttonsParent);
            obj.name = "Region_" + regions[i].name;
            // Clones start with the prefab's active state, so each one is switched on.
            obj.SetActive(true);
            Button btn = obj.GetComponent<Button>();
            _buttons[i] = btn;

            TextMeshProUGUI label = obj.GetComponentInChildren<TextMeshProUGUI>();
            if (label) label.text = regions[i].name;

            btn.onClick.AddListener(() =>
            {
                Select(index);
            });

            Image img = btn.GetComponent<Image>();
            if (img) img.color = normalColor;
        }
    }

    void LoadInitialSelection()
    {
        if (!serverRegionSettings)
        {
            Debug.LogWarning("RegionSettings not assigned.");
            if (regions.Length > 0) Select(0);
            return;
        }

        string currentRegion = serverRegionSettings.RegionToUse;

        // Linear search by code: with the default list, a stored "eu" selects index 2, and an
        // unknown code falls back to index 0.
        int index = -1;
        for (int i = 0; i < regions.Length; i++)
        {
            if (regions[i].code == currentRegion)
            {
                index = i;
                break;
            }
        }

        // If not found, default to Auto (index 0)
        if (index == -1 && regions.Length > 0) 
            index = 0;

        Select(index);
    }

    /// <summary>
    /// Colors every button, giving selectedColor only to the one at index; passing -1 leaves all of
    /// them at normalColor.
    /// </summary>
    void Select(int index)
    {
        _selectedIndex = index;

        for (int i = 0; i < _buttons.Length; i++)
        {
            Image img = _buttons[i].GetComponent<Image>();
            if (!img) continue;
            img.color = (i == _selectedIndex) ? selectedColor : normalColor;
        }
    }

    void ApplyRegion()
    {
        if (!serverRegionSettings)
        {
            Debug.LogError("RegionSettings missing!");
            return;
        }

        if (_selectedIndex < 0)
        {
            Debug.LogWarning("No region selected!");
            return;
        }

        string selectedCode = regions[_selectedIndex].code;

        // Save to RegionSettings
        serverRegionSettings.SelectedRegion = selectedCode;

        // Force Fusion to use the new region
        var fusionSettings = PhotonAppSettings.Global.AppSettings;
        // Passes null rather than an empty string for the Auto entry, which leaves the choice of
        // region to Photon.
        fusionSettings.FixedRegion = string.IsNullOrEmpty(selectedCode) ? null : selectedCode;
        PhotonAppSettings.Global.AppSettings = fusionSettings;

        // TextMeshPro rich-text tags bold the name and code and split them over two lines, for
        // example "Region applied: <b>Europe</b> <br> Code: <b>eu</b>".
        string text = "Region applied: <b>" + regions[_selectedIndex].name + "</b> <br> Code: <b>" + selectedCode + "</b>";
        Debug.Log(text);
        notificationText.text = text;
    }


}
