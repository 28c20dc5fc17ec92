// Stand-in for Photon Fusion's SimulationBehaviour, NetworkBehaviour and NetworkObject: plain components driven by the stand-in NetworkRunner.
using System.Collections.Generic;
using UnityEngine;

namespace Fusion
{
    public abstract class SimulationBehaviour : MonoBehaviour
    {
        public NetworkRunner Runner { get; internal set; }
        public virtual void FixedUpdateNetwork() { }
        public virtual void Render() { }
    }

    public abstract class NetworkBehaviour : SimulationBehaviour
    {
        public NetworkObject Object { get; internal set; }
        public bool HasStateAuthority => Object != null && Object.HasStateAuthority;
        public bool HasInputAuthority => Object != null && Object.HasInputAuthority;
        public PlayerRef InputAuthority => Object != null ? Object.InputAuthority : PlayerRef.None;
        public virtual void Spawned() { }
        public virtual void Despawned(NetworkRunner runner, bool hasState) { }
    }

    [DisallowMultipleComponent]
    public sealed class NetworkObject : MonoBehaviour
    {
        internal readonly List<NetworkBehaviour> Behaviours = new List<NetworkBehaviour>();
        public NetworkRunner Runner { get; internal set; }
        public NetworkId Id { get; internal set; }
        public PlayerRef StateAuthority { get; internal set; }
        public PlayerRef InputAuthority { get; internal set; }
        public bool IsValid => Runner != null && Id.IsValid;
        public bool HasStateAuthority => IsValid && !StateAuthority.IsNone && StateAuthority == Runner.LocalPlayer;
        public bool HasInputAuthority => IsValid && !InputAuthority.IsNone && InputAuthority == Runner.LocalPlayer;
        public bool IsProxy => IsValid && !HasStateAuthority && !HasInputAuthority;

        private void OnDestroy()
        {
            if (Runner != null && Id.IsValid) Runner.OnObjectDestroyed(this);
        }
    }
}
