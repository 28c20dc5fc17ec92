// Stand-in for Photon Fusion XR Shared's rig classes (Fusion.XR.Shared.Rig): the local hardware rig and the networked rig that follows it.
using System.Collections;
using UnityEngine;

namespace Fusion.XR.Shared.Rig
{
    public class HardwareHeadset : MonoBehaviour { }
    public class HardwareHand : MonoBehaviour { }

    public class HardwareRig : MonoBehaviour
    {
        public HardwareHand leftHand;
        public HardwareHand rightHand;
        public HardwareHeadset headset;
        public float fadeDuration = 0.2f;

        /// <summary>
        /// This only waits for about twice fadeDuration plus one frame, and no view is faded.
        /// Fusion XR Shared's rig fades the camera out and back in.
        /// </summary>
        public IEnumerator FadedCameraViewSwitch()
        {
            for (float t = 0; t < fadeDuration; t += Time.deltaTime) { yield return null; }
            yield return null;
            for (float t = 0; t < fadeDuration; t += Time.deltaTime) { yield return null; }
        }
    }

    public class NetworkHeadset : NetworkBehaviour { }
    public class NetworkHand : NetworkBehaviour { }

    public class NetworkRig : NetworkBehaviour
    {
        public NetworkHand leftHand;
        public NetworkHand rightHand;
        public NetworkHeadset headset;
        public HardwareRig hardwareRig;
        public bool IsLocalNetworkRig => Object != null && Object.HasInputAuthority;

        public override void Spawned()
        {
            if (IsLocalNetworkRig && hardwareRig == null) hardwareRig = FindObjectOfType<HardwareRig>();
        }

        public override void FixedUpdateNetwork()
        {
            if (!IsLocalNetworkRig || hardwareRig == null) return;
            Follow(this, hardwareRig);
            Follow(headset, hardwareRig.headset);
            Follow(leftHand, hardwareRig.leftHand);
            Follow(rightHand, hardwareRig.rightHand);
        }

        private static void Follow(Component network, Component hardware)
        {
            if (network == null || hardware == null) return;
            network.transform.position = hardware.transform.position;
            network.transform.rotation = hardware.transform.rotation;
        }
    }
}
