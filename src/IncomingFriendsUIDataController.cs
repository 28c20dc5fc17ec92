/*
 * Incoming-request list that adds accept and reject actions for the selected request. Both actions
 * take the request id from the detail entry and show the loader. On success they reload the list,
 * hide the detail panels and lock the action buttons again. On failure they pass the error to the
 * loader and keep the current selection.
 */
using UnityEngine;
using UnityEngine.UI;

public class IncomingFriendsUIDataController : FriendUIDataControllerBase
{
    protected override APICall.FriendListType FriendListType
    {
        get
        {
            return APICall.FriendListType.Incoming;
        }
    }
    [SerializeField] private Button acceptButton;
    [SerializeField] private Button rejectButton;

    void Start()
    {
        // Calls the base Start explicitly, so the paging buttons are wired and the action buttons
        // start locked.
        base.Start();
        acceptButton.onClick.AddListener(AcceptFriend);
        rejectButton.onClick.AddListener(RejectFriend);
    }

    void AcceptFriend()
    {
        FriendPanelController.Instance.ToggleLoaderForeground(true);
        // The id comes from the detail entry, so a request must have been selected through
        // SetActiveInfoData first.
        string requestId = ActiveFriendDataProperty.RequestId;
        GlobalGameManager.Instance.APICall.AcceptFriendRequest(
            requestId,
                response =>
                {
                    Debug.Log(response);
                    // LoadFriends reopens the loader and closes it itself when the reload
                    // finishes.
                    LoadFriends();
                    (ActiveFriendDataProperty as DisplayFriendDataProperty).ChangeState(false);
                    SetButtonControlState(false);
                },
                error =>
                {
                    Debug.LogError(error);
                    FriendPanelController.Instance.ToggleLoaderForeground(false, error ?? "");
                }
        );
    }
    void RejectFriend()
    {
        FriendPanelController.Instance.ToggleLoaderForeground(true);
        string requestId = ActiveFriendDataProperty.RequestId;
        GlobalGameManager.Instance.APICall.RejectFriend(
            requestId,
                response =>
                {
                    Debug.Log(response);
                    LoadFriends();
                    (ActiveFriendDataProperty as DisplayFriendDataProperty).ChangeState(false);
                    SetButtonControlState(false);
                },
                error =>
                {
                    Debug.LogError(error);
                    FriendPanelController.Instance.ToggleLoaderForeground(false, error ?? "");

                }
        );
    }
}
