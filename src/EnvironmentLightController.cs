/*
 * Keeps one persistent owner of environment lamps, tagged EnvironmentLight, and of reflection
 * probes collected from scenes as they load. A later instance passes its own scene to the first
 * through RegisterFromScene and then destroys itself. SetLight switches every lamp on or off and
 * re-renders the probes so reflections follow the lighting.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class EnvironmentLightController : MonoBehaviour
{
    [SerializeField] private GameObject[] lights;
    [SerializeField] private ReflectionProbe[] reflectionProbes;

    private const string ENV_LIGHT_TAG = "EnvironmentLight";

    public static EnvironmentLightController Instance { get; private set; }
    void Awake()
    {
        // A second instance hands its scene's lamps and probes to the first and destroys its whole
        // GameObject, so the first one survives across scene loads.
        if (Instance != null && Instance != this)
        {
            Instance.RegisterFromScene(gameObject.scene);
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void RegisterFromScene(Scene scene, bool includeInactive = true)
    {
        // Probes are rendered before the scene check as well, so even an invalid or unloaded scene
        // triggers one refresh.
        UpdateReflectionProbe();

        if (!scene.IsValid() || !scene.isLoaded)
            return;

        var roots = scene.GetRootGameObjects();

        // Находим лампы по тегу
        var foundByTag = roots
            .SelectMany(r => r.GetComponentsInChildren<Transform>(includeInactive))
            .Where(t => t != null && t.CompareTag(ENV_LIGHT_TAG))
            .Select(t => t.gameObject);

        var foundReflection = roots
               .SelectMany(r => r.GetComponentsInChildren<ReflectionProbe>(includeInactive));

        // Both queries are lazy and run here. Merging keeps earlier entries, drops duplicates and
        // destroyed objects, and may reorder the arrays.
        lights = MergeUnique(lights, foundByTag);
        reflectionProbes = MergeUnique(reflectionProbes, foundReflection);
        UpdateReflectionProbe();
    }

    public void SetLight(bool state)
    {
        UpdateReflectionProbe();

        _currentState = state;
        // A null lamp array is allowed, and destroyed lamps are skipped.
        if (lights != null)
            foreach (var light in lights)
                if (light) light.SetActive(state);


        UpdateReflectionProbe();
    }

    [ContextMenu("UpdateReflectionProbe")]
    public void UpdateReflectionProbe()
    {
        if (reflectionProbes == null)
            return;

        foreach (var probe in reflectionProbes)
            if (probe)
                probe.RenderProbe();
    }

    // ---------------- helpers ----------------

    private static T[] MergeUnique<T>(T[] existing, IEnumerable<T> add)
        where T : Object
    {
        // Unity's implicit bool check drops destroyed or missing objects, and the HashSet drops
        // repeats. The result order is not guaranteed to follow the inputs.
        var set = new HashSet<T>();

        if (existing != null)
            foreach (var e in existing)
                if (e) set.Add(e);

        if (add != null)
            foreach (var a in add)
                if (a) set.Add(a);

        return set.ToArray();
    }

    private bool _currentState;
    private void OnDestroy()
    {
        // Cleared only for the current instance, so a destroyed duplicate does not wipe the shared
        // reference.
        if (Instance == this)
            Instance = null;
    }

}
