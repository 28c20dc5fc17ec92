/*
 * Friend list entry that forwards clicks on its own Button to the owning list controller, which
 * copies its data into the detail view.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectableFriendDataProperty : FriendDataPropertyBase
{
    Button button;
    void Awake()
    {
        button = GetComponent<Button>();
    }

    void OnEnable()
    {
        if (button != null)
        {
            // Awake runs before the first OnEnable, so the button is already cached; the listener
            // is added and removed with the enabled state.
            button.onClick.AddListener(OnClickButton);
        }
    }

    void OnDisable()
    {
        if (button != null)
        {
            button.onClick.RemoveListener(OnClickButton);
        }
    }

    void OnClickButton()
    {
        if (friendUIDataController != null)
        {
            friendUIDataController.SetActiveInfoData(this);
        }
    }
}
