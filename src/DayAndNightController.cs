/*
 * Runs a networked day cycle. The state authority advances a normalized time of day and derives a
 * lights-on flag, and every peer turns the replicated values into a directional light rotation and
 * a call to EnvironmentLightController. Spawned registers the instance, finds a light tagged
 * MainLight when none is assigned, sets the start time on the authority and applies the state
 * once. Render then reapplies the state each frame.
 */
using Fusion;
using UnityEngine;

public class DayAndNightController : NetworkBehaviour
{
    public static DayAndNightController Instance;

    [Header("Cycle Settings")]
    [SerializeField] private Light directionalLight;
    /// <summary>
    /// Real minutes for one full 0 to 1 cycle. With the default of 1, each simulated second adds
    /// 1/60 to TimeOfDay.
    /// </summary>
    [SerializeField] private float fullCycleDurationInMinutes = 1f;

    [Header("Initial Time Settings")]
    [Range(0, 23)]
    [SerializeField] private int startHour = 8;
    [Range(0, 59)]
    [SerializeField] private int startMinute = 0;

    [Networked] public float TimeOfDay { get; set; }
    [Networked] public bool LightState { get; set; }

    /// <summary>
    /// Authority-side copy of the last flag written, so LightState is assigned only when it
    /// changes.
    /// </summary>
    private bool lightOn;
    private bool _lastAppliedLightState;
    private bool _hasAppliedInitialLight;

    public bool CurrentLightState => LightState;

    public override void Spawned()
    {
        Instance = this;

        if (GlobalGameManager.Instance != null)
        {
            GlobalGameManager.Instance.NetworkGameObjectManager.DayAndNightController = this;
        }

        if (directionalLight == null)
        {
            directionalLight = GameObject.FindGameObjectWithTag("MainLight")?.GetComponent<Light>();
        }

        // Сервер устанавливает стартовое время
        if (HasStateAuthority)
        {
            // Example: 8:00 maps to 28800 / 86400, about 0.333.
            TimeOfDay = ClockToNormalized(startHour, startMinute, 0);
        }

        // Принудительно применяем начальное состояние
        ApplyRotation(TimeOfDay);
        ApplyLight(LightState);

        Debug.Log($"[DayNightController] Spawned on Player {Runner.LocalPlayer.PlayerId} | " +
                  $"HasStateAuthority: {HasStateAuthority} | IsProxy: {Object.IsProxy}");
    }

    public override void FixedUpdateNetwork()
    {
        // ТОЛЬКО сервер обновляет время
        if (HasStateAuthority)
        {
            TimeOfDay += Runner.DeltaTime / (fullCycleDurationInMinutes * 60f);
            
            // A value of exactly 1 stays until the next tick pushes it past 1.
            if (TimeOfDay > 1f) 
                TimeOfDay -= 1f;

            float currentHour = TimeOfDay * 24f;
            // Lights are on from 18:00 up to 07:00. For example, TimeOfDay 0.25 is hour 6, so the
            // lights are on.
            bool shouldLightBeOn = currentHour >= 18f || currentHour < 7f;

            if (shouldLightBeOn != lightOn)
            {
                lightOn = shouldLightBeOn;
                LightState = shouldLightBeOn;
            }
        }
    }

    public override void Render()
    {
        ApplyRotation(TimeOfDay);
        ApplyLight(LightState);
    }

    private void ApplyRotation(float timeValue)
    {
        if (directionalLight == null) return;

        // Noon (0.5) gives angle 0 and xRot 90, which points the light straight down. A value of
        // 0.75 gives xRot 0, and 0.25 gives 180.
        float angle = (timeValue - 0.5f) * 360f;
        float xRot = -(angle + (-90f));
        directionalLight.transform.rotation = Quaternion.Euler(xRot, 0f, 0f);
    }

    private void ApplyLight(bool state)
    {
        // The first call always forwards the state so the scene starts consistent. Later calls
        // forward only changes.
        if (!_hasAppliedInitialLight)
        {
            _hasAppliedInitialLight = true;
            _lastAppliedLightState = state;
            EnvironmentLightController.Instance?.SetLight(state);
            return;
        }

        if (state == _lastAppliedLightState) return;

        _lastAppliedLightState = state;
        EnvironmentLightController.Instance?.SetLight(state);
    }

    private static float ClockToNormalized(int hour, int minute, int second)
    {
        int totalSeconds = hour * 3600 + minute * 60 + second;
        return totalSeconds / (24f * 3600f);
    }
}
