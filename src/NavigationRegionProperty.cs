/*
 * Holds the UI references for one region entry of a navigation screen and exposes them read-only
 * to other code. Setters replace the region image and the active portal, and map toggles can be
 * appended to a list and have their label colors refreshed from their toggle state.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class NavigationRegionProperty : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI regionTitle;

    [SerializeField]
    private TextMeshProUGUI subregionTitle;

    [SerializeField]
    private Image regionDisplay;

    [SerializeField]
    private Button navigateButton;

    [SerializeField]
    private GameObject activePortal;

    [Header("UI REFS")]
    [SerializeField]
    private Transform contentParent;

    [SerializeField]
    private GameObject mapPrefab;

    /// <summary>
    /// Filled in the inspector and by AddNavMapProperty, with no duplicate check.
    /// </summary>
    [SerializeField]
    private List<NavigationMapProperty> navigationMapPropertyToggles;

    #region MESSENGER
    public TextMeshProUGUI RegionTitle => regionTitle;

    public TextMeshProUGUI SubRegionTitle => subregionTitle;

    public Button NavigateButton => navigateButton;

    public GameObject ActivePortal => activePortal;

    public Transform ContentParent => contentParent;

    public GameObject MapPrefab => mapPrefab;

    #endregion

    #region UNITY

    #endregion

    #region INIT
    #endregion

    #region REFRESH
    #endregion

    #region METHOD
    public void SetRegionImage(Sprite regionSprite)
    {
        this.regionDisplay.sprite = regionSprite;
    }

    /// <summary>
    /// Each map's label becomes black when its Toggle is on and white otherwise, so each map
    /// property object needs a Toggle component.
    /// </summary>
    public void ChangeToggleTextColor()
    {
        foreach (NavigationMapProperty navigationMap in navigationMapPropertyToggles)
        {
            navigationMap.MapTitleText.color = Color.white;
            var toggle = navigationMap.GetComponent<Toggle>();
            navigationMap.MapTitleText.color = toggle.isOn ? Color.black : Color.white;
        }
    }

    public void AddNavMapProperty(NavigationMapProperty navMapProperty)
    {
        navigationMapPropertyToggles.Add(navMapProperty);
    }

    public void SetActivePortal(GameObject _activePortal)
    {
        activePortal = _activePortal;
    }
    #endregion
}
