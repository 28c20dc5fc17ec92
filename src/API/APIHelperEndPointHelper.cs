/*
 * Maps each endpoint enum value to an HTTP verb and a full URI, and adds a wrapper for the
 * products call plus helpers that save and load JSON text under the persistent data path.
 * ExecuteAPIRequest reaches GetAPIEndPointURI and GetMethodType through CreateRequestHelper, so a
 * value added to APIEndPoints gets a URI and a verb with no other change: by default a POST to the
 * server URL followed by the value's name. The file helpers pair up: SaveObjectToFile serializes
 * and hands the text to SaveFile, and LoadObjectFromFile reads through LoadFile and deserializes,
 * both building the path the same way.
 */
using System;
using ValteLor;
using static ValteLor.UserData;
using Newtonsoft.Json;
using Proyecto26;
using UnityEngine;
using static Utilities.JsonDataUtility;

namespace API
{
    public static partial class APIHelper
    {
        public static class EndPointCollection
        {
            public enum APIEndPoints
            {
                getTicketsFromGoogleSheet,
                getTickets,
                checkUserIfHasTicket,
                checkEmailIfHasTicket,
                userLogin,
                userLogout,
                userHeartbeat,
                userGetProfile,
                getAllNFTs,
                getNFTDataById,
                getAllTokens,
                getTokenDataById,
                getAssetFromCloud,
                userFriendRequest,
                userFriendRequestAccept,
                userFriendRequestReject,
                getUserFriendRequests,
                getUserFriends,
                getUserBlockedUsers,
                userUnfriend,
                userBlock,
                userUnblock,
                getProducts
            }

            public enum MethodType
            {
                Get,
                Post
            }

            /// <summary>
            /// Returns the verb as the string that RequestHelper.Method takes. Only the three cases
            /// below are GET and only userHeartbeat is PATCH; every other value, including
            /// getTickets and the friend and login calls, falls to POST, which is what lets those
            /// calls carry a JSON body.
            /// </summary>
            public static string GetMethodType(APIEndPoints apiEndPoints)
            {
                switch (apiEndPoints)
                {
                    //Get
                    case APIEndPoints.getTicketsFromGoogleSheet:
                    case APIEndPoints.getAssetFromCloud:
                    case APIEndPoints.getProducts:
                        return "GET";
                    //Patch
                    case APIEndPoints.userHeartbeat:
                        return "PATCH";
                    default:
                        return "POST";
                }
            }


            /// <summary>
            /// Named cases read the Links fields; the rest, such as getAllNFTs, fall to the default
            /// and become "{ServerUrl}/getAllNFTs". CreateQuery then appends the query, or nothing
            /// when queryObject is null or has no non-empty public fields.
            /// </summary>
            public static string GetAPIEndPointURI(APIEndPoints apiEndPoints, object queryObject = null)
            {
                string requestLink;
                switch (apiEndPoints)
                {
                    case APIEndPoints.getTicketsFromGoogleSheet:
                        requestLink = Links.TicketDataGoogleSheetLink;
                        break;
                    case APIEndPoints.getAssetFromCloud:
                        requestLink = Links.AssetURL;
                        break;
                    case APIEndPoints.userLogin:
                        requestLink = Links.LoginGameURL;
                        break;
                    case APIEndPoints.userLogout:
                        requestLink = Links.UserLogoutURL;
                        break;
                    case APIEndPoints.userHeartbeat:
                        requestLink = Links.UserStatusHeartbeatURL;
                        break;
                    case APIEndPoints.userGetProfile:
                        requestLink = Links.UserGetProfile;
                        break;
                    case APIEndPoints.userFriendRequest:
                        requestLink = Links.UserFriendRequest;
                        break;
                    case APIEndPoints.userFriendRequestAccept:
                        requestLink = Links.UserFriendRequestAccept;
                        break;
                    case APIEndPoints.userFriendRequestReject:
                        requestLink = Links.UserFriendRequestReject;
                        break;
                    case APIEndPoints.getUserFriendRequests:
                        requestLink = Links.GetUserFriendRequests;
                        break;
                    case APIEndPoints.getUserFriends:
                        requestLink = Links.GetUserFriends;
                        break;
                    case APIEndPoints.getUserBlockedUsers:
                        requestLink = Links.GetUserBlockUsers;
                        break;
                    case APIEndPoints.userUnfriend:
                        requestLink = Links.UserUnfriend;
                        break;
                    case APIEndPoints.userBlock:
                        requestLink = Links.UserBlock;
                        break;
                    case APIEndPoints.userUnblock:
                        requestLink = Links.UserUnblock;
                        break;
                    case APIEndPoints.getProducts:
                        requestLink = Links.GetProducts;
                        break;
                    default:
                        // Uses the enum member's own name as the path, so renaming a member
                        // changes the URI it calls.
                        requestLink = $"{Links.ServerUrl}/{apiEndPoints}";
                        break;
                }

                // For example, getProducts with a query object whose public field limit holds 10
                // gives "{ServerUrl}/marketplace/product?limit=10"; fields holding null or empty
                // strings are left out, and values are URL-escaped.
                return requestLink + CreateQuery(queryObject);
            }
        }
        
        /// <summary>
        /// Issues a GET, so no body is sent. When overwriteToObject is given, a successful response
        /// is rebuilt as a new response wrapping that instance and the JSON is populated onto it,
        /// rather than being read into a fresh object.
        /// </summary>
        public static void GetProducts(Action<APIResponse<ProductsWebResponse>> onSuccessful = null,
            ProductsWebQuery queryObject = null, Action<string> onFail = null, ProductsWebResponse overwriteToObject = null)
        {
            const EndPointCollection.APIEndPoints apiEndPoint = EndPointCollection.APIEndPoints.getProducts;
            var headers = DefaultHeader;
            // There is no body, so the query object is the only input; the request's URI carries it
            // into the merge key.
            ExecuteAPIRequest(apiEndPoint, null, onSuccessful, onFail, queryObject, overwriteToObject, null, headers);
        }

        // Function to save an object to a file
        public static void SaveObjectToFile<T>(T data, string fileName)
        {
            // A null value writes nothing and leaves any existing file unchanged.
            if (data == null)
                return; // No data to save

            SaveFile(SerializeObject(data), fileName);
        }
        
        public static void SaveFile(string jsonData, string fileName)
        {
            // The name is joined with a forward slash and may hold subfolders, for example
            // "saves/profile.json"; missing folders are created below. WriteAllText replaces any
            // file already at that path.
            string filePath = Application.persistentDataPath + "/" + fileName;

            // Get the directory path from the file path
            string directoryPath = System.IO.Path.GetDirectoryName(filePath);

            // Check if the directory exists; if not, create it
            if (!System.IO.Directory.Exists(directoryPath))
            {
                System.IO.Directory.CreateDirectory(directoryPath);
            }

            // Write the JSON data to the file
            System.IO.File.WriteAllText(filePath, jsonData);
        }

        // Function to load an object from a file
        public static T LoadObjectFromFile<T>(string fileName)
        {
            // Builds the path the same way SaveFile does, so a name that saved a file reads the
            // same file back.
            return DeserializeObject<T>(LoadFile(fileName));
        }

        public static string LoadFile(string fileName)
        {
            string filePath = Application.persistentDataPath + "/" + fileName;
            // Throws if the file is missing; LoadObjectFromFile does not catch this.
            return System.IO.File.ReadAllText(filePath);
        }
    }
}
