/*
 * Each frame after other updates, turns this object so its forward axis points away from the main
 * camera, keeping world-space UI readable; each lock flag keeps that axis at its current angle.
 */
using UnityEngine;

public class BillboardUI : MonoBehaviour
{
    public static BillboardUI Instance;
    [Header("Target (optional)")]
    public Transform target;

    [Header("Settings")]
    public bool lockX;
    public bool lockY;
    public bool lockZ;

    void Awake()
    {
        Instance = this;
    }

    void LateUpdate()
    {
        // The target is re-read from Camera.main every frame, so an inspector-assigned target is
        // replaced whenever a main camera exists.
        SetTarget();
        if (target == null) return;

        var forward = transform.position - target.position;
        var rotation = Quaternion.LookRotation(forward);
        var euler = rotation.eulerAngles;

        if (lockX) euler.x = transform.eulerAngles.x;
        if (lockY) euler.y = transform.eulerAngles.y;
        if (lockZ) euler.z = transform.eulerAngles.z;

        transform.rotation = Quaternion.Euler(euler);
    }

    public void SetTarget()
    {
        if (Camera.main == null) return;
        target = Camera.main.transform;
    }
}
