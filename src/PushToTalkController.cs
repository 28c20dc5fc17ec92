/*
 * Keeps one scene-wide instance, set in Awake, that passes mute, microphone-device and restart
 * requests on to its serialized Photon Voice Recorder; each call does nothing while no Recorder is
 * assigned.
 */
using Photon.Voice;
using Photon.Voice.Unity;
using UnityEngine;

/// <summary>
/// Controls the player's voice recorder: mute and the microphone device.
/// </summary>
public class PushToTalkController : MonoBehaviour
{
    public static PushToTalkController Instance { get; private set; }

    [SerializeField] private Recorder recorder;

    public Recorder Recorder => recorder;

    private void Awake()
    {
        // If a second controller wakes later, it overwrites Instance, so the last one to wake
        // wins.
        Instance = this;
    }

    public void SetMute(bool isMuted)
    {
        if (recorder != null)
            recorder.TransmitEnabled = !isMuted;
    }

    public void SetMicrophoneDevice(DeviceInfo device)
    {
        if (recorder != null)
            recorder.MicrophoneDevice = device;
    }

    public void ResetRecording()
    {
        if (recorder != null)
            recorder.RestartRecording();
    }
}
