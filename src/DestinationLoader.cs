using UnityEngine;

/// <summary>
/// The loading scene's component: takes the destination scenes from DestinationSettings, loads the
/// first with its session and then the second one additively.
/// </summary>
public class DestinationLoader : MonoBehaviour
{
    [SerializeField] private DestinationSettings destination;

    private async void Start()
    {
        var scenes = destination.Scenes;
        if (scenes == null || scenes.Count == 0 || string.IsNullOrWhiteSpace(scenes[0]))
        {
            Debug.LogError("[DestinationLoader] No destination scene to load.");
            return;
        }

        string sceneName = scenes[0];
        string additiveSceneName = scenes.Count > 1 ? scenes[1] : null;
        string sessionName = GlobalGameManager.Instance.SessionDataSettings.FindSessionNameBySceneName(sceneName);

        await SceneStoreHandler.Instance.UnloadAdditiveIfLoaded();
        await SceneSessionManager.Instance.LoadScene(sceneName, sessionName);
        await SceneStoreHandler.Instance.LoadAndStripAdditiveIfAny(additiveSceneName);
    }
}
