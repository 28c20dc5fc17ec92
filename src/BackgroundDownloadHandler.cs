using UnityEngine;

/// <summary>
/// Runs downloads in the background while the player is in a scene; leaving the scene cancels them.
/// </summary>
public class BackgroundDownloadHandler : MonoBehaviour
{
    public static BackgroundDownloadHandler Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    public void CancelBackgroundDownloads()
    {
        StopAllCoroutines();
    }
}
