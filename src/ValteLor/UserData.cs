/*
 * Serializable user record split into account, profile and owned inventory, reached through the
 * app config.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ValteLor
{
    [Serializable]
    public class UserData
    {
        /// <summary>
        /// Reads the config's current user data on each access rather than caching it.
        /// </summary>
        public static UserData Instance => AppConfig.Instance.UserData;
        
        public AccountData account;
        public InventoryData inventory;
        
        [Serializable]
        public class InventoryData
        {
            /// <summary>
            /// Owned accessories keep only IDs; their definitions resolve through master data on
            /// access.
            /// </summary>
            public List<AccessoryInstanceData> accesoriesOwned;
        }
        
        [Serializable]
        public class AccountData
        {
            public string accountID;
            public string token;

            public ProfileData profile;
        }
        
        [Serializable]
        public class ProfileData
        {
            public string username;
            public string email;

            public string name;
            public bool verified;
            public string newsletter;
            public string country;
            public string deviceOwned;
        }
    }
}
