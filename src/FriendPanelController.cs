/*
 * Switches between three friend panels (friends, incoming requests, outgoing requests), each
 * driven by its own toggle, and offers shared helpers for the loader overlay and the player
 * profile view. Awake registers the object as a static instance, which the list controllers use to
 * reach the loader. Start wires the toggle listeners and then syncs panel visibility with the
 * toggles' starting values. Turning one toggle on shows its panel, hides the other two and
 * switches their toggles off.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class FriendPanelController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; callers in the list controllers use it directly, so this object must have run
    /// Awake before they load anything.
    /// </summary>
    public static FriendPanelController Instance;
    [Header("Toggles")]
    [SerializeField] private Toggle viewFriendsToggle;
    [SerializeField] private Toggle incomingRequestToggle;
    [SerializeField] private Toggle outgoingRequestToggle;
    [Header("Contents")]
    [SerializeField] private ViewPlayerProfileUIController viewPlayerProfileUIController;
    [Header("Panels")]
    [SerializeField] private GameObject viewFriendsPanel;
    [SerializeField] private GameObject incomingRequestPanel;
    [SerializeField] LoaderUIProperty loaderUIProperty;
    public LoaderUIProperty LoaderUIProperty => loaderUIProperty;
    [SerializeField] private GameObject outgoingRequestPanel;

    void Awake()
    {
        Instance = this;
    }
    void Start()
    {
        viewFriendsToggle.onValueChanged.AddListener((isOn) => OnToggleChanged(viewFriendsToggle, viewFriendsPanel, isOn));
        incomingRequestToggle.onValueChanged.AddListener((isOn) => OnToggleChanged(incomingRequestToggle, incomingRequestPanel, isOn));
        outgoingRequestToggle.onValueChanged.AddListener((isOn) => OnToggleChanged(outgoingRequestToggle, outgoingRequestPanel, isOn));

        RefreshPanels();
    }

    void OnToggleChanged(Toggle selectedToggle, GameObject selectedPanel, bool isOn)
    {
        // Turning a toggle off only hides its own panel; the other panels are set by whichever
        // toggle turns on.
        if (!isOn)
        {
            selectedPanel.SetActive(false);
            return;
        }
        // isOn == true
        viewFriendsPanel.SetActive(selectedPanel == viewFriendsPanel);
        // Panels are chosen by comparing against the selected panel; switching the other toggles
        // off below fires their listeners with false, which only re-hides panels that are already
        // hidden.
        incomingRequestPanel.SetActive(selectedPanel == incomingRequestPanel);
        outgoingRequestPanel.SetActive(selectedPanel == outgoingRequestPanel);
        // Reset the others
        if (selectedToggle != viewFriendsToggle) viewFriendsToggle.isOn = false;
        if (selectedToggle != incomingRequestToggle) incomingRequestToggle.isOn = false;
        if (selectedToggle != outgoingRequestToggle) outgoingRequestToggle.isOn = false;

    }

    void RefreshPanels()
    {
        // A missing toggle counts as off, so its panel starts hidden.
        viewFriendsPanel.SetActive(viewFriendsToggle != null && viewFriendsToggle.isOn);
        incomingRequestPanel.SetActive(incomingRequestToggle != null && incomingRequestToggle.isOn);
        outgoingRequestPanel.SetActive(outgoingRequestToggle != null && outgoingRequestToggle.isOn);
    }

    public void ToggleLoaderForeground(bool state, string message = null)
    {
        // Closing does not deactivate the loader here; the message, such as a server message or an
        // empty string, is handed to CallNotification instead.
        if (state == false)
        {
            LoaderUIProperty.CallNotification(message);
            return;
        }
        LoaderUIProperty.gameObject.SetActive(true);
    }

    public void ToggleViewProfile(bool state, Action callback = null)
    {
        viewPlayerProfileUIController.gameObject.SetActive(state);
        // The callback runs synchronously after the profile object has been activated, so it fills
        // data into an active component.
        callback?.Invoke();
    }

    public void OnInteractionComplete(NetworkedPlayer networkedPlayer)
    {
        // The friends panel is opened before the tablet is toggled, and the player's data is set
        // only once the profile view is active.
        TabletUIManager.Instance.OpenApplicationPanel(TabletUIManager.Instance.FriendsPanel);
        TabletUIFollower.Instance.ToggleTablet();
        ToggleViewProfile(true, () =>
        {
            viewPlayerProfileUIController.SetPlayerData(networkedPlayer);
        });
    }
}
