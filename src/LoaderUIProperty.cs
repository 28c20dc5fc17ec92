using System.Collections;
using TMPro;
using UnityEngine;

/// <summary>
/// The friends app's loader: a spinner while a call runs, then the server's message for a moment.
/// </summary>
public class LoaderUIProperty : MonoBehaviour
{
    [SerializeField] private GameObject loaderIcon;
    [SerializeField] private TextMeshProUGUI notificationText;
    [SerializeField] private float notificationDuration = 2f;

    private void OnEnable()
    {
        if (loaderIcon != null) loaderIcon.SetActive(true);
        if (notificationText != null) notificationText.text = string.Empty;
    }

    /// <summary>
    /// Hides the loader at once when there is no message; otherwise shows the message, then hides.
    /// </summary>
    public void CallNotification(string message)
    {
        if (string.IsNullOrWhiteSpace(message))
        {
            gameObject.SetActive(false);
            return;
        }

        gameObject.SetActive(true);
        if (loaderIcon != null) loaderIcon.SetActive(false);
        if (notificationText != null) notificationText.text = message;
        StopAllCoroutines();
        StartCoroutine(HideAfterDelay());
    }

    private IEnumerator HideAfterDelay()
    {
        yield return new WaitForSeconds(notificationDuration);
        gameObject.SetActive(false);
    }
}
