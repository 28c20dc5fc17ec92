/*
 * Points a canvas at the active rig's camera: the hardware rig camera in VR mode, the desktop one
 * otherwise.
 */
using Fusion.XR.Shared.Desktop;
using UnityEngine;

public class RigCanvasTrigger : MonoBehaviour
{
    public Canvas canvas;
    public RigSelection rigSelection;
    public Camera desktopRigCamera;
    public Camera hardwareRigCamera;

    private void Start()
    {

    }
    public void OnSelectRig()
    {
        bool isVR = false;
        // Without a GlobalGameManager, isVR stays false and the desktop camera is used.
        if(GlobalGameManager.Instance != null)
        {
            isVR = GlobalGameManager.Instance.GameManager.IsVRMode;
        }
        canvas.worldCamera = isVR ? hardwareRigCamera : desktopRigCamera;
    }
}
