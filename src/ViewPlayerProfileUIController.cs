/*
 * Shows a networked player's profile card and the friend actions that fit their relation to the
 * local user. SetPlayerData fills the card, then asks the friend API whether the player is a
 * friend and, if not, whether an outgoing request is pending. The answers pick the pre-friend
 * controls (add) or the post-friend controls (remove, message), or hide both while a request is
 * pending. Add and remove reload the matching list and pass SetButtonControlState as the callback,
 * so the buttons follow the server's answer.
 */
using UnityEngine;
using UnityEngine.UI;
using static APICall;

public class ViewPlayerProfileUIController : MonoBehaviour
{
    [SerializeField] private FriendDataPropertyBase activeFriendDataProperty;
    [SerializeField] private FriendDataPropertyBase curentFriendDataProperty;
    [Header("UI ButtonControls")]
    [SerializeField] private FriendButtonControl preFriendButtonControl; 
    [SerializeField] private FriendButtonControl postFriendButtonControl;
    private NetworkedPlayer currentActiveTargetPlayer;
    void Start()
    {
        // The pre-friend group needs at least one button and the post-friend group at least two,
        // in the order add; remove, message.
        preFriendButtonControl.SubButtons.FriendButton[0].onClick.AddListener(AddFriend);
        postFriendButtonControl.SubButtons.FriendButton[0].onClick.AddListener(RemoveFriend);
        postFriendButtonControl.SubButtons.FriendButton[1].onClick.AddListener(SendMessage);
    }
    private void OnEnable()
    {
        // Clearing the target means SetPlayerData must run after each enable before SendMessage
        // has a player to open.
        currentActiveTargetPlayer = null;
        postFriendButtonControl.ButtonControls.SetActive(false);
        preFriendButtonControl.ButtonControls.SetActive(false);
    }

    public void SetPlayerData(NetworkedPlayer player)
    {
        currentActiveTargetPlayer = player; 
        var friendProperty = activeFriendDataProperty;
        friendProperty.SetFriendData(player.UserID, null, player.PlayerName);



        if (!string.IsNullOrWhiteSpace(player.PlayerProfilePictureUrl.ToString()))
        {
            StartCoroutine(
                GlobalGameManager.Instance.APICall.LoadSpriteFromUrl(player.PlayerProfilePictureUrl.ToString(),
                    sprite =>
                    {
                        // The sprite arrives later from a coroutine, so it is used only while this
                        // player's card is still the one shown.
                        if (friendProperty != null && currentActiveTargetPlayer == player)
                        {
                            friendProperty.SetProfileSprite(sprite);
                        }
                    },
                    error => { Debug.LogError("Failed to load friend profile picture: " + error); }
                )
            );
        }

        if (friendProperty is DisplayFriendDataProperty displayFriendDataProperty) { displayFriendDataProperty.ChangeState(true); }

       // The check uses the active property's user id, and the property is stored for AddFriend
       // and RemoveFriend, so both fields refer to the same object after this call.
       CheckFriendState(friendProperty.UserID);
       curentFriendDataProperty = friendProperty;
    }

    private void CheckFriendState(string userId)
    {
        // Two requests in sequence: Friends first, then Outgoing only when the user is absent from
        // Friends. A friend shows the post controls, a pending request hides both groups, and
        // neither case shows the pre controls.
        LoadFriends(APICall.FriendListType.Friends, userId ,(bool isFriend, APICall.FriendListType type) =>
        {
            if (isFriend)
            {
                SetButtonControlState(true, APICall.FriendListType.Friends);
            }
            else
            {
                LoadFriends(APICall.FriendListType.Outgoing, userId, (bool requestPending, APICall.FriendListType outgoingType) =>
                {
                    SetButtonControlState(requestPending, APICall.FriendListType.Outgoing);                }
                );
            }
        });
    }
    
    public void SetButtonControlState(bool exists, APICall.FriendListType friendListType)
    {
        postFriendButtonControl.ButtonControls.SetActive(false);
        preFriendButtonControl.ButtonControls.SetActive(false);
        
        // Friends picks pre or post by exists; Outgoing shows pre only when no request exists; any
        // other list type leaves both groups hidden.
        if(friendListType == APICall.FriendListType.Friends)
        GetButtonControlState(exists, friendListType).SetActive(true);
        else if(friendListType == APICall.FriendListType.Outgoing)
        {
            preFriendButtonControl.ButtonControls.SetActive(!exists);
        }
    }
    
    /// <summary>
    /// Any list type other than Friends maps to the pre-friend controls.
    /// </summary>
    public GameObject GetButtonControlState(bool exists, APICall.FriendListType friendListType)
    {
        if (friendListType == APICall.FriendListType.Friends)
        {
            
            if (!exists)
            { return preFriendButtonControl.ButtonControls; }
            else
            { return postFriendButtonControl.ButtonControls; }
        }
        else
            return preFriendButtonControl.ButtonControls;
    }


    private void AddFriend()
    {
        FriendPanelController.Instance.ToggleLoaderForeground(true); 
        string friendUserId = curentFriendDataProperty.UserID;
        GlobalGameManager.Instance.APICall.SendFriendRequest(
            new APIModels.FriendRequestCreateRequest { ToId = friendUserId },
            response =>
            {
                Debug.Log(response);
                // Reloads outgoing requests, so a send that is found as pending hides the add
                // button.
                LoadFriends(APICall.FriendListType.Outgoing, friendUserId, SetButtonControlState); 
            },
            error =>
            {
                Debug.LogError(error);
                FriendPanelController.Instance.ToggleLoaderForeground(false,error);
            }
        );
    } 
    
    private void RemoveFriend()
    {
        FriendPanelController.Instance.ToggleLoaderForeground(true); 
        string friendUserId = curentFriendDataProperty.UserID;
        GlobalGameManager.Instance.APICall.RemoveFriend(friendUserId,
            onSuccess: response =>
            {
                Debug.Log(response);
               // Reloads the friends list; once the user is gone, the pre-friend controls with the
               // add button return, and outgoing requests are not checked here.
               LoadFriends(APICall.FriendListType.Friends, friendUserId, SetButtonControlState); 
            },
            onError: error =>
            {
                Debug.LogError(error);
                FriendPanelController.Instance.ToggleLoaderForeground(false,error);
            }

            );
    }


    private void LoadFriends(APICall.FriendListType friendListType, string userId, System.Action<bool, APICall.FriendListType> onResult)
    {
        // Without the manager or its APICall, the callback reports not found at once and no loader
        // is shown.
        if (GlobalGameManager.Instance == null || GlobalGameManager.Instance.APICall == null)
        {
            Debug.LogError("GlobalGameManager or APICall is missing.");
            onResult?.Invoke(false, friendListType);
            return;
        }
        
        FriendPanelController.Instance.ToggleLoaderForeground(true);

        GlobalGameManager.Instance.APICall.GetFriends(friendListType,
            response =>
            {
                bool isFound = false;
                if (response?.Data != null)
                {
                    foreach (var friend in response.Data)
                    {
                        // Matches on UserId and stops at the first hit; a null response or null
                        // Data counts as not found.
                        if (friend.UserId == userId)
                        {
                            isFound = true;
                            break;
                        }
                    }
                }
                // The loader is hidden on both success and error, and each branch of this method
                // ends by invoking onResult with the list type it was asked for.
                FriendPanelController.Instance.ToggleLoaderForeground(false, response?.Message);
                onResult?.Invoke(isFound, friendListType);
            },
            error =>
            {
                Debug.LogError($"{friendListType} Load Error: {error}");
                FriendPanelController.Instance.ToggleLoaderForeground(false, error);
                onResult?.Invoke(false, friendListType);
            });
        Debug.Log($"Call Load Friends: {friendListType}");
    }


    private void SendMessage()
    {
        // Uses the player given to SetPlayerData; after OnEnable and before that call it is null.
        NetworkChatUI.Instance.OpenPrivateChat(currentActiveTargetPlayer);
    }

    /// <summary>
    /// Serialized pair of a control group's root object and its buttons, so both can be assigned in
    /// the Inspector.
    /// </summary>
    [System.Serializable]
    public class FriendButtonControl
    {
        [SerializeField] private GameObject buttonControls;
        [SerializeField] private SubButtons subButtons;
        public GameObject ButtonControls => buttonControls;
        public SubButtons SubButtons => subButtons;
    }
    
    [System.Serializable]
    public class SubButtons
    {
        [SerializeField] private Button[] friendButton;
        public Button[] FriendButton => friendButton;
    }
}
