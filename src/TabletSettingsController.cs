/*
 * Drives a tablet settings page: quality preset, screen resolution, a brightness overlay,
 * microphone device and mute level, an assistant object toggle and a VR/desktop rig switch. Each
 * stepper button changes an in-memory index or level, applies it, writes it to PlayerPrefs and
 * redraws the labels through UpdateUI. Start reads the available presets, resolutions and
 * microphones and wires the controls. It then sets the general toggles from the current scene
 * state and loads saved values. Microphone changes go through the PushToTalkController singleton
 * and are skipped when it is absent.
 */
using TMPro;
using Fusion.XR.Shared.Desktop;
using UnityEngine;
using UnityEngine.UI;

public class TabletSettingsController : MonoBehaviour
{
    #region VIDEO
    [Header("Video Settings")]
    [SerializeField] Button qualityPrevBtn;
    [SerializeField] Button qualityNextBtn;
    [SerializeField] TMP_Text qualityValueText;

    [SerializeField] Button resolutionPrevBtn;
    [SerializeField] Button resolutionNextBtn;
    [SerializeField] TMP_Text resolutionValueText;

    [SerializeField] Button brightnessDecreaseBtn;
    [SerializeField] Button brightnessIncreaseBtn;
    [SerializeField] TMP_Text brightnessValueText;

    /// <summary>
    /// Preset names in quality-level order; currentQualityIndex indexes into this array.
    /// </summary>
    string[] availableQualitySettings;
    /// <summary>
    /// Darkening overlay whose alpha is 1 minus brightness: brightness 0.5 gives alpha 0.5, and 1
    /// makes it transparent.
    /// </summary>
    [SerializeField] Image brightnessOverlay;
    Resolution[] availableResolutions;

    /// <summary>
    /// Range 0 to 1, changed in steps of 0.05.
    /// </summary>
    float brightness = 0.5f;
    int currentQualityIndex = 0;
    int currentResolutionIndex = 0;
    #endregion

    #region AUDIO
    [Header("Audio Settings")]
    [SerializeField] Button inputPrevBtn;   // Microphone (input device)
    [SerializeField] Button inputNextBtn;
    [SerializeField] TMP_Text inputValueText;

    [SerializeField] Button micVolDecreaseBtn; // Local microphone mute/volume control
    [SerializeField] Button micVolIncreaseBtn;
    [SerializeField] TMP_Text micVolumeValueText;

    string[] micDevices;
    float micVolume = 0.5f; // 0 = muted, 1 = full volume
    int currentInputIndex = 0; // microphone index
    #endregion

    #region GENERAL
    [Header("General Settings")]
    [SerializeField] Toggle aiAssistantToggle;
    [SerializeField] Toggle vrModeToggle;
    [SerializeField] GameObject aiAssistantObject;
    // Toggle VR/Desktop via RigSelection
    [SerializeField] RigSelection rigSelection;
    #endregion


    /// <summary>
    /// Order matters here: LoadSettings must run before ApplyMicSettings and UpdateUI use the
    /// loaded values.
    /// </summary>
    void Start()
    {
        // Initialize available settings
        availableQualitySettings = QualitySettings.names;
        availableResolutions = Screen.resolutions;
        micDevices = Microphone.devices;

        // Button listeners
        qualityPrevBtn.onClick.AddListener(() => ChangeQualityPreset(-1));
        qualityNextBtn.onClick.AddListener(() => ChangeQualityPreset(1));

        resolutionPrevBtn.onClick.AddListener(() => ChangeResolution(-1));
        resolutionNextBtn.onClick.AddListener(() => ChangeResolution(1));

        // Brightness and mic level both move in 5% steps and are clamped to 0..1.
        brightnessDecreaseBtn.onClick.AddListener(() => ChangeBrightness(-0.05f));
        brightnessIncreaseBtn.onClick.AddListener(() => ChangeBrightness(0.05f));

        inputPrevBtn.onClick.AddListener(() => ChangeInputDevice(-1));
        inputNextBtn.onClick.AddListener(() => ChangeInputDevice(1));

        micVolDecreaseBtn.onClick.AddListener(() => ChangeMicVolume(-0.05f));
        micVolIncreaseBtn.onClick.AddListener(() => ChangeMicVolume(0.05f));
        // Listeners are added before LoadGeneralSettings sets isOn, so those initial values also
        // fire OnAIAssistantToggled and OnVRModeToggled whenever they differ from the toggles'
        // current state.
        aiAssistantToggle.onValueChanged.AddListener(OnAIAssistantToggled);
        vrModeToggle.onValueChanged.AddListener(OnVRModeToggled);
     
     
        
        // Ensure the DreamAI instance is found
        if (aiAssistantObject == null)
        {
            // FindGameObjectWithTag returns only active objects, so an inactive one is not found
            // and the field stays null.
            aiAssistantObject = GameObject.FindGameObjectWithTag("DreamAI");
        }
        LoadGeneralSettings();

        LoadSettings();
        ApplyMicSettings();
        UpdateUI();
    }

    #region VIDEO METHODS
    void ChangeQualityPreset(int step)
    {
        currentQualityIndex += step;
        // Wraps at both ends: stepping back from 0 goes to the last preset, and stepping forward
        // from the last goes to 0.
        if (currentQualityIndex < 0) currentQualityIndex = availableQualitySettings.Length - 1;
        if (currentQualityIndex >= availableQualitySettings.Length) currentQualityIndex = 0;

        QualitySettings.SetQualityLevel(currentQualityIndex, true);
        // Each change is saved at once under the key that LoadSettings reads back.
        PlayerPrefs.SetInt("QualityPreset", currentQualityIndex);
        UpdateUI();
    }

    void ChangeResolution(int step)
    {
        currentResolutionIndex += step;
        if (currentResolutionIndex < 0) currentResolutionIndex = availableResolutions.Length - 1;
        if (currentResolutionIndex >= availableResolutions.Length) currentResolutionIndex = 0;

        Resolution res = availableResolutions[currentResolutionIndex];
        // Always switches to full-screen window mode at the listed size and refresh rate.
        Screen.SetResolution(res.width, res.height, FullScreenMode.FullScreenWindow, res.refreshRate);
        PlayerPrefs.SetInt("Resolution", currentResolutionIndex);
        UpdateUI();
    }

    void ChangeBrightness(float delta)
    {
        // E.g. 0.98 + 0.05 clamps to 1, which makes the overlay fully transparent.
        brightness = Mathf.Clamp01(brightness + delta);
        if (brightnessOverlay != null)
        {
            var color = brightnessOverlay.color;
            color.a = 1f - brightness;
            brightnessOverlay.color = color;
        }
        PlayerPrefs.SetFloat("Brightness", brightness);
        UpdateUI();
    }
    #endregion

    #region AUDIO METHODS
    void ChangeInputDevice(int step)
    {
        // With no microphones the index and the saved value stay unchanged.
        if (micDevices == null || micDevices.Length == 0) return;

        currentInputIndex += step;
        if (currentInputIndex < 0) currentInputIndex = micDevices.Length - 1;
        if (currentInputIndex >= micDevices.Length) currentInputIndex = 0;

        // ApplyMicSettings restarts recording with the newly selected device before the index is
        // saved.
        ApplyMicSettings();
        PlayerPrefs.SetInt("InputDevice", currentInputIndex);
        Debug.Log("Selected microphone: " + micDevices[currentInputIndex]);
        UpdateUI();
    }

    void ChangeMicVolume(float delta)
    {
        micVolume = Mathf.Clamp01(micVolume + delta);

        if (PushToTalkController.Instance != null)
        {
            // Only the mute state is passed on: 0 mutes, and every level from 0.05 to 1 unmutes.
            bool isMuted = micVolume <= 0f;
            PushToTalkController.Instance.SetMute(isMuted);
        }

        PlayerPrefs.SetFloat("MicVolume", micVolume);
        UpdateUI();
    }
    #endregion

    // -------------------- GENERAL SETTINGS --------------------
    #region GENERAL METHODS
    void OnAIAssistantToggled(bool state)
    {
        if (aiAssistantObject != null)
        {
            aiAssistantObject.SetActive(state);
        }
    }
    // Handle VR/Desktop toggle
    void OnVRModeToggled(bool state)
    {
        if (rigSelection == null)
        {
            return;
        }

        // Call the appropriate method
        if (state)
            rigSelection.SwitchToVR();
        else
            rigSelection.SwitchToDesktop();

        Debug.Log("VR Mode toggled: " + (state ? "VR" : "Desktop"));
    }
    // Load general settings to initialize UI
    void LoadGeneralSettings()
    {
        // AI Assistant toggle
        bool isActive = aiAssistantObject != null && aiAssistantObject.activeInHierarchy;
        // Mirrors whether the object is active in the hierarchy right now; nothing is read from
        // PlayerPrefs for it.
        aiAssistantToggle.isOn = isActive;
        if(aiAssistantObject != null)
        {
            aiAssistantObject.SetActive(isActive);
        }
        
        // Follows the game manager's current mode; GlobalGameManager.Instance must exist when
        // Start runs.
        vrModeToggle.isOn = GlobalGameManager.Instance.GameManager.IsVRMode;
    }

    #endregion

    #region PLAYERPREFS
    public void LoadSettings()
    {
        // When nothing was saved, the default is the current level, which is then reapplied.
        currentQualityIndex = PlayerPrefs.GetInt("QualityPreset", QualitySettings.GetQualityLevel());
        QualitySettings.SetQualityLevel(currentQualityIndex, true);

        brightness = PlayerPrefs.GetFloat("Brightness", 0.5f);
        micVolume = PlayerPrefs.GetFloat("MicVolume", 0.5f);

        // The resolution index is only loaded here, not applied to the screen; UpdateUI clamps it
        // before display.
        currentResolutionIndex = PlayerPrefs.GetInt("Resolution", 0);
        currentInputIndex = PlayerPrefs.GetInt("InputDevice", 0);

        // TabletUIManager loads and applies the settings before this panel's Start reads the devices.
        micDevices = Microphone.devices;

        // Default to the first device if none exists
        if (micDevices != null && micDevices.Length > 0)
        {
            // A saved index is clamped to the current device list, e.g. a saved 3 with two devices
            // becomes 1.
            currentInputIndex = Mathf.Clamp(currentInputIndex, 0, micDevices.Length - 1);
        }
        else
        {
            currentInputIndex = 0;
        }

        // Applies the loaded brightness to the overlay with the same alpha rule as
        // ChangeBrightness.
        if (brightnessOverlay != null)
        {
            var color = brightnessOverlay.color;
            color.a = 1f - brightness;
            brightnessOverlay.color = color;
        }
    }

    public void ApplyMicSettings()
    {
        if (PushToTalkController.Instance != null)
        {
            // Without a recorder nothing is applied, not even the mute state.
            if (PushToTalkController.Instance.Recorder == null)
            {
                Debug.LogWarning("No Photon Voice Recorder found in the scene.");
                return;
            }
            // Mute the microphone if volume is zero.
            bool isMuted = micVolume <= 0f;
            PushToTalkController.Instance.SetMute(isMuted);
            
            // Mute is already applied at this point, so a machine with no microphones still gets
            // the saved mute state.
            if (micDevices == null || micDevices.Length == 0) return;
            // Set microphone device.
            PushToTalkController.Instance.SetMicrophoneDevice(new Photon.Voice.DeviceInfo(micDevices[currentInputIndex]));
            // Restart recording to apply changes immediately.
            PushToTalkController.Instance.ResetRecording();
        }
    }
    #endregion

    #region UI METHODS
    void UpdateUI()
    {
        // Video
        if (availableQualitySettings != null && availableQualitySettings.Length > 0)
            qualityValueText.text = availableQualitySettings[currentQualityIndex];

        if (availableResolutions != null && availableResolutions.Length > 0)
        {
            // Clamped because the saved index may be beyond the current resolution list.
            Resolution res = availableResolutions[Mathf.Clamp(currentResolutionIndex, 0, availableResolutions.Length - 1)];
            resolutionValueText.text = $"{res.width} x {res.height} @ {res.refreshRate}Hz";
        }
        else
        {
            resolutionValueText.text = "N/A";
        }

        // E.g. brightness 0.55 is shown as 55%.
        brightnessValueText.text = Mathf.RoundToInt(brightness * 100f) + "%";

        // Audio
        inputValueText.text = (micDevices != null && micDevices.Length > 0) ? micDevices[currentInputIndex] : "No Device";
        micVolumeValueText.text = Mathf.RoundToInt(micVolume * 100f) + "%";
    }
    #endregion

    /// <summary>
    /// Quits the built application; inside the Unity editor this call has no effect.
    /// </summary>
    public void QuitApp() => Application.Quit();
}
