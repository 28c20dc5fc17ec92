/// <summary>
/// The two platforms the game runs on: desktop and VR.
/// </summary>
public enum PlatformController
{
    Desktop,
    VR
}
