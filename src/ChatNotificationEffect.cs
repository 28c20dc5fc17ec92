using UnityEngine;

/// <summary>
/// Plays the sound that tells the player a private message arrived.
/// </summary>
public class ChatNotificationEffect : MonoBehaviour
{
    [SerializeField] private AudioSource audioSource;
    [SerializeField] private AudioClip notificationClip;

    public void PlayNotification()
    {
        if (audioSource != null && notificationClip != null)
            audioSource.PlayOneShot(notificationClip);
    }
}
