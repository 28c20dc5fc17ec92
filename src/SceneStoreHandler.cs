using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.SceneManagement;
using System.Threading.Tasks;
using System.Linq;

public class SceneStoreHandler : MonoBehaviour
{
    public static SceneStoreHandler Instance { get; private set; }
    AsyncOperationHandle<SceneInstance>? _additiveHandle;

    void Awake()
    {
        if (Instance != null && Instance != this) { Destroy(gameObject); return; }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public async Task LoadAndStripAdditiveIfAny(string additiveKey)
    {
        if (string.IsNullOrWhiteSpace(additiveKey)) return;
        // Only one additive scene is tracked; a second key is ignored until the first is unloaded.
        if (HasAdditiveLoaded) return;

        var handle = Addressables.LoadSceneAsync(additiveKey, LoadSceneMode.Additive);
        await handle.Task;

        var additiveScene = handle.Result.Scene;

        // 1) Find whitelisted items in the additive
        var whitelisted = FindObjectsByType<KeepThisGOController>(FindObjectsSortMode.None)
                            .Where(k => k != null && k.gameObject.scene == additiveScene)
                            .ToList();

        if (whitelisted.Count == 0)
        {
            // Nothing to keep → keep the additive scene as loaded and apply lighting
            EnvironmentLightController.Instance?.RegisterFromScene(additiveScene, true);
            if (DayAndNightController.Instance != null)
                EnvironmentLightController.Instance?.SetLight(DayAndNightController.Instance.CurrentLightState);


            _additiveHandle = handle;
            return;
        }

        // 2) Collect unique roots of whitelisted objects (a kept object under another kept one stays
        //    in its parent)
        var keepRoots = whitelisted
                        .Select(k => k.gameObject)
                        .Distinct()
                        .Where(go => go != null)
                        .Where(go => go.transform.parent == null || go.transform.parent.GetComponentInParent<KeepThisGOController>() == null)
                        .ToList();

        // 3) Create a holder inside the additive scene to receive the kept roots
        var holder = new GameObject("__KEEP_ONLY__");
        // The holder would otherwise be created in the active scene and would not be unloaded with
        // the additive scene.
        SceneManager.MoveGameObjectToScene(holder, additiveScene); // ensure holder is in the additive scene

        // Reparent kept roots under holder (but keep the additive scene as their scene)
        // Note: reparent AFTER creating the holder.
        foreach (var go in keepRoots)
        {
            // Optional: break any link with whatever parent they had (could be outside)
            go.transform.SetParent(null, true);   // detach if needed
            // World position is kept while reparenting, so kept objects do not move.
            go.transform.SetParent(holder.transform, true);
        }

        // 4) Destroy everything else that still belongs to the additive scene (non-kept)
        var roots = additiveScene.GetRootGameObjects();
        foreach (var go in roots)
        {
            // Every other root is destroyed, including old parents now left empty by the
            // reparenting above.
            if (go == holder) continue;
            Destroy(go);
        }

        // 5) Purge scene-level render/audio/camera/lights from the additive scene (safety)
        PurgeSceneRenderStuff(additiveScene);

        // Tell the env controller to learn from this additive scene (with replacement)
        EnvironmentLightController.Instance?.RegisterFromScene(additiveScene, true);
        if (DayAndNightController.Instance != null)
            EnvironmentLightController.Instance?.SetLight(DayAndNightController.Instance.CurrentLightState);

        // Track handle so we can unload it later
        _additiveHandle = handle;
    }

    public async Task UnloadAdditiveIfLoaded()
    {
        if (!HasAdditiveLoaded) return;
        // The handle is cleared only after the unload finishes; a second call made during the
        // await unloads the same handle twice.
        await Addressables.UnloadSceneAsync(_additiveHandle.Value, true).Task;
        _additiveHandle = null;
    }

    public bool HasAdditiveLoaded => _additiveHandle.HasValue && _additiveHandle.Value.IsValid();


    static void PurgeSceneRenderStuff(Scene scene)
    {
        foreach (var cam in FindObjectsByType<Camera>(FindObjectsSortMode.None))
            if (cam && cam.gameObject.scene == scene) Destroy(cam.gameObject);

        foreach (var al in FindObjectsByType<AudioListener>(FindObjectsSortMode.None))
            if (al && al.gameObject.scene == scene) Destroy(al.gameObject);

        foreach (var light in FindObjectsByType<Light>(FindObjectsSortMode.None))
            if (light && light.gameObject.scene == scene) Destroy(light.gameObject);
    }
}
