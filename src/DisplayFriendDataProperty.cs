/*
 * Shows or hides a friend entry's avatar and detail panels together from one flag.
 */
using UnityEngine;

public class DisplayFriendDataProperty : FriendDataPropertyBase
{
    [SerializeField] private GameObject avatarPanel;
    [SerializeField] private GameObject detailPanel;

    public void ChangeState(bool hasValue)
    {
        avatarPanel.SetActive(hasValue);
        detailPanel.SetActive(hasValue);
    }
}
