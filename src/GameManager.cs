using Fusion.XR.Shared.Desktop;

/// <summary>
/// Which rig the player uses: the VR (hardware) rig or the desktop rig. Set by RigSelection.
/// </summary>
public class GameManager
{
    public bool IsVRMode { get; set; }
    public RigSource ActiveRig { get; set; }
}
