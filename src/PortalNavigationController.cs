using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;

/// <summary>
/// A portal that takes the player who enters it to its destination scenes through the loading scene.
/// </summary>
public class PortalNavigationController : MonoBehaviour
{
    [SerializeField] private DestinationSettings destination;
    [SerializeField] private string loadingSceneName = "LoadingScreenSceneVR";

    private List<string> destinationScenes;

    /// <summary>
    /// Opens the portal to the scenes; it closes after lifetimeSeconds if nobody enters.
    /// </summary>
    public void InstancePortal(float lifetimeSeconds, List<string> scenes)
    {
        destinationScenes = scenes;
        Destroy(gameObject, lifetimeSeconds);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (destinationScenes == null || !other.CompareTag("Player"))
            return;

        destination.DestinationScenes(destinationScenes);
        destinationScenes = null;
        Addressables.LoadSceneAsync(loadingSceneName);
    }
}
