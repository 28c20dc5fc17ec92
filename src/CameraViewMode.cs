namespace Fusion.XR.Shared.Desktop
{
    /// <summary>
    /// The desktop camera's view: first person (FPS) or third person (TPS).
    /// </summary>
    public enum CameraViewMode
    {
        FPS,
        TPS
    }
}
