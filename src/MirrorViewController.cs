using UnityEngine;

/// <summary>
/// Turns the mirror camera to mirror the main camera's view direction; position is not changed
/// here.
/// </summary>
public class MirrorViewController : MonoBehaviour
{
    public Camera mainCamera;
    public Camera mirrorCamera;

    private void LateUpdate()
    {
        if (mainCamera == null || mirrorCamera == null) return;

        // The mirror faces along its negative forward axis.
        Vector3 mirrorNormal = -transform.forward; // The mirror's normal direction

        // Reflect the camera's forward and up vectors across the mirror surface
        Vector3 reflectedDirection = Vector3.Reflect(mainCamera.transform.forward, mirrorNormal);
        // The up vector is reflected as well, so LookRotation keeps the mirrored roll.
        Vector3 reflectedUp = Vector3.Reflect(mainCamera.transform.up, mirrorNormal);

        // Set the mirror camera rotation
        mirrorCamera.transform.rotation = Quaternion.LookRotation(reflectedDirection, reflectedUp);

        // Match the field of view
        mirrorCamera.fieldOfView = mainCamera.fieldOfView;
    }
}
