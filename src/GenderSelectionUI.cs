/*
 * Links the wardrobe's gender toggles to a GenderController. Awake stores this object as Instance
 * and subscribes every non-null toggle. SetAvatarController then applies whichever group already
 * has a toggle on, checking female first. Toggle events that fire before that hand-off are
 * dropped.
 */
using UnityEngine;
using UnityEngine.UI;

public class GenderSelectionUI : MonoBehaviour
{
    /// <summary>
    /// Each Awake overwrites this, so the last one to wake wins.
    /// </summary>
    public static GenderSelectionUI Instance { get; private set; }

    [SerializeField] private Toggle[] femaleToggles;
    [SerializeField] private Toggle[] maleToggles;

    private GenderController genderController;

    private void Awake()
    {
        Instance = this;

        RegisterListeners(femaleToggles, OnFemaleSelected);
        RegisterListeners(maleToggles, OnMaleSelected);
    }

    public void SetAvatarController(GenderController controller)
    {
        genderController = controller;

        // If no toggle in either group is on, nothing is applied.
        if (IsAnyToggleOn(femaleToggles))
        {
            genderController.SelectFemale();
        }
        else if (IsAnyToggleOn(maleToggles))
        {
            genderController.SelectMale();
        }
    }

    private void RegisterListeners(Toggle[] toggles, UnityEngine.Events.UnityAction<bool> callback)
    {
        if (toggles == null) return;

        foreach (Toggle toggle in toggles)
        {
            if (toggle != null)
            {
                toggle.onValueChanged.AddListener(callback);
            }
        }
    }

    private bool IsAnyToggleOn(Toggle[] toggles)
    {
        if (toggles == null) return false;

        foreach (Toggle toggle in toggles)
        {
            if (toggle != null && toggle.isOn)
                return true;
        }
        return false;
    }

    private void OnFemaleSelected(bool isOn)
    {
        // Switching reports the toggle that turned off as well, so only the one turning on selects
        // a body.
        if (!isOn || genderController == null) return;
        genderController.SelectFemale();
    }

    private void OnMaleSelected(bool isOn)
    {
        if (!isOn || genderController == null) return;
        genderController.SelectMale();
    }
}
