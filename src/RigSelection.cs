/*
 * On Start, and whenever SwitchToVR or SwitchToDesktop is called, turns on one of two serialized
 * rigs and turns off the other. It then writes the mode and the chosen rig into the GameManager
 * and raises onRigSelected. Start reuses the GameManager's current IsVRMode.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Fusion.XR.Shared.Desktop
{
    /// <summary>
    /// Switches between the desktop rig and the VR rig and tells GameManager which one is active.
    /// </summary>
    public class RigSelection : MonoBehaviour
    {
        [SerializeField] private RigSource desktopRig;
        [SerializeField] private RigSource vrRig;

        public UnityEvent onRigSelected = new UnityEvent();

        private void Start()
        {
            SelectRig(GlobalGameManager.Instance.GameManager.IsVRMode);
        }

        public void SwitchToVR() => SelectRig(true);

        public void SwitchToDesktop() => SelectRig(false);

        private void SelectRig(bool vr)
        {
            if (vrRig != null) vrRig.gameObject.SetActive(vr);
            if (desktopRig != null) desktopRig.gameObject.SetActive(!vr);

            GameManager gameManager = GlobalGameManager.Instance.GameManager;
            gameManager.IsVRMode = vr;
            // If the chosen rig field is unassigned, ActiveRig becomes null.
            gameManager.ActiveRig = vr ? vrRig : desktopRig;
            onRigSelected.Invoke();
        }
    }
}
