/*
 * Switches the tablet's screens and keeps a single instance. OpenApplicationPanel hides every
 * panel before showing the chosen one. The first active ScrollRect of the shown panel is recorded
 * in activeScrollRect for other scripts to read. Product panels are opened after making the tablet
 * visible through the follower. The lock screen is tied to whether the menu panel is active.
 */
using ValteLor;
using UnityEngine;
using UnityEngine.UI;

public class TabletUIManager : MonoBehaviour
{
    public static TabletUIManager Instance;

    [SerializeField] private TabletUIFollower tabletUIFollower;
    public TabletUIFollower TabletUIFollower => tabletUIFollower;

    [SerializeField] private GameObject lockscreenPanel;
    [SerializeField] private GameObject menuPanel;
    [SerializeField] private GameObject navigationPanel;
    [SerializeField] private GameObject friendsPanel;
    public GameObject FriendsPanel => friendsPanel;

    [SerializeField] private GameObject mapPanel;
    [SerializeField] GameObject settingsPanel;
    [SerializeField] private GameObject aiChatPanel;

    [SerializeField] private ScrollRect activeScrollRect;
    public ScrollRect ActiveScrollRect => activeScrollRect;
    
    [SerializeField] private Products_Panel productsPanel;
    [SerializeField] private ProductDetails_Panel productDetailsPanel;

    [SerializeField] private bool isTabletKeyLock;
    
    private void Awake()
    {
        // A second copy destroys its whole GameObject, and only the first registers the product
        // panel instances and loads the settings and mic settings.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
            productsPanel.SetInstance();
            productDetailsPanel.SetInstance();
            if(settingsPanel != null)
            {
                settingsPanel.GetComponent<TabletSettingsController>().LoadSettings();
                settingsPanel.GetComponent<TabletSettingsController>().ApplyMicSettings();            
            }
        }
    }


    public void UnlockOrLockScreen(bool isUnlock)
    {
        if (isTabletKeyLock) return;
        
        menuPanel.SetActive(isUnlock);
        // Tests the menu's activeInHierarchy rather than isUnlock, so when a parent is inactive
        // the lock screen shows even after unlocking.
        lockscreenPanel.SetActive(!menuPanel.gameObject.activeInHierarchy);

        SetActiveScrollView(GetActiveScrollViewInChildren(menuPanel));
    }

    public void OpenApplicationPanel(GameObject selectedPanel)
    {
        lockscreenPanel.SetActive(false);
        menuPanel.SetActive(false);
        navigationPanel.SetActive(false);
        settingsPanel.SetActive(false);
        aiChatPanel.SetActive(false);
        mapPanel.SetActive(false);
        friendsPanel.SetActive(false);
        if(Products_Panel.Instance)
            Products_Panel.Instance.Hide();
        if(ProductDetails_Panel.Instance)
            ProductDetails_Panel.Instance.Hide();
        
        // With null, every panel stays hidden and activeScrollRect keeps its previous value.
        if (selectedPanel)
        {
            selectedPanel.SetActive(true);
            SetActiveScrollView(GetActiveScrollViewInChildren(selectedPanel));
        }
    }

    [ContextMenu("Open Products Test")]
    public void OpenProductsPanelButtonTest()
    {
        OpenProductsPanel(new ProductsWebQuery() { brand = "Sample Boutique" });
    }
    public void OpenProductsPanelButton(string businessName)
    {
        OpenProductsPanel(new ProductsWebQuery() { brand = businessName });
    }

    /// <summary>
    /// Sets visibility on the follower directly, so the hand target and the settings panel handling
    /// in ToggleTablet are skipped.
    /// </summary>
    public void OpenProductsPanel(ProductsWebQuery queryObject = null)
    {
        // Shows the tablet whether or not it is already open.
        this.tabletUIFollower.isTabletVisible = true;
        this.tabletUIFollower.ShowTablet(tabletUIFollower.isTabletVisible);
        OpenApplicationPanel(null);
        Products_Panel.Instance.Show(queryObject);
    }
    
    public void ClosePanel()
    {
        // Flips the follower's flag rather than setting it to false, so calling this while the
        // tablet is hidden shows it.
        this.tabletUIFollower.isTabletVisible = !this.tabletUIFollower.isTabletVisible;
        this.tabletUIFollower.ShowTablet(tabletUIFollower.isTabletVisible);
    }

    private ScrollRect GetActiveScrollViewInChildren(GameObject panel)
    {
        // Includes inactive components in the search, then returns the first one active in the
        // hierarchy in depth-first order, or null if there is none.
        var scrollRects = panel.GetComponentsInChildren<ScrollRect>(true);
        foreach (var scrollRect in scrollRects)
        {
            if (scrollRect.gameObject.activeInHierarchy)
                return scrollRect;
        }
        return null;
    }

    public void SetActiveScrollView(ScrollRect scrollRect)
    {
        if (scrollRect != null)
        {
            activeScrollRect = scrollRect;
            Debug.Log("Active ScrollRect set to:" + scrollRect.name);
        }
        else
        {
            activeScrollRect = null;
            Debug.Log("No active ScrollRect found.");
        }
    }
    
}
