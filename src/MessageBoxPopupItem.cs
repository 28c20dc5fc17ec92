/*
 * A reusable dialog whose methods each return the item so calls can be chained after Show. Show
 * resets the buttons, fills the title and body, shows a single Ok button and clears the cancel
 * listeners. Clicking a shown button runs its callback and then Close, which hides the container
 * and removes every button listener, so handlers from one showing do not carry over to the next.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System;

public class MessageBoxPopupItem : MonoBehaviour
{
    [SerializeField] GameObject container;
    [SerializeField] TextMeshProUGUI titleText;
    [SerializeField] TextMeshProUGUI bodyText;
    [SerializeField] TextMeshProUGUI yesOkButtonText;
    [SerializeField] TextMeshProUGUI noButtonText;
    [SerializeField] Button yesOkButton;
    [SerializeField] Button noButton;
    [SerializeField] Button cancelButton;
    [SerializeField] GameObject buttonsGroup;


    public bool IsLoadingPopup { get; private set; }


    public MessageBoxPopupItem Show(string body, string title = "Notice")
    {
        // Clearing the buttons first also clears IsLoadingPopup, so a former loading item shown
        // again is treated as an ordinary message.
        HideAllButtons();
        container.SetActive(true);
        titleText.text = title;
        bodyText.text = body;
        ShowYesOk();
        SetAsCancellable(false);
        return this;
    }

    /// <summary>
    /// Hides the whole button group and sets the flag that MessageBoxPopup.HideLoadingPopups checks
    /// when closing loading items; a later ShowButton call turns the group back on.
    /// </summary>
    public MessageBoxPopupItem ShowAsLoadingPopup()
    {
        IsLoadingPopup = true;
        buttonsGroup.SetActive(false);
        return this;
    }
    

    public MessageBoxPopupItem HideAllButtons()
    {
        IsLoadingPopup = false;
        yesOkButton.gameObject.SetActive(false);
        noButton.gameObject.SetActive(false);
        return this;
    }

    public MessageBoxPopupItem ShowYesOk(string buttonText = "Ok", Action onClick = null)
    {
        return ShowButton(yesOkButton, yesOkButtonText, buttonText, onClick);
    }

    public MessageBoxPopupItem ShowNo(string buttonText = "No", Action onClick = null)
    {
        return ShowButton(noButton, noButtonText, buttonText, onClick);
    }

    public MessageBoxPopupItem ShowButton(Button button, TextMeshProUGUI buttonText, string text, Action onClick)
    {
        buttonsGroup.SetActive(true);
        buttonText.text = text;
        button.gameObject.SetActive(true);
        // The callback may be null; Close runs after it and removes this listener along with the
        // others.
        button.onClick.AddListener(() => {
            onClick?.Invoke();
            Close();
        });
        return this;
    }

    public MessageBoxPopupItem SetAsCancellable(bool value)
    {
        if (value)
            cancelButton.onClick.AddListener(Close);
        else
            cancelButton.onClick.RemoveAllListeners();
        return this;
    }

    public void Close()
    {
        container.SetActive(false);
        yesOkButton.onClick.RemoveAllListeners();
        noButton.onClick.RemoveAllListeners();
        cancelButton.onClick.RemoveAllListeners();
    }
}
