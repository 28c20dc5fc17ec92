// Stand-in for Photon Voice (Photon.Voice, Photon.Voice.Unity, a voice chat SDK): a recorder that keeps what it was told; no audio.
using System;
using UnityEngine;

namespace Photon.Voice
{
    public struct DeviceInfo : IEquatable<DeviceInfo>
    {
        public static readonly DeviceInfo Default = new DeviceInfo(true);
        readonly bool useStringID;
        public int IDInt { get; }
        public string IDString { get; }
        public string Name { get; }
        public bool IsDefault { get; }
        DeviceInfo(bool isDefault) { IsDefault = isDefault; IDInt = 0; IDString = ""; Name = "[Default]"; useStringID = false; }
        public DeviceInfo(string id, string name) { IDInt = 0; IDString = id; Name = name; IsDefault = false; useStringID = true; }
        public DeviceInfo(string name) : this(name, name) { }
        public bool Equals(DeviceInfo o) => IsDefault == o.IsDefault && IDInt == o.IDInt && IDString == o.IDString && Name == o.Name;
        public override bool Equals(object o) => o is DeviceInfo d && Equals(d);
        public override int GetHashCode() => HashCode.Combine(IsDefault, IDInt, IDString, Name);
        public static bool operator ==(DeviceInfo a, DeviceInfo b) => a.Equals(b);
        public static bool operator !=(DeviceInfo a, DeviceInfo b) => !a.Equals(b);
        public override string ToString() => IsDefault ? "[Default]" : useStringID ? $"{Name} ({IDString})" : $"{Name} ({IDInt})";
    }
}

namespace Photon.Voice.Unity
{
    public class Recorder : MonoBehaviour, IHostDescribable
    {
        public enum MicType { Unity, Photon }

        [SerializeField] bool transmitEnabled = true;
        [SerializeField] bool recordingEnabled = true;
        [SerializeField] MicType microphoneType = MicType.Unity;
        [SerializeField] bool debugEchoMode;
        [SerializeField] bool voiceDetection;
        [SerializeField] float voiceDetectionThreshold = 0.01f;
        [SerializeField] DeviceInfo microphoneDevice = DeviceInfo.Default;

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
            IsRecording = recordingEnabled;
        }

        public string HostDescribe() => $"recorder '{microphoneDevice.Name}'" + (transmitEnabled ? "" : " [muted]") + $" restarts {RestartCount}";
    }
}
