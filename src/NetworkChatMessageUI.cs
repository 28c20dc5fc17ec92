/*
 * Renders one chat entry by turning on either the local player's panel or the other player's
 * panel. It then fills that panel's text and its optional icon.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class NetworkChatMessageUI : MonoBehaviour
{

    [Header("Other Player UI")]
    [SerializeField] private GameObject otherPlayerPanel;
    [SerializeField] private Image otherPlayerIcon;
    [SerializeField] private TMP_Text otherPlayerMessageText;

    [Header("Main Player UI")]
    [SerializeField] private GameObject mainPlayerPanel;
    [SerializeField] private Image mainPlayerIcon;
    [SerializeField] private TMP_Text mainPlayerMessageText;

    public void Setup(string playerName, string message, Sprite profilePicture, bool isMine)
    {
        // Exactly one of the two panels ends up active.
        otherPlayerPanel.SetActive(!isMine);
        mainPlayerPanel.SetActive(isMine);

        // TMP rich text bolds the name: for name "P1" and message "hi" the text becomes
        // "<b>P1</b>: hi".
        string formattedMessage = $"<b>{playerName}</b>: {message}";

        if (isMine)
        {
            mainPlayerMessageText.text = formattedMessage;

            // Icons are optional and are skipped when unassigned; the panels and text fields have
            // no null check.
            if (mainPlayerIcon != null)
                mainPlayerIcon.sprite = profilePicture;
        }
        else
        {
            otherPlayerMessageText.text = formattedMessage;

            if (otherPlayerIcon != null)
                otherPlayerIcon.sprite = profilePicture;
        }
    }
}
