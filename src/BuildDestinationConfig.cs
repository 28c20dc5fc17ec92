using UnityEngine;

/// <summary>
/// Carries the destination chosen in the menu to the wardrobe, which destroys it once it has read it.
/// </summary>
public class BuildDestinationConfig : MonoBehaviour
{
    public static BuildDestinationConfig Instance { get; private set; }

    public SceneLabelsData sceneLabelsData;

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
    }
}
