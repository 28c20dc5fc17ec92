using UnityEngine;

/// <summary>
/// Marks a rig the player can use (desktop or VR headset) and its right hand.
/// </summary>
public class RigSource : MonoBehaviour
{
    public enum RigSourceType
    {
        Desktop,
        MetaXR
    }

    public RigSourceType rigSourceType;
    public Transform rightHandTarget;
}
