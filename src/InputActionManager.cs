using UnityEngine.InputSystem;

/// <summary>
/// The game-wide input actions, enabled for the platform that asks for them.
/// </summary>
public class InputActionManager
{
    public InputAction ToggleCameraViewAction { get; } = new InputAction("ToggleCameraView", InputActionType.Button, "<Keyboard>/v");

    public void GlobalInputAction(PlatformController platform)
    {
        if (platform == PlatformController.Desktop)
            ToggleCameraViewAction.Enable();
        else
            ToggleCameraViewAction.Disable();
    }
}
