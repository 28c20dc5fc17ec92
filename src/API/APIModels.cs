/*
 * Plain serializable classes that APICall turns to and from JSON for the login challenge, its
 * verification and the friend calls.
 */
using System;
using System.Collections.Generic;

namespace APIModels
{
    [Serializable]
    public class ChallengeData
    {
        public string Domain;
        public string Address;
        public string Statement;
        public string Uri;
        public string Version;
        public string ChainId;
        public string Nonce;
        public string IssuedAt;
        public string ExpirationTime;
        public string InvalidBefore;
        public List<string> Resources;
    }

    [Serializable]
    public class ChallengeResponse
    {
        public ChallengeData Data;
        public string Message;
    }

    /// <summary>
    /// It adds nothing, so a verify payload has exactly the challenge's fields, and challenge data
    /// can be copied into it field for field.
    /// </summary>
    [Serializable]
    public class VerifyPayload : ChallengeData
    {
    }

    [Serializable]
    public class VerifyRequest
    {
        public VerifyPayload Payload;
        public string Role;
        public string Signature;
    }

    [Serializable]
    public class UserInfo
    {
        public string Id;
        public string WalletAddress;
        public string UserName;
        public string ProfilePicture;
    }

    [Serializable]
    public class VerifyData
    {
        /// <summary>
        /// VerifyLogin treats a null or empty token as a failed login.
        /// </summary>
        public string Token;
        public UserInfo User;
    }

    [Serializable]
    public class VerifyResponse
    {
        public VerifyData Data;
        public string Message;
    }

    [Serializable]
    public class Profile
    {
        public string UserName;
        public string ProfilePicture;
    }

    [Serializable]
    public class FriendsData
    {
        /// <summary>
        /// APICall.GetFriends returns these both for the friend list and for the two request lists.
        /// </summary>
        public string UserId;
        public string RequestId;
        public Profile Profile;
    }

    [Serializable]
    public class FriendsListResponse
    {
        public List<FriendsData> Data;
        public string Message;
    }

    [Serializable]
    public class FriendRequestCreateRequest
    {
        public string ToId;
    }

    [Serializable]
    public class MessageResponse
    {
        public string Message;

        /// <summary>
        /// Prints as the message text alone, which may be null.
        /// </summary>
        public override string ToString() => Message;
    }
}
