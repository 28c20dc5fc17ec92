/*
 * Friends-list variant of the friend panel controller. It wires the selected friend's message and
 * remove buttons. Message opens a private chat with that friend if they are a networked player in
 * this session. Remove deletes the friend through the API and then refreshes the list.
 */
using UnityEngine;
using UnityEngine.UI;
public class ShowFriendsUIDataController : FriendUIDataControllerBase
{
    [SerializeField] private Button sendMessageButton;   
    [SerializeField] private Button removeFriendButton;  
    protected override APICall.FriendListType FriendListType => APICall.FriendListType.Friends;
    void Start()
    {
        // This Start hides the base one, so base.Start is called explicitly to keep its setup.
        base.Start();
        sendMessageButton.onClick.AddListener(SendMessage);
        removeFriendButton.onClick.AddListener(RemoveFriend);
    }
    private void SendMessage()
    {
        OpenPrivateChatByUserId(ActiveFriendDataProperty.UserID);
    }
    private void RemoveFriend()
    {
        FriendPanelController.Instance.ToggleLoaderForeground(true); 
        string friendUserId = ActiveFriendDataProperty.UserID;
        GlobalGameManager.Instance.APICall.RemoveFriend(friendUserId,
            onSuccess: response =>
            {
                Debug.Log(response);
                // Refreshes the list, then switches the removed friend's card off and disables the
                // action buttons.
                LoadFriends();
                (ActiveFriendDataProperty as DisplayFriendDataProperty).ChangeState(false);
                SetButtonControlState(false);
            },
            onError: error =>
            {
                Debug.LogError(error);
                // A null error is passed on as an empty string.
                FriendPanelController.Instance.ToggleLoaderForeground(false, error??"");             
            }

            );
    }
    public void OpenPrivateChatByUserId(string friendUserId)
    {
        // The first scene player with a matching UserID gets the chat; if none matches, only a
        // warning is logged.
        var players = FindObjectsByType<NetworkedPlayer>(FindObjectsSortMode.None);
        foreach (var player in players)
        {
            if (player.UserID == friendUserId)
            {
                NetworkChatUI.Instance.OpenPrivateChat(player);
                return;
            }
        }

        Debug.LogWarning("Friend is not in this session: " + friendUserId);
    }
}
