/*
 * Tab button for one chat: Setup records the chat ID and display name, shows the name and icon,
 * and sends clicks to a callback with the chat ID. The other two methods toggle the highlight and
 * unread marker objects.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class NetworkChatTabButton : MonoBehaviour
{
    [Header("Data")]
    [SerializeField] private string chatID;
    [SerializeField] private string chatOwnerName;

    [Header("Object References")]
    [SerializeField] private Button button;
    [SerializeField] private Image iconImage;
    [SerializeField] private TMP_Text nameText;
    [SerializeField] private GameObject highlightImage;
    [SerializeField] private GameObject unreadRedIcon;

    public void Setup(string chatId, string displayName, Sprite icon, Action<string> onClick)
    {
        chatID = chatId;
        chatOwnerName = displayName;

        if (nameText != null)
        {
            nameText.text = chatOwnerName;
        }

        if (iconImage != null)
        {
            iconImage.sprite = icon;
            // The icon object is hidden when no sprite is given, so a null icon leaves no empty
            // image behind.
            iconImage.gameObject.SetActive(icon != null);
        }

        button.onClick.RemoveAllListeners();
        // The lambda reads the chatID field when clicked and tolerates a null callback.
        button.onClick.AddListener(() => onClick?.Invoke(chatID));
    }

    public void SetActiveHighlight(bool active)
    {
        if (highlightImage != null)
        {
            highlightImage.SetActive(active);
        }
    }

    public void SetUnread(bool unread)
    {
        if (unreadRedIcon != null)
        {
            unreadRedIcon.SetActive(unread);
        }
    }
}
