/*
 * Passes the footstep clip, the footstep source and its own transform to
 * AudioGameManager.Instance, and does nothing when that instance is null.
 */
using UnityEngine;

public class PlayerAudioController : MonoBehaviour
{
    [SerializeField] AudioSource FootstepSource;

    [SerializeField] AudioClip footStepClip;

    public void PlayFootstep()
    {
        if (AudioGameManager.Instance != null)
        {
            AudioGameManager.Instance.PlayOneShotSFX(transform, footStepClip, FootstepSource);
        }
    }

}
