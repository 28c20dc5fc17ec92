/*
 * Friend list controller that loads outgoing requests and adds no actions.
 */
using UnityEngine;

public class OutgoingFriendsUIDataController : FriendUIDataControllerBase
{
    protected override APICall.FriendListType FriendListType
    {
        get
        {
            return APICall.FriendListType.Outgoing;
        }
    }
}
