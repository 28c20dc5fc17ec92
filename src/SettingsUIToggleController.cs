/*
 * Switches among four settings panels, recolors a toggle's label from its state, and uses a
 * dropdown to choose whether the desktop panel, the VR panel or neither is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SettingsUIToggleController : MonoBehaviour
{
    [Header("Panels")]
    public GameObject generalPanel;
    public GameObject videoPanel;
    public GameObject audioPanel;
    public GameObject controlsPanel;

    [SerializeField]
    private TMP_Dropdown dropdown;

    [SerializeField]
    private GameObject desktopPanel;
    [SerializeField]
    private GameObject vrPanel;



    void Start()
    {
        // Only later changes are handled, so the dropdown's starting value doesn't set the desktop
        // or VR panels.
        dropdown.onValueChanged.AddListener(OnDropdownValueChanged);
    }

    /// <summary>
    /// The four panels are hidden first, so a panelToShow that is one of them ends up as the only
    /// one visible.
    /// </summary>
    public void ShowPanel(GameObject panelToShow)
    {
        generalPanel.SetActive(false);
        videoPanel.SetActive(false);
        audioPanel.SetActive(false);
        controlsPanel.SetActive(false);

        panelToShow.SetActive(true);
    }

    public void ChangeToggleFontColor(Toggle toggle)
    {
        // Expects the label as the toggle's second child; another hierarchy yields no label.
        var label = toggle.transform.GetChild(1).GetComponent<TextMeshProUGUI>();
        if (toggle.isOn)
        {
            label.color = Color.black;
        }
        else
        {
            label.color = Color.white;
        }
    }

    private void OnDropdownValueChanged(int index)
    {
        // Index 0 shows the desktop panel, index 1 the VR panel, and any other index hides both.
        if (index == 0)
        {
            desktopPanel.SetActive(true);
            vrPanel.SetActive(false);
        }
        else if (index == 1)
        {
            desktopPanel.SetActive(false);
            vrPanel.SetActive(true);
        }
        else
        {
            desktopPanel.SetActive(false);
            vrPanel.SetActive(false);
        }

    }



}
