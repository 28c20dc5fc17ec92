// Stand-in for Photon Voice (Photon.Voice, Photon.Voice.Unity, a voice chat SDK): a recorder that keeps what it was told; no audio.
using System;
using UnityEngine;

namespace Photon.Voice
{
    public struct DeviceInfo : IEquatable<DeviceInfo>
    {
        public string Name { get; }
        public DeviceInfo(string name) { Name = name; }
        public bool Equals(DeviceInfo o) => Name == o.Name;
        public override bool Equals(object o) => o is DeviceInfo d && Equals(d);
        public override int GetHashCode() => HashCode.Combine(Name);
        public static bool operator ==(DeviceInfo a, DeviceInfo b) => a.Equals(b);
        public static bool operator !=(DeviceInfo a, DeviceInfo b) => !a.Equals(b);
        public override string ToString() => Name;
    }
}

namespace Photon.Voice.Unity
{
    public class Recorder : MonoBehaviour, IHostDescribable
    {
        [SerializeField] bool transmitEnabled = true;
        [SerializeField] bool recordingEnabled = true;
        [SerializeField] DeviceInfo microphoneDevice = new DeviceInfo("[Default]");

        public bool TransmitEnabled { get => transmitEnabled; set => transmitEnabled = value; }
        public DeviceInfo MicrophoneDevice { get => microphoneDevice; set { if (microphoneDevice != value) { microphoneDevice = value; Restart(); } } }
        public bool IsRecording { get; private set; }
        public int RestartCount { get; private set; }

        void Start() { if (recordingEnabled) IsRecording = true; }
        void Restart() { if (IsRecording) RestartRecording(); }

        public void RestartRecording(bool force = false)
        {
            if (!IsRecording && !force) return;
            RestartCount++;
            // Restarting only counts the restart and copies recordingEnabled into IsRecording; no
            // microphone capture is stopped or started, unlike the real Recorder.
            IsRecording = recordingEnabled;
        }

        public string HostDescribe() => $"recorder '{microphoneDevice.Name}'" + (transmitEnabled ? "" : " [muted]") + $" restarts {RestartCount}";
    }
}
