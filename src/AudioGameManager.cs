using UnityEngine;

/// <summary>
/// Plays the game's sound effects.
/// </summary>
public class AudioGameManager : MonoBehaviour
{
    public static AudioGameManager Instance { get; private set; }

    [SerializeField] private AudioSource sfxSource;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Plays the clip on the given source, or on the game's effect source when none is given.
    /// </summary>
    public void PlayOneShotSFX(Transform origin, AudioClip clip, AudioSource source = null)
    {
        AudioSource target = source != null ? source : sfxSource;
        if (clip == null || target == null)
            return;

        target.PlayOneShot(clip);
    }
}
